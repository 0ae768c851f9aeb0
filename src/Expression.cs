/*
 * Pops a happy or a sorry face above a world object. Show picks which child is visible and places
 * the face 30 units above the object. It then runs a sequence: grow in over 0.5 s, hold for one
 * second, shrink out over 0.5 s, and finally destroy the object.
 */
using DG.Tweening;
using static Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Expression : MonoBehaviour
{
    public GameObject sorry;
    public GameObject happy;
    GameObject posObj;
    /// <summary>
    /// Update follows posObj, so Show must be called before the first frame.
    /// </summary>
    void Update()
    {
        Vector2 pos = Tools.WorldToUgui(posObj);
        pos.y += 30;
        GetComponent<RectTransform>().anchoredPosition = pos;
    }
    public void Show(bool isHappy,GameObject obj)
    {
        happy.SetActive(isHappy);
        sorry.SetActive(!isHappy);
        this.posObj = obj;
        Vector2 pos = Tools.WorldToUgui(obj);
        pos.y += 30;
        GetComponent<RectTransform>().anchoredPosition = pos;
        Anim();
    }
    void Anim()
    {
        // Starting from zero scale lets the 0.5 s tween grow the face to full size, and
        // ShrinkOutLater only starts once that tween completes.
        transform.localScale = new Vector3(0, 0, 0);
        transform.DOScale(new Vector3(1, 1, 1), 0.5f).OnComplete(() =>
        {
            StartCoroutine(ShrinkOutLater());
        });
    }
    IEnumerator ShrinkOutLater(){
        yield return new WaitForSeconds(1);
        transform.DOScale(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
