/*
 * Runs a short tutorial for the live venue, reading its steps from the venue guide config under
 * key "live". Start hides everything and waits 2.5 s before showing the first text line and the
 * Stars object passed in through Init. Text steps advance when the window is closed; the step with
 * no entry points the hand at the stars, and pressing click1 there restores the other panel and
 * calls AddStars before the guide moves on and, once the steps run out, destroys itself.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LiveGuide : CmpBase {

    public Button click1;

    public Text desc;

    public GameObject handNode;

    public RectTransform hand;

    private int soundIndex = 1;

    /// <summary>
    /// Current step; Refresh reads info under its string form and only OnQuit increments it.
    /// </summary>
    private int index = 1;

    private JToken info;

    private Sequence handTween;

    private Stars stars;

    private Coroutine typing;

    private void Start() {
        base.Start();
        info = Game.MyUtils.Config.VenueGuide["live"];
        transform.SetAsLastSibling();
        HandAnim();
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(false);
        window.SetActive(false);
        StartCoroutine(WaitShow());

        btQuit.onClick.RemoveAllListeners();
        btQuit.onClick.AddListener(() => {
            btQuit.gameObject.SetActive(false);
            HideWindowAni(OnQuit);
        });

        click1.onClick.AddListener(OnQuit);

        // Init must have supplied stars before this 2.5 s wait ends, because stars is used here
        // without a check.
        IEnumerator WaitShow() {
            yield return new WaitForSeconds(2.5f);
            Refresh();
            stars.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the stars object and hides it until the first guide line appears.
    /// </summary>
    public void Init(Stars stars) {
        this.stars = stars;
        this.stars.gameObject.SetActive(false);
    }

    private void Refresh() {
        btQuit.gameObject.SetActive(true);

        var data = info[index.ToString()];
        if (null != data) {
            window.SetActive(true);
            ShowWindowAni();
            string desc = (string)data["word_description"];
            if (null != typing) {
                StopCoroutine(typing);
            }
            typing = StartCoroutine(TypeText(desc));

            Game.MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3) {
                soundIndex = 1;
            }
            

        } else {
            // IndexChange may destroy the guide; the hand and click1 are then shown for the action
            // step.
            IndexChange();

            btQuit.gameObject.SetActive(false);
            handNode.SetActive(true);
            click1.gameObject.SetActive(true);
        }
    }

    private void IndexChange() {
        // Step 2 is the only action step: click1 sits 30 units left of the stars' UI position and
        // the hand 80 units above that.
        if (index == 2) {
            window.gameObject.SetActive(false);
            ShowWindowAni();
            Vector2 pos = Game.MyUtils.Tools.WorldToUgui(stars.gameObject);
            pos.x -= 30;
            click1.GetComponent<RectTransform>().anchoredPosition = pos;
            pos.y += 80;
            handNode.GetComponent<RectTransform>().anchoredPosition = pos;
        } else {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Appends one character every 0.1 s until the whole line is shown.
    /// </summary>
    private IEnumerator TypeText(string text) {
        desc.text = "";
        foreach (var c in text.ToCharArray()) {
            desc.text += c;

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Endless 0.6 s hand bob: up to Y 50, down to Y -50, then a 0.2 s rest.
    /// </summary>
    private void HandAnim() {
        handTween = DOTween.Sequence();
        handTween.Append(hand.DOAnchorPosY(50f, 0.2f));
        handTween.AppendInterval(0.4f);
        handTween.Insert(0.2f, hand.DOAnchorPosY(-50, 0.2f));
        handTween.SetLoops(-1);
    }

    /// <summary>
    /// The hand and click1 are hidden first so they do not linger while the next step loads.
    /// </summary>
    protected override void OnQuit() {
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);

        if (index == 2) {
            // Finishing step 2 restores the other panel's opacity and centers it before adding
            // stars.
            Transform panel = GameObject.Find(MySys.CanvasNodePath).transform.Find("otherPanel");
            panel.GetComponent<CanvasGroup>().alpha = 1;
            panel.transform.localPosition = new Vector3(0, 0, 0);
            stars.AddStars();
        }

        transform.SetAsLastSibling();
        index++;
        Refresh();

    }
}
