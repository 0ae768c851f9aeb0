/*
 * Controls the VIP ward's lock visuals from ward data. When the entity level first reaches 2, the
 * VIP ward unlocks and camera movement is enabled. At ward level above 10 the visuals swap at
 * once; otherwise they swap after a 2-second upgrade effect. Entity level 1 shows the locked state
 * again. Every ward level change also bumps row, and a click opens the ward panel only while the
 * lock object is hidden.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WardVip : ModelClick
{
    /// <summary>
    /// The level 1 branch never sets isLock back to true, so the unlock branch runs only once per
    /// instance.
    /// </summary>
    private bool isLock = true;
    public GameObject Lock;
    public GameObject unlock;
    private Transform effect_shengji;
    public Transform row;
    private bool isTween;
    private void Awake()
    {
        effect_shengji = transform.Find("effect_shengji");
        effect_shengji.gameObject.SetActive(false);
    }
    void Start()
    {
        base.Start();
        fieldOfView = 30;
        clickPos = new Vector3(13.45619f, 40.04142f, -23.32313f);
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        RefreshLock();
        BindData(DataManager.DataWard, DataWard.EventType.LEVEL_CHANGE, RefreshLock);
    }
    private void RefreshLock(object data = null)
    {
        JToken js = DataManager.DataWard.GetInfo();
        int EntityLv = (int)js["EntityLv"];
        if (EntityLv == 2 && isLock)
        {
            isMoveCamera = true;
            isLock = false;
            int level = (int)js["Level"];
            // Above ward level 10 the swap is immediate; at 10 or below it waits for the upgrade
            // effect.
            if (level > 10)
            {
                unlock.SetActive(true);
                Lock.SetActive(false);
            }
            else
            {
                effect_shengji.gameObject.SetActive(true);
                StartCoroutine(Delay());
                IEnumerator Delay()
                {
                    yield return new WaitForSeconds(2);
                    effect_shengji.gameObject.SetActive(false);
                    unlock.SetActive(true);
                    Lock.SetActive(false);
                }
            }
        }
        else if (EntityLv == 1)
        {
            isMoveCamera = false;
            unlock.SetActive(false);
            Lock.SetActive(true);
        }
        // The bump runs on every call, including the first call from Start.
        if (!isTween)
        {
            isTween = true;
            var mySeq = DOTween.Sequence();
            mySeq.Append(row.DOScaleY(1.3f, 0.12f));
            mySeq.AppendInterval(0.24f);
            mySeq.Insert(0.12f, row.DOScaleY(1, 0.12f));
            mySeq.OnComplete(() =>
            {
                isTween = false;
            });
        }
    }
    protected override void LoadCmp(UnityAction call)
    {
        // While the lock object is active, the click does nothing and call is never invoked.
        if (Lock.activeSelf == false)
        {
            WardPanel panel = (WardPanel)MyUtils.Cmps.LoadCmp("WardPanel");
            panel.Show(call);
        }
    }
}
