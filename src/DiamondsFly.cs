/*
 * Plays the diamond reward effect. Show places this UI element over a world object as seen by the
 * UI camera, plays a sound, and flies the element to the resource bar's diamond icon over 1 s. It
 * then destroys the element and pulses the icon. The icon is looked up once in Awake, so it must
 * exist before this object wakes.
 */
using DG.Tweening;
using UnityEngine;

public class DiamondsFly : MonoBehaviour
{
    private GameObject diamondIcon;

    private void Awake()
    {
        diamondIcon = GameObject.Find(MySys.CanvasNodePath + "/ResourceBar/row/diamonds/icon");
    }

    /// <summary>
    /// 特效展示
    /// </summary>
    /// <param name="obj"></param>
    public void Show(GameObject obj)
    {
        Camera cam = GameObject.Find("CameraUI").GetComponent<Camera>();
        // The world position is projected to the screen with the UI camera, then turned into a
        // local point of this RectTransform. That point becomes the anchored position, with z
        // forced to -100.
        Vector2 point = cam.WorldToScreenPoint(obj.transform.position);
        Vector2 position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), point, cam, out position);
        Vector3 pos = new Vector3(position.x, position.y, -100);
        GetComponent<RectTransform>().anchoredPosition3D = pos;

        Game.MyUtils.Music.PlaySound("SpecialEffects");
        //移动动画
        transform.DOMove(diamondIcon.transform.position, 1f).onComplete = () =>
        {
            //回收效果
            Destroy(gameObject);

            // The icon grows to 1.5 over 0.2 s. The shrink back to 1 is inserted at 0.3 s, just
            // after the grow ends, in a sequence padded to 0.7 s by the 0.5 s interval.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(diamondIcon.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f));
            sequence.AppendInterval(0.5f);
            sequence.Insert(0.3f,
                diamondIcon.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        };
    }
}
