/*
 * Shows the main tutorial, whose step number, text and progress live in Game.DataManager.DataGuide
 * rather than in this component. Start removes the panel when no guide is active and subscribes
 * GUIDE_CHANGE to the guide's change event; each change then either reopens the text window
 * through Refresh or, for steps 11 and 12, points the hand at a scene target after a short wait.
 * Closing the window, pressing but or pressing click1 all reach OnQuit, which performs the step's
 * action and calls NextGuide to advance the shared step.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuidePanel : CmpBase {

    public Button but;

    public ButtonMove click1;

    public Text desc;

    public GameObject handNode;

    public RectTransform hand;

    /// <summary>
    /// Voice clip number, cycling 1, 2, 3 and back to 1 after each line played by Refresh.
    /// </summary>
    private int soundIndex = 1;

    private BuildFetalMonitorRoom monitorRoom;

    /// <summary>
    /// Set only by the step-12 coroutine in GUIDE_CHANGE; OnQuit's step-12 branch reads it, so that
    /// coroutine must have run first.
    /// </summary>
    private LevelPanel LevelPanel;

    /// <summary>
    /// Handle to the running typewriter coroutine, kept so a new line can stop the previous one.
    /// </summary>
    private Coroutine typing;

    private void Awake() {
        base.Awake();
        // The fetal monitor room model is looked up once, so it must exist in the scene when this
        // panel wakes.
        monitorRoom = GameObject.Find("ModelClick/FetalMonitorRoom").GetComponent<BuildFetalMonitorRoom>();
    }

    private void Start() {
        base.Start();
        HandAnim();
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        but.gameObject.SetActive(false);
        Refresh();

        btQuit.onClick.RemoveAllListeners();
        btQuit.onClick.AddListener(() => {
            btQuit.gameObject.SetActive(false);
            HideWindowAni(OnQuit);
        });


        // With no active guide the panel is destroyed right after its listeners are set up.
        if (!Game.DataManager.DataGuide.IsGuide) {
            Destroy(this.gameObject);
        }

        but.onClick.AddListener(OnQuit);
        click1.onClick.AddListener(OnQuit);
        // From here on, guide changes arrive through GUIDE_CHANGE.
        BindData(Game.DataManager.DataGuide, DataGuide.EventType.GUIDE_CHANGE, GUIDE_CHANGE);
    }

    private void Refresh() {
        btQuit.gameObject.SetActive(true);

        var data = Game.DataManager.DataGuide.GetInfo();
        if (null != data) {
            string text = (string)data["word_description"];
            // Stopping the old coroutine prevents two lines from typing into desc at the same time
            // when steps change quickly.
            if (null != typing) {
                StopCoroutine(typing);
            }
            typing = StartCoroutine(TypeText(text));

            Game.MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3) {
                soundIndex = 1;
            }

            // A step whose description is the literal text "null" keeps the panel active but
            // invisible, with the close button hidden.
            if ((string)data["word_description"] == "null") {
                window.GetComponent<CanvasGroup>().alpha = 0;
                btQuit.gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator TypeText(string text) {
        desc.text = "";
        foreach (var c in text.ToCharArray()) {
            desc.text += c;

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void HandAnim() {
        Sequence handTween = DOTween.Sequence();
        handTween.Append(hand.DOAnchorPosY(50f, 0.2f));
        handTween.AppendInterval(0.4f);
        handTween.Insert(0.2f, hand.DOAnchorPosY(-50, 0.2f));
        handTween.SetLoops(-1);
    }

    /// <summary>
    /// Steps not listed in either branch leave the panel unchanged; an inactive guide destroys it.
    /// </summary>
    private void GUIDE_CHANGE(object data = null) {
        if (Game.DataManager.DataGuide.IsGuide) {
            switch (Game.DataManager.DataGuide.Index) {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                case 8:
                case 10:
                case 13:
                    ShowWindowAni();
                    Refresh();
                    break;
                case 11:
                    handNode.SetActive(false);
                    but.gameObject.SetActive(false);
                    StartCoroutine(WaitShow());
                    // Waits 0.5 s, then places both the hand and the but button on the monitor
                    // room's UI position, so pressing but reaches OnQuit for step 11.
                    IEnumerator WaitShow() {
                        yield return new WaitForSeconds(0.5f);
                        handNode.GetComponent<RectTransform>().anchoredPosition = but.GetComponent<RectTransform>().anchoredPosition = Game.MyUtils.Tools.WorldToUgui(monitorRoom.gameObject);
                        handNode.SetActive(true);
                        but.gameObject.SetActive(true);

                    }
                    break;
                case 12:
                    handNode.SetActive(false);
                    but.gameObject.SetActive(false);
                    StartCoroutine(WaitShow12());
                    IEnumerator WaitShow12() {
                        yield return new WaitForSeconds(0.5f);
                        // The level panel lives in the venue panel opened earlier, so it is looked
                        // up only after the 0.5 s wait.
                        LevelPanel = GameObject.Find("Canvas/VenuePanel(Clone)/window/levelPanel").GetComponent<LevelPanel>();
                        Camera cameraUI = GameObject.Find("CameraUI").GetComponent<Camera>();
                        var position = cameraUI.WorldToScreenPoint(LevelPanel.btUp.transform.position);
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), position, cameraUI, out var newVec);
                        // click1 sits exactly on btUp while the hand is drawn 50 units higher.
                        var clickVec = newVec;
                        newVec.y += 50;
                        handNode.GetComponent<RectTransform>().anchoredPosition = newVec;
                        click1.GetComponent<RectTransform>().anchoredPosition = clickVec;
                        handNode.SetActive(true);
                        transform.SetAsLastSibling();
                        click1.gameObject.SetActive(true);
                    }
                    break;
            }
        } else {
            Destroy(this.gameObject);
        }
    }

    protected override void OnQuit() {
        // Text steps simply advance; steps 11 and 12 first trigger the game action the hand points
        // at.
        switch (Game.DataManager.DataGuide.Index) {
            case 1:
            case 2:
            case 4:
            case 6:
            case 7:
            case 8:
            case 10:
            case 13:
                Game.DataManager.DataGuide.NextGuide();
                break;
            case 11:
                handNode.SetActive(false);
                monitorRoom.OnModelClick();
                but.gameObject.SetActive(false);
                Game.DataManager.DataGuide.NextGuide();
                break;
            case 12:
                // Each press raises the level once; the guide stays on step 12 until
                // DataFetalMonitorRoom.Level reaches 10, and only then hides the hand, click1 and
                // the panel two levels above LevelPanel and advances.
                LevelPanel.btUp.onClick.Invoke();
                if (Game.DataManager.DataFetalMonitorRoom.Level >= 10) {
                    handNode.SetActive(false);
                    click1.gameObject.SetActive(false);
                    LevelPanel.transform.parent.parent.gameObject.SetActive(false);
                    Game.DataManager.DataGuide.NextGuide();
                }
                break;
        }
    }
}
