using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 此脚本用于挂载在出生场景上，定时根据数据生成人物
/// </summary>
public class BornPoint : MonoBehaviour
{
    /// <summary>
    /// Spawns a visitor from a pooled prefab whenever the first-flow interval passes, unless the
    /// guide is running.
    /// </summary>
    public GameObject people;
    /// <summary>
    /// 第一档时间
    /// </summary>
    private float firstflow;
    private float nowFirstflow;

    /// <summary>
    /// 出生点列表
    /// </summary>
    public List<GameObject> pointList;
    public GameObject peopleList;

    private int index;
    // Start is called before the first frame update
    void Start()
    {
        nowFirstflow = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Game.DataManager.DataGuide.IsGuide)
        {
            return;
        }
        nowFirstflow += Time.deltaTime;
        //获取第一档人流时间
        firstflow = Game.DataManager.DataPeople.GetFirstflow();

        // index is never assigned in this class, so it stays 0 and this check always passes.
        if (nowFirstflow >= firstflow && index <= 0)
        {
            nowFirstflow = 0;

            //随机出生点 和终点
            int pointIndex = UnityEngine.Random.Range(0, 2);
            GameObject start = pointList[pointIndex];
            GameObject end;
            // The end is the next point. If that index does not exist, it wraps to point 0, so
            // with two points pointIndex 1 goes to point 0.
            try
            {
                end = pointList[pointIndex + 1];
            }
            catch (System.Exception)
            {
                end = pointList[0];
            }
            PeopleBirth(start, end);
        }
    }

    /// <summary>
    /// Places a pooled visitor at point, faces it toward end, registers a new data id and starts
    /// its route.
    /// </summary>
    public PeopleCollision PeopleBirth(GameObject point, GameObject end)
    {
        GameObject visitor = SingletonManger.Instance.GetPool(people, PoolType.people);
        ///设置父节点
        visitor.transform.parent = peopleList.transform;
        visitor.transform.position = point.transform.position;
        //设置朝向
        visitor.transform.LookAt(end.transform);

        //生成Id
        string id = Game.DataManager.DataPeople.AddPople();
        //初始化人物
        visitor.GetComponent<PeopleCollision>().Init(id,end);
        return visitor.GetComponent<PeopleCollision>();
    }
}
