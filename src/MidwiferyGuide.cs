/*
 * Runs a short tutorial for the midwifery venue, reading its steps from the venue guide config
 * under key "midwifery". Start hides the window and controls and shows the first text line after
 * 2.5 s. Closing a text line calls OnQuit, which advances index and calls Refresh again; when the
 * config has no entry for a step, IndexChange points the hand at a target and lays click1 over it.
 * Pressing click1 runs OnQuit, which performs that step's game action (clicking the delivery room,
 * switching a tab or pressing a button) before advancing, and a step past 4 without text destroys
 * the guide.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MidwiferyGuide : CmpBase {

    public Button click1;

    public Text desc;

    public GameObject handNode;

    public RectTransform hand;

    /// <summary>
    /// Voice clip number, cycling 1, 2, 3 and back to 1 after each line played.
    /// </summary>
    private int soundIndex = 1;

    /// <summary>
    /// Current step, starting at 1 and incremented only by OnQuit; Refresh reads info under its
    /// string form.
    /// </summary>
    private int index = 1;

    private JToken info;

    private Sequence handTween;

    private void Start() {
        base.Start();
        info = Game.MyUtils.Config.VenueGuide["midwifery"];
        transform.SetAsLastSibling();
        HandAnim();
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(false);
        window.SetActive(false);
        StartCoroutine(WaitShow());

        // Closing the window plays the hide animation before OnQuit advances the step.
        btQuit.onClick.RemoveAllListeners();
        btQuit.onClick.AddListener(() => {
            btQuit.gameObject.SetActive(false);
            HideWindowAni(OnQuit);
        });

        click1.onClick.AddListener(OnQuit);

        IEnumerator WaitShow() {
            yield return new WaitForSeconds(2.5f);
            Refresh();
        }
    }

    private void Refresh() {
        btQuit.gameObject.SetActive(true);

        var data = info[index.ToString()];
        if (null != data) {
            window.SetActive(true);
            string description = (string)data["word_description"];
            StartCoroutine(TypeText(description));

            Game.MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3) {
                soundIndex = 1;
            }


        } else {
            IndexChange();

            // The close button stays hidden during action steps so only click1 can advance them.
            btQuit.gameObject.SetActive(false);
        }
    }

    private void IndexChange() {
        switch (index) {
            case 2:
                handNode.SetActive(true);
                click1.gameObject.SetActive(true);
                // The delivery room is a scene model, so its position comes from WorldToUgui and
                // click1 gets a fixed 650 by 500 hit area rather than a copied size.
                GameObject delivery = GameObject.Find("ModelClick/DeliveryRoom");
                Vector2 pos = Game.MyUtils.Tools.WorldToUgui(delivery);
                click1.GetComponent<RectTransform>().anchoredPosition = handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                click1.GetComponent<RectTransform>().sizeDelta = new Vector2(650f, 500f);
                break;
            case 3:
                StartCoroutine(WaitShow());
                // GameObject.Find runs after the 0.5 s wait, giving the venue panel opened by the
                // step-2 click time to appear.
                IEnumerator WaitShow() {
                    yield return new WaitForSeconds(0.5f);
                    GameObject btInfo = GameObject.Find("Canvas/VenuePanel(Clone)/window/row/btMidwifery");
                    // Hand is placed 50 units above and 30 to the right of the button that click1
                    // now covers.
                    pos = UIChange(btInfo);
                    pos.y += 50;
                    pos.x += 30;
                    handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                    handNode.SetActive(true);
                    click1.gameObject.SetActive(true);
                }
                break;
            case 4:
                StartCoroutine(WaitShow1());
                IEnumerator WaitShow1() {
                    yield return new WaitForSeconds(0.5f);
                    // Targets the btMidwifery button inside the midwifery panel's frame, distinct
                    // from the row button used in step 3.
                    var btUp = GameObject.Find("Canvas/VenuePanel(Clone)/window/MidwiferyPanel/frame_02/btMidwifery");
                    pos = UIChange(btUp);
                    pos.y += 50;
                    pos.x += 30;
                    handNode.GetComponent<RectTransform>().anchoredPosition = pos;
                    handNode.SetActive(true);
                    click1.gameObject.SetActive(true);
                }
                break;
            default:
                Destroy(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Maps the target's world position through CameraUI to a local point in this guide's
    /// RectTransform, moves click1 there with the target's size, and returns the point for the
    /// caller to offset.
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
    /// Types the line into desc one character every 0.1 s.
    /// </summary>
    private IEnumerator TypeText(string text) {
        desc.text = "";
        foreach (var c in text.ToCharArray()) {
            desc.text += c;

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Endless hand bob: up to Y 50 in 0.2 s, down to Y -50 by 0.4 s, then rest until 0.6 s.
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

        switch (index) {
            case 2:
                GameObject.Find("ModelClick/DeliveryRoom").GetComponent<BuildDeliveryRoom>().OnModelClick();
                break;
            case 3:
                // Step 3 switches the row's toggle to index 2 instead of invoking the button it
                // points at.
                GameObject.Find("Canvas/VenuePanel(Clone)/window/row").GetComponent<ToggleManger>().ToggleChanged(2);
                break;
            case 4:
                GameObject.Find("Canvas/VenuePanel(Clone)/window/MidwiferyPanel/frame_02/btMidwifery").GetComponent<ButtonMove>().onClick.Invoke();
                break;
        }

        // Stay on top of the panels just opened, then move to the next step.
        transform.SetAsLastSibling();
        index++;
        Refresh();

    }
}
