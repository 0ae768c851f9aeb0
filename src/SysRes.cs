/*
 * Caches loaded Resources assets in four per-type dictionaries keyed by path, so each path is read
 * once and later calls hit memory. Each public loader checks the cache through the private Load,
 * loads and stores on a miss, and returns the cached entry otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;

public class SysRes
{
    //保存各种资源
    private readonly Dictionary<string, Dictionary<string, object>> loadinfo;

    public SysRes()
    {
        Dictionary<string, Dictionary<string, object>> loadInfo = new Dictionary<string, Dictionary<string, object>>
        {
            { "json", new Dictionary<string, object>() },
            { "img", new Dictionary<string, object>() },
            { "prefab", new Dictionary<string, object>() },
            { "music", new Dictionary<string, object>() }
        };
        loadinfo = loadInfo;
    }

    //资源加载接口
    private object Load(string resType, string path)
    {
        Dictionary<string, object> Dic = null;

        // A resType matched by no case leaves Dic null, and TryGetValue then throws.
        switch (resType)
        {
            case "json":
                Dic = loadinfo["json"];
                break;
            case "img":
                Dic = loadinfo["img"];
                break;
            case "prefab":
                Dic = loadinfo["prefab"];
                break;
            case "music":
                Dic = loadinfo["music"];
                break;
        }

        object datas = null;

        if (Dic.TryGetValue(path, out object obj))
        {
            datas = obj;
        }
        //返回数据
        return datas;
    }

    //加载Json资源接口
    public JObject Load_Json(string path)
    {
        // Only the raw text is cached; every call parses it into a new JObject, so changes to one
        // result don't reach later loads.
        string jsonStr;
        //如果没有这个资源开始加载
        if (Load("json", path) == null)
        {
            //开始加载
            jsonStr = Resources.Load<TextAsset>(path).text;
            //存入内存
            loadinfo["json"].Add(path, jsonStr);
        }
        else
        {
            jsonStr = Convert.ToString(Load("json", path));
        }
        return JObject.Parse(jsonStr);
    }

    //加载Image资源接口
    public Sprite Load_Img(string path)
    {
        //如果没有这个图片开始加载
        if (Load("img", path) == null)
        {
            //开始加载
            Sprite sprite = Resources.Load<Sprite>(path);

            //存入内存
            loadinfo["img"][path] = sprite;
            // A missing sprite is stored as null, which Load reports as a miss, so each later call
            // retries the load.
            return sprite;
        }
        else
        {
            return (Sprite)Load("img", path);
        }
    }

    //加载资源接口
    public GameObject Load_Prefab(string path)
    {
        //如果没有这个资源开始加载
        if (Load("prefab", path) == null)
        {
            //开始加载
            GameObject prefab = Resources.Load<GameObject>(path);

            //存入内存
            loadinfo["prefab"][path] = prefab;
            // Same null-retry rule as sprites; the prefab is returned shared, not instantiated.
            return prefab;
        }
        else
        {
            return (GameObject)Load("prefab", path);
        }
    }

    //加载 AudioClip 资源
    public AudioClip Load_AudioClip(string path)
    {
        if (Load("music", path) == null)
        {
            //开始加载
            AudioClip audio = Resources.Load<AudioClip>(path);
            //存入内存
            loadinfo["music"][path] = audio;
            return audio;
        }
        else
        {
            return (AudioClip)Load("music", path);
        }
    }
}
