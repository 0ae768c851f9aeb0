/*
 * A floating tip text that rises to y 200 over two seconds, fades out between 1 s and 2 s, and
 * then destroys itself. It moves to the last sibling every frame so that it stays on top.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour
{
    public RectTransform rect;
    public Text desc;    
    public void Show(string desc)
    {
        this.desc.text = desc;
        Sequence seq = DOTween.Sequence();
        seq.Append(rect.DOAnchorPosY(200, 2));
        seq.AppendInterval(2);
        seq.Insert(1f, rect.GetComponent<CanvasGroup>().DOFade(0, 1.0f).OnComplete(() =>
        {
            Destroy(gameObject);
        }));
    }
    void Update()
    {
        transform.SetAsLastSibling();
    }
}
