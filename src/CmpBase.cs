/*
 * Base for popup windows that animate a child named "window". Enabling the object slides the
 * window up 50 units from below its stored position while fading it in. Quit plays a close sound,
 * slides the window down while fading it out, then deactivates the object and calls OnQuit. When
 * isWindowAni is true, the canvas's otherPanel is faded out and lowered while a window opens, and
 * restored when this is the only active CmpBase under the canvas. Start must run before the window
 * can animate, because it finds the window and stores its rest position.
 */
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public abstract class CmpBase : DataManagerBase
{
    public Button btQuit;

    /// <summary>
    /// Read by both animations; when false, otherPanel is left untouched on show and hide.
    /// </summary>
    protected bool isWindowAni = true;

    /// <summary>
    /// Close callbacks run by Quit: call takes precedence, and callT runs only when call is null
    /// and cObject is set.
    /// </summary>
    protected UnityEngine.Events.UnityAction call;

    protected UnityEngine.Events.UnityAction<object> callT;

    protected object cObject;

    protected GameObject window;

    /// <summary>
    /// Rest position of the window in world space, captured in Start and used as the target of the
    /// show slide.
    /// </summary>
    private Vector3 pos;

    protected abstract void OnQuit();

    protected void Awake()
    {
        isWindowAni = true;
    }

    protected void Start()
    {
        if (null != btQuit)
        {
            btQuit.onClick.AddListener(delegate() { Quit(); });
        }

        // Unity calls OnEnable before Start, so on the first enable window is still null and
        // ShowWindowAni animates only otherPanel. Later enables see the window found here.
        window = transform.Find("window").gameObject;
        pos = window.GetComponent<RectTransform>().position;
    }
    
    protected void OnEnable()
    {
        ShowWindowAni();
    }
    /// <summary>
    /// 显示窗口带动画
    /// </summary>
    protected void ShowWindowAni()
    {
        Sequence sequence = DOTween.Sequence();

        // The whole sequence starts after 0.5 seconds. The 1 second interval sets its length, so
        // the 0.5 second tweens inserted at time 0 all finish halfway through it.
        sequence.SetDelay(0.5f);
        sequence.AppendInterval(1);

        if (isWindowAni)
        {
            Transform otherPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("otherPanel");

            // otherPanel drops to local (0, -50, 0) while fading to alpha 0.
            Vector3 otherPanelPos = new Vector3(0, -50,0);

            sequence.Insert(0, otherPanel.GetComponent<CanvasGroup>().DOFade(0f, 0.5f));
            sequence.Insert(0, otherPanel.DOLocalMove(otherPanelPos, 0.5f).OnComplete(() =>
            {
                otherPanel.localPosition = otherPanelPos;
            }));
        }

        if (null == window)
        {
            return;
        }

        // The window starts 50 units below its rest position and invisible, then rises and fades
        // in at the same time.
        window.GetComponent<RectTransform>().position = new Vector3(pos.x, pos.y - 50, pos.z);
        window.GetComponent<CanvasGroup>().alpha = 0;
        sequence.Insert(0f, window.GetComponent<CanvasGroup>().DOFade(1, 0.5f));
        // Insert returns the sequence, so this OnComplete snaps the window to pos when the whole
        // sequence ends, not when the move tween ends.
        sequence.Insert(0f,window.GetComponent<RectTransform>().DOMove(pos, 0.5f)).OnComplete(() =>
         {
             window.GetComponent<RectTransform>().position = pos;
         });
    }
    /// <summary>
    /// 关闭窗口动画
    /// </summary>
    /// <param name="cb"></param>
    protected void HideWindowAni(UnityEngine.Events.UnityAction cb = null)
    {
        if (null == window)
        {
            return;
        }

        // More than one active CmpBase under the canvas means another window stays open, so this
        // one slides down from where it is now and otherPanel stays hidden. Otherwise this is the
        // last window: it drops from its rest position and otherPanel is brought back.
        if (GameObject.Find(MySys.CanvasNodePath).GetComponentsInChildren<CmpBase>().Length > 1)
        {
            Vector3 pos = window.GetComponent<RectTransform>().position;
            pos.y -= 50;
            window.GetComponent<CanvasGroup>().alpha = 1;
            Sequence sequence = DOTween.Sequence();

            sequence.Append(window.GetComponent<RectTransform>().DOMove(pos, 0.5f));
            sequence.AppendInterval(1);

            sequence.Insert(0f, window.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
            {
                // Undoes the 50 unit drop so the window sits where it was when it is reopened.
                pos.y += 50;
                window.GetComponent<RectTransform>().position = pos;

                if (null != cb)
                {
                    MySys.Call(cb);
                }
            }));
        }
        else
        {
            Vector3 pos = this.pos;
            pos.y -= 50;

            window.GetComponent<CanvasGroup>().alpha = 1;
            Sequence sequence = DOTween.Sequence();

            sequence.Append(window.GetComponent<RectTransform>().DOMove(pos, 0.5f));
            sequence.AppendInterval(1);

            if (isWindowAni)
            {
                Transform otherPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("otherPanel");

                Vector3 otherPanelPos = new Vector3(0, 0, 0);

                sequence.Insert(0f, otherPanel.GetComponent<CanvasGroup>().DOFade(1f, 0.5f));
                sequence.Insert(0f, otherPanel.DOLocalMove(otherPanelPos, 0.5f).OnComplete(() =>
                {
                    otherPanel.localPosition = otherPanelPos;
                }));
            }

             sequence.Insert(0f, window.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
             {
                 // Resets the window to its rest position once faded, ready for the next show.
                 window.GetComponent<RectTransform>().position = this.pos;

                 if (null != cb)
                 {
                     MySys.Call(cb);
                 }
             }));
        }
    }

    protected void Quit(bool isSound = true)
    {
        if (isSound)
        {
            Game.MyUtils.Music.PlaySound("btClose");
        }
        // The hide callback runs when the fade ends, but call or callT below is passed to
        // MySys.Call right away, while the window is still animating.
        HideWindowAni(()=> { gameObject.SetActive(false);OnQuit(); });
        if (null != call)
        {
            MySys.Call(call);
        }
        else if(null != callT && cObject!=null)
        {
            MySys.Call(callT, cObject);
        }
    }
}
