/*
 * Flies a money effect from a UI or world object to the money icon in the resource bar, then
 * briefly pulses that icon.
 */
using UnityEngine;
using DG.Tweening;


public class MoneyFly : MonoBehaviour
{
    private GameObject moneyIcon;
    private void Awake()
    {
        moneyIcon = GameObject.Find(MySys.CanvasNodePath + "/ResourceBar/row/money/icon");
    }

    public void Show(GameObject obj)
    {
        Vector3 pos = new Vector3(0, 0, 0);
        // A UI source shares canvas space, so its position is copied as is. A world object is
        // converted to canvas coordinates, with z set to -100.
        if (obj.GetComponent<RectTransform>())
        {
            transform.position = obj.transform.position;
        }
        else
        {
            pos = Game.MyUtils.Tools.WorldToUgui(obj);
            pos.z = -100;
            GetComponent<RectTransform>().anchoredPosition3D = pos;
        }
        
        Game.MyUtils.Music.PlaySound("SpecialEffects");
        transform.DOMove(moneyIcon.transform.position, 1.0f).onComplete = () =>
        {
            Destroy(gameObject);
            // The pulse runs on the icon, not on this destroyed object. It scales to 1.5 over 0.2
            // s, then scales back to 1 starting at 0.3 s, for 0.7 s in all.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(moneyIcon.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f));
            sequence.AppendInterval(0.5f);
            sequence.Insert(0.3f, moneyIcon.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.2f));
        };
    }
}
