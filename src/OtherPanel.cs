/*
 * Slides a text panel in from the left, holds it, slides it out to the right and destroys it. It
 * moves itself to the last sibling every frame so that it draws above the others.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//加入我们
public class OtherPanel : MonoBehaviour
{
    public Text desc;
    public RectTransform rect;
    int index;
    public void Show(string desc)
    {
        this.desc.text = desc;
        index = 0;
        float x = rect.rect.width * (index - 1);
        rect.anchoredPosition = new Vector2(x, 0);
        JoinMeAnim(0);
    }
    /// <summary>
    /// 移动动画
    /// </summary>
    void JoinMeAnim(float move)
    {
        rect.DOAnchorPosX(move, 0.5f).OnComplete(() =>
        {
            // With width w the panel starts at -w and moves to 0. Index 1 targets 0 again, which
            // makes a 0.5 s hold. Index 2 targets w, and index 3 destroys the panel.
            index++;
            if (index < 3)
            {
                float x = rect.rect.width * (index - 1);
                JoinMeAnim(x);
            }
            else
            {
                Destroy(gameObject);
            }
        });
    }

    void Update()
    {
        transform.SetAsLastSibling();
    }
}
