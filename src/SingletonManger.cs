/*
 * Pools GameObjects in six lists, one per PoolType, behind a static Instance set in Awake. GetPool
 * hands out the oldest pooled object of a type or instantiates the given prefab when that list is
 * empty, activating the result either way; PutPool deactivates an object and appends it to its
 * list. Clear destroys pooled objects of one type, and the parameterless Clear destroys all of
 * them; objects currently handed out are untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingletonManger : MonoBehaviour
{

	//声明单例
	public static SingletonManger Instance;

	private void Awake()
	{
		// Each Awake overwrites Instance, so with several components the last one awakened wins;
		// Instance is null until an Awake has run.
		Instance = this;
	}

	//等待加入缓存池的对象
	private List<GameObject> peopleList = new List<GameObject>();

    private List<GameObject> clickEffectsList = new List<GameObject>();

    private List<GameObject> upEffectsList = new List<GameObject>();

    private List<GameObject> progressbarEffectsList = new List<GameObject>();

    private List<GameObject> upTextList = new List<GameObject>();

    private List<GameObject> soundList = new List<GameObject>();

    //对象池出口

    /// <param name="gameObj">池中没有对象时用来实例化的预制体</param>
    /// <param name="type">池示意 透传过去 方便存在相应列表</param>
    public GameObject GetPool(GameObject gameObj, PoolType type)
    {
        GameObject obj = null;
        switch (type)
        {
            case PoolType.people:
                if (peopleList.Count > 0)
                {
                    // Taking index 0 hands out the oldest returned object first; RemoveAt(0)
                    // shifts the rest of the list.
                    obj = peopleList[0];
                    peopleList.RemoveAt(0);
                }
                break;
            case PoolType.ClickEffects:
                if (clickEffectsList.Count > 0)
                {
                    obj = clickEffectsList[0];
                    clickEffectsList.RemoveAt(0);
                }
                break;
            case PoolType.UpEffects:
                if (upEffectsList.Count > 0)
                {
                    obj = upEffectsList[0];
                    upEffectsList.RemoveAt(0);
                }
                break;
            case PoolType.ProgressbarEffects:
                if (progressbarEffectsList.Count > 0)
                {
                    obj = progressbarEffectsList[0];
                    progressbarEffectsList.RemoveAt(0);
                }
                break;
            case PoolType.UpText:
                if (upTextList.Count > 0)
                {
                    obj = upTextList[0];
                    upTextList.RemoveAt(0);
                }
                break;
            case PoolType.Sound:
                if (soundList.Count > 0)
                {
                    obj = soundList[0];
                    soundList.RemoveAt(0);
                }
                break;
        }
        // gameObj is used only here, so with the pool non-empty the returned object is whatever
        // was put back under this type, even from another prefab; a type matched by no case always
        // instantiates.
        if (null == obj)
        {
            obj = Instantiate(gameObj);
        }
        // Activated on both paths, since PutPool leaves pooled objects inactive.
        obj.SetActive(true);
        //返回数据
        return obj;
    }

    //对象池进口

    /// <param name="obj">要回收的对象</param>
    /// <param name="type">池示意 透传过去 方便存在相应列表</param>
    public void PutPool(GameObject obj, PoolType type)
    {
        // Deactivated before storing; a type matched by no case is only deactivated and not kept.
        // Putting the same object twice stores it twice, so GetPool could hand it out twice.
        obj.SetActive(false);
        switch (type)
        {
            case PoolType.people:
                peopleList.Add(obj);
                break;
            case PoolType.ClickEffects:
                clickEffectsList.Add(obj);
                break;
            case PoolType.UpEffects:
                upEffectsList.Add(obj);
                break;
            case PoolType.ProgressbarEffects:
                progressbarEffectsList.Add(obj);
                break;
            case PoolType.UpText:
                upTextList.Add(obj);
                break;
            case PoolType.Sound:
                soundList.Add(obj);
                break;
        }

    }


    //清除对象池
    /// <param name="type">池示意</param>
    public void Clear(PoolType type)
    {

        // Only the chosen type's list is emptied; the others keep their objects.
        switch (type)
        {
            case PoolType.people:
                // Unity defers Destroy to the end of the frame, but the list is cleared at once so
                // no destroyed object is handed out from it.
                foreach (var item in peopleList)
                {
                    Destroy(item);
                }
                peopleList.Clear();
                break;
            case PoolType.ClickEffects:
                foreach (var item in clickEffectsList)
                {
                    Destroy(item);
                }
                clickEffectsList.Clear();
                break;
            case PoolType.UpEffects:
                foreach (var item in upEffectsList)
                {
                    Destroy(item);
                }
                upEffectsList.Clear();
                break;
            case PoolType.ProgressbarEffects:
                foreach (var item in progressbarEffectsList)
                {
                    Destroy(item);
                }
                progressbarEffectsList.Clear();
                break;
            case PoolType.UpText:
                foreach (var item in upTextList)
                {
                    Destroy(item);
                }
                upTextList.Clear();
                break;
            case PoolType.Sound:
                foreach (var item in soundList)
                {
                    Destroy(item);
                }
                soundList.Clear();
                break;
        }

    }

    //硬重启
    public void Clear()
    {
        // Runs the same destroy-and-clear on all six lists.
        foreach (var item in peopleList)
        {
            Destroy(item);
        }
        peopleList.Clear();

        foreach (var item in clickEffectsList)
        {
            Destroy(item);
        }
        clickEffectsList.Clear();

        foreach (var item in upEffectsList)
        {
            Destroy(item);
        }
        upEffectsList.Clear();

        foreach (var item in progressbarEffectsList)
        {
            Destroy(item);
        }
        progressbarEffectsList.Clear();

        foreach (var item in upTextList)
        {
            Destroy(item);
        }
        upTextList.Clear();

        foreach (var item in soundList)
        {
            Destroy(item);
        }
        soundList.Clear();
    }
}
