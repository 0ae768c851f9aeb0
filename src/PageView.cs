/*
 * Snaps a horizontal ScrollRect to one child page at a time. Any drag start steps the index by one
 * page left or right, and the drag end tweens the content to that page. ScrollToTab computes the
 * content offset from the first child's width and the layout spacing, stores the index and raises
 * OnPageViewChanged; Start does the same for the initial page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private int index;

    public int Index
    {
        get
        {
            return index;
        }
    }

    public bool isCenter;

    public float smooting = 0.3f;

    private ScrollRect scrollRect;

    [Serializable]
    public class Event : UnityEngine.Events.UnityEvent<int>
    {

    }
    public Event OnPageViewChanged;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.horizontal = true;
        scrollRect.vertical = false;
        // isCenter is read only here for the movement type; ScrollToTab reads it again on each
        // call for the centring offset.
        scrollRect.movementType = isCenter ? ScrollRect.MovementType.Unrestricted : ScrollRect.MovementType.Clamped;
    }

    private void Start()
    {
        ScrollToTab(index);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The direction comes from the mouse axis at drag start, not from the drag delta; zero or
        // negative moves to the next page.
        float x = Input.GetAxis("Mouse X");
        if (x > 0f)
        {
            OnPreviousMap();
        }
        else
        {
            OnNextMap();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ScrollToTab(index);
    }
    public void ScrollToTab(int index)
    {
        float spaceX = scrollRect.content.GetComponent<HorizontalLayoutGroup>().spacing;

        // Every page is taken to be as wide as the first child, and the content needs at least one
        // child.
        float childWidth = scrollRect.content.GetChild(0).GetComponent<RectTransform>().rect.width;

        float pos = (childWidth + spaceX) * index;

        if (isCenter)
        {
            float halfWidth = GetComponent<RectTransform>().rect.width / 2;

            // Centring example: pages 200 wide with spacing 20 at index 2 give 440. A 600 wide
            // view subtracts 300 and adds 100, giving 240, so the content goes to x = -240.
            pos -= halfWidth;
            pos += childWidth / 2;
        }
        Vector2 anchoredPosition = new Vector2(-pos, 0);

        scrollRect.content.DOAnchorPos(anchoredPosition, smooting);
        this.index = index;
        // Raised on every call, even when the index is unchanged.
        OnPageViewChanged.Invoke(index);
    }

    public void OnPreviousMap()
    {
        index--;
        if (index <= 0)
        {
            index = 0;
        }
        ScrollToTab(index);
    }

    public void OnNextMap()
    {
        index++;
        int childCount = scrollRect.content.childCount;
        childCount--;

        // The last index allowed is the final child's, in both modes.
        if (index >= childCount)
        {
            index = childCount;
        }
        ScrollToTab(index);
    }
}
