/*
 * Drives the live-stream button. It tracks collected stars against the maximum and enables the
 * button when full. After the camera move and DataLive.OpenLive, it switches to a timed stream
 * whose bar drains over the configured OverallTime. State comes from DataManager.DataLive through
 * bound events, while Update keeps the mask and hand guide over the world object live.
 */
using DG.Tweening;
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class Live : DataManagerBase
{
    public GameObject live;
    public Text desc;
    public Progressbar progressbar;
    public RectTransform hand;
    public RectTransform mask;
    public RectTransform hand1;
    private ButtonMove button;
    private bool isOpen;
    private float time;
    private float maxTime;

    private void Awake()
    {
        button = GetComponent<ButtonMove>();

        hand.gameObject.SetActive(false);
        hand1.gameObject.SetActive(false);
        mask.gameObject.SetActive(false);
        isOpen = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        Lock();
        Num_Change();
        HandAnim();
        button.onClick.AddListener(OpenLive);
        BindData(DataManager.DataLive, DataLive.EventType.LOCK_CHANGE, Lock);
        BindData(DataManager.DataLive, DataLive.EventType.NUM_CHANGE, Num_Change);
        BindData(DataManager.DataLive, DataLive.EventType.OPENLIVE, OPENLIVE);
        BindData(DataManager.DataLive, DataLive.EventType.ClickLiveMoney, (object data) => {
            hand.gameObject.SetActive(false);
        });

    }


    private void Lock(object data = null)
    {
        bool isLock = DataManager.DataLive.IsLock;
        // The whole button is shown only while IsLock is true and hidden otherwise.
        gameObject.SetActive(isLock);
    }

    private void Num_Change(object data = null)
    {
        int num = DataManager.DataLive.StarsNum;
        int maxNum = DataManager.DataLive.GetMaxNum();
        // With 3 of 5 stars the bar is 0.6 and the text reads 3/5. At 5 of 5 the button becomes
        // clickable, the text changes, and the hand1 guide appears unless IsFirstOpen is set.
        progressbar.Value = ((float)num) / ((float)maxNum);
        button.interactable = num >= maxNum;
        if (num < maxNum)
        {
            desc.text = num.ToString() + "/" + maxNum.ToString();

        }
        else
        {
            desc.text = "开启直播";

            if (!DataManager.DataLive.IsFirstOpen)
            {
                hand1.gameObject.SetActive(true);
            }

        }

    }

    //开启直播
    private void OPENLIVE(object data = null)
    {
        button.interactable = false;
        desc.text = "直播中";
        isOpen = true;
        mask.gameObject.SetActive(true);
        var info = DataManager.DataLive.GetInfo();
        // The stream timer restarts from zero here, and Update counts it up each frame while
        // isOpen is set.
        maxTime = (float)info["OverallTime"];
        time = 0;

    }

    private void Update()
    {
        if (isOpen)
        {
            time += Time.deltaTime;

            progressbar.Value = 1f - time / maxTime;

            if (time >= maxTime)
            {
                isOpen = false;
                hand.gameObject.SetActive(false);
                mask.gameObject.SetActive(false);
                // After the stream ends, Num_Change restores the bar, text and button state from
                // the current star count.
                Num_Change();
            }
        }


        Vector2 ScreenPos = MyUtils.Tools.WorldToUgui(live);

        mask.anchoredPosition = ScreenPos;
        // The mask sits on the screen position of the world object, and the hand is placed 50
        // units above it.
        ScreenPos.y += 50;
        hand.anchoredPosition = ScreenPos;

        Transform starEffect = transform.Find("zhibo_xing");

        float alpha = transform.parent.GetComponent<CanvasGroup>().alpha;

        // The star effect child is shown only when the parent CanvasGroup is fully opaque.
        starEffect.gameObject.SetActive(alpha >= 1);

    }


    private void OpenLive()
    {
        int num = DataManager.DataLive.StarsNum;
        int maxNum = DataManager.DataLive.GetMaxNum();
        hand1.gameObject.SetActive(false);

        progressbar.Value = num / maxNum;

        if (num >= maxNum)
        {
            Vector3 pos = new Vector3(26.06264f, 35.04142f, -18.2965f);

            // The notice, the hand guide and DataLive.OpenLive run only after the camera move
            // finishes, through its callback.
            MyUtils.Tools.MoveCamera(pos, 15, () => {
                
                OtherPanel other =(OtherPanel) MyUtils.Cmps.LoadCmp("OtherPanel");
                other.Show("开启直播");
                if (!DataManager.DataLive.IsFirstOpen)
                {
                    hand.gameObject.SetActive(true);
                }
                DataManager.DataLive.OpenLive();

            });

           

            
        }
    }

    private void HandAnim()
    {
        // Each loop lasts 0.6 s: the hand grows to 1.3 over 0.2 s, shrinks back between 0.2 and
        // 0.4 s through the Insert, then rests. hand1 bobs down 50 and back on the same timing,
        // and both sequences loop forever.
        Sequence s = DOTween.Sequence();
        s.Append(hand.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
        s.AppendInterval(0.4f);
        s.Insert(0.2f, hand.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        s.SetLoops(-1);

        Sequence s1 = DOTween.Sequence();
        s1.Append(hand1.DOAnchorPosY(-50, 0.2f));
        s1.AppendInterval(0.4f);
        s1.Insert(0.2f, hand1.DOAnchorPosY(0, 0.2f));
        s1.SetLoops(-1);
    }
}
