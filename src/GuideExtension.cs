/*
 * Walks the player through a short tutorial, alternating text lines from the guide config under
 * key "2" with steps that make the player press a real button. Start hides the hand, the click
 * overlay and the close button, then calls Refresh for step 1. Refresh types the step's text and
 * plays a voice clip; closing the window runs OnQuit, which advances index and calls Refresh
 * again. When the config has no entry for the current step, IndexChange points the looping hand at
 * a target button and lays click1 over it, and pressing click1 runs OnQuit, which forwards the
 * press to that button before advancing.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideExtension : CmpBase {

    public Button click1;

    public Text desc;

    public GameObject handNode;

    public RectTransform hand;

    /// <summary>
    /// Voice clip number for the next text line: Refresh plays "guide" plus this value, then wraps
    /// 3 back to 1, so clips play 1, 2, 3, 1, 2, ...
    /// </summary>
    private int soundIndex = 1;

    /// <summary>
    /// Current tutorial step, starting at 1; Refresh looks it up in info by its decimal string, and
    /// only OnQuit increments it.
    /// </summary>
    private int index = 1;

    /// <summary>
    /// Step table for this guide, keyed by step number as a string.
    /// </summary>
    private JToken info;

    private Sequence handTween;

    private void Start() {
        base.Start();
        // Later siblings draw on top in UGUI, so moving to last keeps the guide above the panel it
        // sits in.
        transform.SetAsLastSibling();

        info = Game.MyUtils.Config.Guide["2"];
        HandAnim();
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(false);
        Refresh();

        // Replaces the listeners on btQuit so closing first plays the hide animation and only then
        // advances through OnQuit.
        btQuit.onClick.RemoveAllListeners();
        btQuit.onClick.AddListener(() => {
            btQuit.gameObject.SetActive(false);
            HideWindowAni(OnQuit);
        });

        click1.onClick.AddListener(OnQuit);
    }

    private void Refresh() {
        btQuit.gameObject.SetActive(true);

        var data = info[index.ToString()];
        // A missing entry marks an action step: instead of text, IndexChange shows the hand over a
        // button to press.
        if (null != data) {
            string desc = (string)data["word_description"];
            StartCoroutine(TypeText(desc));

            Game.MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3) {
                soundIndex = 1;
            }


        } else {
            // Steps 2 to 4 each target a different button; any other step without text ends the
            // guide by destroying it.
            IndexChange();
        }
    }

    private void IndexChange() {
        switch (index) {
            case 2:
                btQuit.gameObject.SetActive(false);
                handNode.SetActive(true);
                click1.gameObject.SetActive(true);
                GameObject btExtension = GameObject.Find("Canvas/otherPanel/row/btExtension");
                // Negative Y scale flips the hand vertically, and it is placed 50 units below the
                // target instead of above it.
                handNode.GetComponent<RectTransform>().localScale = new Vector3(1, -1, 1);
                Vector2 pos = UIChange(btExtension);
                pos.y -= 50;
                handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                break;
            case 3:
                btQuit.gameObject.SetActive(false);
                handNode.SetActive(true);
                click1.gameObject.SetActive(true);
                GameObject btNext = GameObject.Find("Canvas/ExtensionPanel(Clone)/window/row/btNext");
                handNode.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                pos = UIChange(btNext);
                pos.y += 50;
                pos.x += 30;
                handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                break;
            case 4:
                // The target is the btUp button of the second child in the page view's content;
                // positioning waits 0.5 s before the hand and click1 are shown.
                GameObject btUp = GameObject.Find("Canvas/ExtensionPanel(Clone)/window/PageView/Viewport/Content").transform.GetChild(1).Find("btUp").gameObject;
                handNode.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                StartCoroutine(WaitShow());

                IEnumerator WaitShow() {
                    yield return new WaitForSeconds(0.5f);
                    btQuit.gameObject.SetActive(false);
                    handNode.SetActive(true);
                    click1.gameObject.SetActive(true);
                    pos = UIChange(btUp);
                    pos.y += 50;
                    handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                }
                break;

            default:
                Destroy(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Converts the target's world position to screen space through CameraUI, then to a local point
    /// in this guide's RectTransform, and moves and resizes click1 to cover the target exactly. The
    /// caller offsets the returned point for the hand, for example 50 units above and 30 to the
    /// right in step 3.
    /// </summary>
    private Vector2 UIChange(GameObject obj) {
        Camera cameraUI = GameObject.Find("CameraUI").GetComponent<Camera>();
        var position = cameraUI.WorldToScreenPoint(obj.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), position, cameraUI, out var newVec);
        click1.GetComponent<RectTransform>().anchoredPosition = newVec;
        click1.GetComponent<RectTransform>().sizeDelta = obj.GetComponent<RectTransform>().sizeDelta;
        return newVec;
    }

    /// <summary>
    /// Reveals the text one character every 0.1 s, so a 20-character line takes about 2 s to
    /// appear.
    /// </summary>
    private IEnumerator TypeText(string text) {
        desc.text = "";
        foreach (var c in text.ToCharArray()) {
            desc.text += c;

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Hand bob: it rises to Y 50 over 0.2 s, drops to Y -50 from 0.2 to 0.4 s, then rests until
    /// 0.6 s; SetLoops(-1) repeats this without end.
    /// </summary>
    private void HandAnim() {
        handTween = DOTween.Sequence();
        handTween.Append(hand.DOAnchorPosY(50f, 0.2f));
        handTween.AppendInterval(0.4f);
        handTween.Insert(0.2f, hand.DOAnchorPosY(-50, 0.2f));
        handTween.SetLoops(-1);
    }

    protected override void OnQuit() {
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);

        // Forwards the press to the real button of the current step, so the game reacts as if the
        // player had clicked it; text steps fall through without an action.
        switch (index) {
            case 2:
                GameObject.Find("Canvas/otherPanel/row/btExtension").GetComponent<ButtonMove>().onClick.Invoke();
                break;
            case 3:
                GameObject.Find("Canvas/ExtensionPanel(Clone)/window/row/btNext").GetComponent<ButtonMove>().onClick.Invoke();
                break;
            case 4:
                GameObject.Find("Canvas/ExtensionPanel(Clone)/window/PageView/Viewport/Content").transform.GetChild(1).Find("btUp").GetComponent<ButtonMove>().onClick.Invoke();
                break;
        }

        // Panels opened by the forwarded click are added under the canvas, so the guide is moved
        // back on top before the next step.
        transform.SetAsLastSibling();
        index++;
        Refresh();
    }
}
