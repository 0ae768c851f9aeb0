/*
 * Plays every child particle system together and destroys the whole object once each child
 * Particle has reported stopping.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    private Particle[] list;
    private void Awake()
    {
        list = GetComponentsInChildren<Particle>();
    }

    //开始播放所有子粒子系统
    public void Play()
    {
        foreach(var a in list)
        {
            a.GetComponent<ParticleSystem>().Play();
        }
    }

   
    /// <summary>
    /// With no child Particle components the check passes at once, and the object is destroyed on
    /// its first Update.
    /// </summary>
    void Update()
    {
        bool isAllStop = true;
        //判断所有子粒子系统是否停止播放
        foreach(var a in list)
        {
            if (!a.isStop)
            {
                isAllStop = false;
            }
        }

        //所有子粒子系统停止播放
        if(isAllStop)
        {
            //删除对象
            Destroy(gameObject);
        }
    }
}
