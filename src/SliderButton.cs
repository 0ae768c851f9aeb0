/*
 * Animated on/off switch. A click starts a move, and each frame Update steps value by moveSpeed
 * toward the other end until limitValue clamps it at 0 or 1. The clamp then switches sprites and
 * direction through ChangeState and raises OnChange. The handle is placed along the track from
 * value, and press and release drive the handle's animator and optional transparency. ChangeState
 * can also set the state directly, without raising OnChange.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 滑块开关组件
/// </summary>
[AddComponentMenu("UI/SliderButton", 27)]
public class SliderButton : MonoBehaviour,
                    IPointerDownHandler,IPointerClickHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// 背景组件
    /// </summary>
    public Image BgImg;
    /// <summary>
    /// 滑块组件
    /// </summary>
    public Image handleImg;
   
    /// <summary>
    /// 背景渐变色 -激活时
    /// </summary>
    public Sprite BgHighlightedSprite;
    /// <summary>
    /// 背景渐变色 -关闭时
    /// </summary>
    public Sprite BgPressedSprite;
    /// <summary>
    /// 滑块渐变色 -激活时
    /// </summary>
    public Sprite handleHighlightedSprite;
    /// <summary>
    /// 滑块渐变色 -关闭时
    /// </summary>
    public Sprite handlePressedSprite;

    /// <summary>
    /// 侧拉滑块父物体
    /// </summary>
    public RectTransform handleParent;
    /// <summary>
    /// 侧拉滑块
    /// </summary>
    public RectTransform handle;

    /// <summary>
    /// 滑块可移动宽度
    /// </summary>
    private float handleParentWidth;

    /// <summary>
    /// 判断开关是否在条状范围内移动
    /// </summary>
    private bool isMove;

    /// <summary>
    /// 滑块初始尺寸-X轴
    /// </summary>
    private float handleWidth;

    /// <summary>
    /// 滑块初始尺寸-Y轴
    /// </summary>
    private float handleHeight;
    
    /// <summary>
    /// 开关状态（0-1） 0为关闭状态  1为激活状态
    /// </summary>
    [Range(0,1)]
    public float value;

    /// <summary>
    /// Direction of the next move: left moves value up toward 1, right moves it down toward 0. The
    /// default is left, so the first click moves to 1.
    /// </summary>
    enum handlerState
    {
        left,
        right,
    }

    //通过设置此值来对滑块进行控制    
    /// <summary>
    /// 自动向左向右移动进度（0-1）
    /// </summary>
    [Range(0, 1)]
    public float moveSpeed = 0.1f;
    /// <summary>
    /// 开关改变事件 
    /// </summary>
    public UnityEvent OnChange = new UnityEvent();
    
    /// <summary>
    /// 是否透明度
    /// </summary>
    public bool lucency;
    /// <summary>
    /// Shared white color whose alpha is changed for the press and release tints.
    /// </summary>
    private Color color = new Color(1f,1f,1f);

    //滑块开关的状态
    private handlerState nowState;
    private Animator animator;

    void Awake()
    {
        animator = handle.GetComponent<Animator>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        animator.SetTrigger("Pressed");

        if (lucency)
        {
            // Pressed look: background alpha 0.9 and handle alpha 0.95; release sets both back to
            // 1.
            color.a = 0.9f;
            BgImg.color = color;
            color.a = 0.95f;
            handleImg.color = color;
        }
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        animator.SetTrigger("Normal");

        if (lucency)
        {
            color.a = 1f;
            BgImg.color = color;
            handleImg.color = color;
        }
    }

    void Start()
    {
        isMove = false;
        //获取父物体的宽度
        if (handleParent != null)
            handleParentWidth = transform.GetComponent<RectTransform>().sizeDelta.x - handle.rect.width;

        handleWidth = handle.sizeDelta.x;
        handleHeight = handle.sizeDelta.y;
    }

    private void Update()
    {
        if (isMove)
        {
            StartMove();
        }
        limitValue();
        // The handle centre sits half a handle width in from the left end. A width of 120 and a
        // handle of 40 give a travel of 80, so value 0.5 puts the handle at x = 60.
        handle.anchoredPosition = new Vector2(handleParentWidth * value + handle.rect.width / 2, 0);
    }
    
    /// <summary>
    /// 实时判断开关范围
    /// </summary>
    private void limitValue()
    {
        if (isMove)
        {
            // Only a running move is clamped, so OnChange fires once per finished move and not
            // when ChangeState sets value directly.
            if (value <= 0 || value >= 1)
            {
                if (value <= 0)
                {
                    value = 0;
                    isMove = false;
                    // Casting the clamped value gives 0 or 1, which flips nowState so the next
                    // click goes back the other way.
                    ChangeState((int)value);
                }
                else if (value >= 1)
                {
                    value = 1;
                    isMove = false;
                    ChangeState((int)value);
                }
                OnChange.Invoke();
            }
        }
    }
    /// <summary>
    /// 开始移动
    /// </summary>
    private void StartMove()
    {
        switch (nowState)
        {
            case handlerState.left:
                value += moveSpeed;
                break;
            case handlerState.right:
                value -= moveSpeed;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 单击事件
    /// </summary>
    private void OnClick()
    {
        // Clicking again during a move changes nothing; the move just continues.
        isMove = true;
    }
    /// <summary>
    /// 改变状态
    /// </summary>
    public void ChangeState(int state)
    {
        switch (state)
        {
            // State 0 shows the highlighted sprites, and state 1 the pressed sprites.
            case 0:
                BgImg.sprite = BgHighlightedSprite;
                handleImg.sprite = handleHighlightedSprite;

                nowState = handlerState.left;
                break;
            case 1:
                BgImg.sprite = BgPressedSprite;
                handleImg.sprite = handlePressedSprite;

                nowState = handlerState.right;
                break;
            default:
                break;
        }
        // Other state numbers leave the sprites and direction unchanged but still set value.
        value = state;

    }

    public void OnDrag(PointerEventData eventData)
    {
       
    }
}
