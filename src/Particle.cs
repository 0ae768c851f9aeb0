/*
 * Sets the attached particle system to call back when it stops, and records that stop in isStop
 * for other components to poll.
 */
using UnityEngine;

public class Particle : MonoBehaviour
{
    //粒子系统播放是否结束
    public bool isStop;
    private void Awake()
    {
        ParticleSystem p = GetComponent<ParticleSystem>();
        ParticleSystem.MainModule m = p.main;
        m.stopAction = ParticleSystemStopAction.Callback;
    }

    //粒子系统播放结束时调用
    private void OnParticleSystemStopped()
    {
        isStop = true;
    }
}
