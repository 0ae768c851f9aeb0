/*
 * Scenery that is revealed by a click: Awake hides the particle, and a click while Lock is shown
 * plays the particle for 2 seconds, then shows the model and hides Lock.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.AI;
using System.Collections.Generic;

public class BuildOther : ModelClick
{
    public GameObject praticle;//粒子效果
    public GameObject model;//模型
    //锁
    public GameObject Lock;
    private void Awake()
    {
        praticle.SetActive(false);
    }
    void Start()
    {
        base.Start();
        this.isMoveCamera = true;
    }

    protected override void LoadCmp(UnityAction call)
    {
        // Once ShowModel has hidden Lock, further clicks do nothing.
        if (Lock.activeSelf)
        {
            praticle.SetActive(true);
            StartCoroutine(ShowModel());
        }
    }
    IEnumerator ShowModel()
    {
        yield return new WaitForSeconds(2f);
        praticle.SetActive(false);
        model.SetActive(true);
        Lock.SetActive(false);
    }
}
