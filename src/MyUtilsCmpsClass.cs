/*
 * Loads UI components by name from the Cmps config. Each entry gives a prefab path, the component
 * type to fetch, whether to cache the instance, whether to parent it under the canvas, and whether
 * to show it at once. Cached entries reuse one instance per name until Clear forgets it.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
public class MyUtilsCmpsClass 
{
    Dictionary<string, MonoBehaviour> cache = new Dictionary<string, MonoBehaviour>();
   public MonoBehaviour LoadCmp(string cmpName)
   {
        JToken cmpinfo = Game.MyUtils.Config.Cmps[cmpName];
        bool iscache = (bool)cmpinfo["iscache"];
        System.Action<GameObject> _show  =  (GameObject node) =>
        {
            node.SetActive(true);
        };
        MonoBehaviour _load()
        {
            string path = (string)cmpinfo["path"];
            string name = (string)cmpinfo["name"];
            GameObject node = MonoBehaviour.Instantiate(Game.MyUtils.Sys.Res.Load_Prefab(path));
            // The component is fetched by its type name string from the config entry.
            MonoBehaviour cmp = (MonoBehaviour)node.GetComponent(name);
            // Offsets, scale and local position are read before reparenting and written back
            // afterwards, so the node keeps its prefab layout under the canvas.
            if (cmpinfo["isaddcanvas"] != null)
            {
                GameObject Canvas = GameObject.Find(MySys.CanvasNodePath);
                Vector2 offsetMax = node.GetComponent<RectTransform>().offsetMax;
                Vector2 offsetMin = node.GetComponent<RectTransform>().offsetMin;
                Vector3 localScale = node.GetComponent<RectTransform>().localScale;
                Vector3 localPosition = node.GetComponent<RectTransform>().localPosition;
                node.transform.SetParent(Canvas.transform);
                node.GetComponent<RectTransform>().offsetMax= offsetMax;
                node.GetComponent<RectTransform>().localScale = localScale;
                node.GetComponent<RectTransform>().offsetMin = offsetMin;
                node.GetComponent<RectTransform>().localPosition= localPosition;
            }
            if (iscache)
            {
                cache.Add(cmpName, cmp);
            }
            if (!(bool)cmpinfo["noautoshow"])
            {
                _show(node);
            }
            else
            {
                node.SetActive(false);
            }
            return cmp;
        };
        if (iscache)
        {
            // A cached hit skips instantiation and only reactivates the node, unless noautoshow is
            // set.
            if (cache.TryGetValue(cmpName, out MonoBehaviour cmp))
            {
                if (!(bool)cmpinfo["noautoshow"])
                {
                    _show(cmp.gameObject);
                }
                return cmp;
            }
            else
            {
                return _load();
            }
        }
        else
        {
            return _load();
        }
   }
    /// <summary>
    /// 清空缓存
    /// </summary>
    /// <param name="cmpName"></param>
   public void Clear(string cmpName = null)
   {
        // This only forgets references; the GameObjects are not destroyed here. A null name
        // empties the whole cache.
        if (cmpName != null)
        {
            cache.Remove(cmpName);
            return;
        }
        cache.Clear();
   }

}
