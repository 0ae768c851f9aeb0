/*
 * Plays music and sound effects when Game.MyUtils.Music raises its events. Each PLAYSOUND name
 * loads a clip from "music/" and plays it on a pooled copy of the sound template placed under
 * soundList. The copy is tracked in soundArray and returned to the pool after the clip's length.
 * PLAYBG names are looked up as AudioSource members of this component, and a new name stops the
 * background that was playing. The sound setting mutes or unmutes every tracked effect and every
 * source under bgList, and no new effect starts while sound is off.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 音乐管理
/// </summary>
public class SoundPanel : DataManagerBase
{
    // 背景音乐总列表
    public GameObject bgList;
    // 音效总列表
    public GameObject soundList;

    // 主背景的音乐
    public AudioSource mainBg;

    // 音效挂件
    public AudioSource sound;

    /// <summary>
    /// Null until the first background plays, so the first switch has nothing to stop.
    /// </summary>
    private string nowPlayBgName; // 当前正在播放的背景音乐名字

    private AudioSource[] bgArray;


    void Start()
    {
        // 先获取所有背景音乐
        bgArray = bgList.GetComponentsInChildren<AudioSource>();

        // The saved setting is applied once at start, so it takes effect before any change event.
        var isSound = Game.DataManager.DataSetting.IsSound;

        IsPlaySound(isSound);

        Game.MyUtils.Music.On(MyUtilsMusicClass.EventType.PLAYSOUND, OnPlaySound);

        Game.MyUtils.Music.On(MyUtilsMusicClass.EventType.PLAYBG, OnPlayBg);

        BindData(Game.DataManager.DataSetting, DataSetting.EventType.Change_isSound, IsPlaySound);
    }


    // 播放音效
    private void OnPlaySound(object data)
    {
        // When sound is off, effects are skipped entirely, while background switches still go
        // ahead muted.
        if (!Game.DataManager.DataSetting.IsSound)
        {
            return;
        }

        string name = (string)data;

        var clip = Game.MyUtils.Sys.Res.Load_AudioClip("music/" + name);

        if (null != clip)
        {
            var soundObj = SingletonManger.Instance.GetPool(sound.gameObject, PoolType.Sound);
            soundObj.SetActive(true);
            soundObj.name = name;

            var audioSource = soundObj.GetComponent<AudioSource>();
            // Stopped before reuse, because a pooled object may still be playing its previous
            // clip.
            audioSource.Stop();
            audioSource.transform.parent = soundList.transform;

            // Tracked so that IsPlaySound can mute it while it plays.
            soundArray.Add(audioSource);

            audioSource.clip = clip;
            // Sound is on here, so a pooled object muted while it last played is unmuted.
            audioSource.mute = false;

            // Only these two names get their own volume; other clips play at the template's.
            audioSource.volume = sound.volume;
            if (name == "btClick")
            {
                audioSource.volume = 0.35f;
            }

            if (name == "SpecialEffects")
            {
                audioSource.volume = 0.7f;
            }

            audioSource.Play();

            StartCoroutine(PauseComplete(audioSource));
        }
        else
        {
            Debug.LogErrorFormat("不存在的sound:{0}", name);
        }
    }

    private List<AudioSource> soundArray = new List<AudioSource>();

    IEnumerator PauseComplete(AudioSource audioSource)
    {
        // WaitForSeconds counts scaled time, so the wait follows Time.timeScale.
        yield return new WaitForSeconds(audioSource.clip.length);

        // Removed from the list before pooling, so later mute toggles skip an object that is back
        // in the pool.
        soundArray.Remove(audioSource);

        audioSource.Stop();

        SingletonManger.Instance.PutPool(audioSource.gameObject, PoolType.Sound);
    }


    // 播放背景
    private void OnPlayBg(object data)
    {
        string name = (string)data;

        // 只有新的背景才会切换
        if (name != nowPlayBgName)
        {
            // 停掉旧的
            if (null != nowPlayBgName)
            {
                ((AudioSource)Game.MyUtils.Tools.GetProperty(nowPlayBgName, this)).Stop();
            }

            // 播放新的
            var newBg = (AudioSource)Game.MyUtils.Tools.GetProperty(name, this);
            // With an unknown name, nowPlayBgName stays unchanged even though the old background
            // has already been stopped.
            if (null != newBg)
            {
                newBg.Play();
                nowPlayBgName = name;
            }
            else
            {
                Debug.LogErrorFormat("不存在的bg:{0}", name);
            }
        }
    }

    // 开关音乐
    private void IsPlaySound(object data)
    {
        // The payload is the new sound setting, a bool; muting leaves sources playing, only
        // silenced.
        var isSound = (bool)data;

        foreach(var soundAudio in soundArray)
        {
            soundAudio.mute = !isSound;
        }

        foreach(var bgAudio in bgArray)
        {
            bgAudio.mute = !isSound;
        }
    }


    void OnDestroy()
    {
        base.OnDestroy();

        // Both Music handlers are removed so that events stop reaching this component once it is
        // destroyed.
        Game.MyUtils.Music.Off(MyUtilsMusicClass.EventType.PLAYSOUND, OnPlaySound);

        Game.MyUtils.Music.Off(MyUtilsMusicClass.EventType.PLAYBG, OnPlayBg);
    }
}
