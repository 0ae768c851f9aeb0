/*
 * Survives scene loads and forwards the app's pause, resume and quit events to Umeng Analytics.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{

    void Awake()
    {
        // DontDestroyOnLoad keeps the callbacks alive after the scene that created it unloads.
        DontDestroyOnLoad(transform.gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        } 
        else 
        {
            Umeng.Analytics.onResume();
        }
    }

    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
