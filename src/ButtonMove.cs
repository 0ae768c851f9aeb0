/*
 * Extends the UI Button so that holding it down keeps firing its click. A press plays the Pressed
 * animation, sound and particle once. After one second of holding, Update invokes onClick again
 * about every 0.15 seconds, with the same sound and particle each time. The pointer handlers only
 * set and clear isDown, and Update reads it each frame to drive the two timers, resetting both as
 * soon as the press ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Game;

/// <summary>
/// UIButton长按类    类名不要修改
/// </summary>
public class ButtonMove : Button, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    /// <summary>
    /// Repeat timer: counts the time since the last repeated click, once the initial hold delay has
    /// passed.
    /// </summary>
    private float time;

    [Tooltip("是否开启长按")]
    public bool IsMove = true;

    [Tooltip("是否拥有点击音效")]
    public bool IsSound = true;

    [Tooltip("是否拥有点击粒子")]
    public bool IsParticle = true;

    public bool isDown = false;

    /// <summary>
    /// Fetched in Start; the pointer handlers call SetTrigger on it, so the button needs an
    /// Animator on the same object.
    /// </summary>
    private Animator animator;

    /// <summary>
    /// 触发时间
    /// </summary>
    private float waitTime;

    protected override void Start()
    {
        base.Start();

        //获取自身的animator
        animator =GetComponent<Animator>();
    }

    private void Update()
    {
        if (IsMove)
        {
            //当按钮不可点击或者其他原因导致IsDown还是为true时重置isDown变量
            if (!interactable)
                isDown = false;

            if (isDown)
            {
                //当长按时，经过一定的时间开始按钮响应
                waitTime += Time.deltaTime;
                // Hold delay: nothing repeats until the button has been held for one second in
                // total.
                if (waitTime >= 1)
                {
                    time += Time.deltaTime;
                    // The check is strictly greater, and the timer then resets to zero, dropping
                    // any overshoot, so the interval rounds up to whole frames. At 0.1 seconds per
                    // frame the timer reads 0.1 and then 0.2, so the click fires every second
                    // frame, which is every 0.2 seconds.
                    if (time > 0.15f)
                    {
                        time = 0f;
                        //触发按钮响应
                        onClick.Invoke();
                        //默认开启音效触发
                        if (IsSound)
                        {
                            Game.MyUtils.Music.PlaySound("btClick");
                        }
                        //默认开启粒子触发
                        if (IsParticle)
                        {
                            // Takes a pooled effect, parents it under the button at its local
                            // origin and plays it, the same steps as on the first press.
                            GameObject particle = Project.GetParticle("dianji");

                            GameObject go = SingletonManger.Instance.GetPool(particle, PoolType.ClickEffects);

                            go.transform.SetParent(transform);

                            go.transform.localPosition = new Vector3(0, 0, 0);

                            go.SetActive(true);

                            go.GetComponent<ParticlePoolManager>().Play();
                        }
                    }
                }
            }
            else
            {
                // Both timers restart on release, so each new hold waits the full second again.
                waitTime = 0f;
                time = 0f;
            }
        }
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // A press on a non-interactable button still reaches the base handler but gets no
        // animation, sound, particle or hold.
        if (interactable)
        {
            animator.SetTrigger("Pressed");

            isDown = true;

            //默认开启粒子触发
            if (IsParticle)
            {
                GameObject particle = Project.GetParticle("dianji");

                GameObject go = SingletonManger.Instance.GetPool(particle, PoolType.ClickEffects);

                go.transform.SetParent(transform);

                go.transform.localPosition = new Vector3(0, 0, 0);

                go.SetActive(true);

                go.GetComponent<ParticlePoolManager>().Play();
            }
            //默认开启音效触发
            if (IsSound)
            {
                Game.MyUtils.Music.PlaySound("btClick");
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        isDown = false;
        // Release always clears isDown and returns the animator to Normal, whether or not the
        // press was accepted.
        animator.SetTrigger("Normal");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        // Exit only resets the animator while held, so hovering out without a press leaves the
        // animator state untouched.
        if (isDown)
        {
            isDown = false;
            animator.SetTrigger("Normal");
        }
    }
}
