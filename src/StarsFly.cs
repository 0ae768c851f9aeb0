/*
 * Flies a star effect from a world object's canvas position to the live broadcast star icon over
 * two seconds, then destroys itself.
 */
using UnityEngine;
using DG.Tweening;


public class StarsFly : MonoBehaviour
{
    private GameObject stars;
    private void Awake()
    {
        stars = GameObject.Find(MySys.CanvasNodePath+ "/otherPanel/Live/live broadcast_stars");
    }

    public void Show(GameObject obj)
    {
        // WorldToUgui gives canvas coordinates, which become the starting anchored position.
        Vector3 pos = (Vector3)Game.MyUtils.Tools.WorldToUgui(obj);
        GetComponent<RectTransform>().anchoredPosition = pos;
        Vector3 end = GetComponent<RectTransform>().anchoredPosition3D;
        GetComponent<RectTransform>().anchoredPosition3D = end;
        Game.MyUtils.Music.PlaySound("SpecialEffects");
        transform.DOMove(stars.transform.position, 2.0f).onComplete = () =>
        {
            Destroy(gameObject);
        };
    }
}
