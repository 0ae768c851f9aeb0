using DG.Tweening;
using UnityEngine;
/// <summary>
/// 此脚本用于挂载在粒子特效对象身上（进入池子的对象会被隐藏）
/// </summary>
public class ParticlePoolManager : MonoBehaviour
{
    /// <summary>
    /// 一个父节点 下可能有对个子粒子系统 这里是组件粒子系统数组
    /// </summary>
    private Particle[] list;

    /// <summary>
    /// 对象对应的对象池类型
    /// </summary>
    public PoolType type;

    /// <summary>
    /// 获取组件
    /// </summary>
    private void Awake()
    {
        //获取所有节点的粒子系统脚本
        list = GetComponentsInChildren<Particle>();
    }


    /// <summary>
    /// 开始播放所有子节点的粒子系统
    /// </summary>
    public void Play()
    {
        //遍历粒子数组
        foreach(var a in list)
        {
            //清除标记
            a.isStop = false;
            // isStop is cleared before Play, so a pooled object reused after a previous run is not
            // returned at once.
            a.GetComponent<ParticleSystem>().Play();
        }
    }

   
    /// <summary>
    /// Runs every frame while active. It keeps returning the object to the pool until PutPool hides
    /// it.
    /// </summary>
    void Update()
    {
        //默认所有子节点的粒子系统停止播放
        bool isAllStop = true;
        //判断是否有子节点的特效在播放
        foreach(var a in list)
        {
            //如果有粒子没有停止 不能回池子
            if (!a.isStop)
            {
                //如果没有停止播放 更改标记
                isAllStop = false;
            }
        }

        //所有子粒子系统停止播放
        if(isAllStop)
        {
            //回收到对象池
            SingletonManger.Instance.PutPool(gameObject, type);
        }
    }
}
