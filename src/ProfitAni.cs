/*
 * A floating profit label that follows 50 units above a world object. It fades its number in,
 * lifts it and fades it out, then credits the amount to the user's money and destroys itself. Show
 * accepts any type BigNumber.Parse takes, keeps the parsed value for display and can hide the
 * icon.
 */
using DG.Tweening;
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class ProfitAni : MonoBehaviour
{
    public Text moneyNum;
    public GameObject icon;
    BigNumber num;
    GameObject posObj;
    
    public void Show<T>(T num,GameObject posObj,bool isIcon= true)
    {        
        icon.SetActive(isIcon);
        this.num = BigNumber.Parse<T>(num);
        this.posObj = posObj;
        moneyNum.text = this.num.ToString(2);
        Vector3 pos = Tools.WorldToUgui(posObj); pos.y += 50;
        GetComponent<RectTransform>().anchoredPosition = pos;
        gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();        
        // The move and the 2 s interval give the sequence its length. The label tweens inserted at
        // 0.3 s and 0.4 s do the visible animation.
        seq.Append(transform.DOLocalMove(transform.localPosition, 2));        
        seq.AppendInterval(2);
        seq.Insert(0.3f, moneyNum.GetComponent<CanvasGroup>().DOFade(1, 0));
        seq.Insert(0.4f, moneyNum.GetComponent<RectTransform>().DOAnchorPosY(100, 1));
        // The fade-out runs from 0.4 s to 1.4 s, and its completion adds the original num argument
        // to the user's money before destroying the object.
        seq.Insert(0.4f, moneyNum.GetComponent<CanvasGroup>().DOFade(0, 1).OnComplete(() =>
        {
            DataManager.DataUser.AddMoney(num);
            Destroy(gameObject);
        }));
    }
    void Update()
    {
        Vector3 pos = Tools.WorldToUgui(posObj);
        pos.y += 50;
        GetComponent<RectTransform>().anchoredPosition = pos;
    }
    public void OnAddMoney()
    {
    }
    public void OnAnimEnd()
    {
    }
}
