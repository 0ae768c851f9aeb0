/*
 * Shows the venue guide for garbage, a run of typed hint windows from the VenueGuide "garbage"
 * config that are keyed by a 1-based step index. Each dismissal runs OnQuit, which advances the
 * index and calls Refresh. When the config has no entry for index 2, the guide instead hides the
 * window and points a bobbing hand at the garbage object set by Init. Clicking there forwards the
 * click to the garbage and moves on. Init must run before that step, because IndexChange reads the
 * garbage position.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GarbageGuide : CmpBase
{
    public Button click1;
    public Text desc;
    public GameObject handNode;
    public RectTransform hand;

    private JToken info;
    
    private Sequence handTween;
    private Garbage garbage;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        info = MyUtils.Config.VenueGuide["garbage"];
        HandAnim();
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(false);
        Refresh();
        // Replaces the base quit behaviour, so the close button first hides itself and plays the
        // hide animation before OnQuit advances the step.
        btQuit.onClick.RemoveAllListeners();
        btQuit.onClick.AddListener(() =>
        {
            btQuit.gameObject.SetActive(false);
            HideWindowAni(OnQuit);
        });
        click1.onClick.AddListener(OnQuit);
    }

    public void Init(Garbage garbage)
    {
        this.garbage = garbage;
    }
    
    void Refresh()
    {
        btQuit.gameObject.SetActive(true);
        JToken tasks = info[index.ToString()];
        // A missing entry for the current index means the typed hints have run out at this point.
        if (tasks != null)
        {
            string text = (string)tasks["word_description"];
            StartCoroutine(TypeText(text));
            
            MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3)
            {
                soundIndex = 1;
            }
        }
        else
        {
            window.gameObject.SetActive(false);
            ShowWindowAni();
            IndexChange();
            btQuit.gameObject.SetActive(false);
            handNode.SetActive(true);
            click1.gameObject.SetActive(true);
        }
    }

    void IndexChange()
    {
        if (index == 2)
        {
            // The click target is placed 30 units left of the garbage's screen position, and the
            // hand 80 units above the target.
            var pos = MyUtils.Tools.WorldToUgui(garbage.gameObject);
            pos.x -= 30;
            click1.GetComponent<RectTransform>().anchoredPosition = pos;
            pos.y += 80;
            handNode.GetComponent<RectTransform>().anchoredPosition = pos;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the rest of Refresh still runs
            // after this call.
            Destroy(gameObject);
            DataManager.DataSignIn.IsGarbageGuideOK();
        }
    }
    
    IEnumerator TypeText(string text)
    {
        desc.text = "";
        var chars = text.ToCharArray();
        foreach (var c in chars)
        {
            desc.text += c.ToString();
            yield return new WaitForSeconds(0.1f);
        }
    }
    int soundIndex = 1;

    int index = 1;

    /// <summary>
    /// Bobs the hand to y 50, then to y -50 over 0.2–0.4 s, and holds until 0.6 s before looping.
    /// </summary>
    void HandAnim()
    {
        handTween = DOTween.Sequence();
        handTween.Append(hand.DOAnchorPosY(50, 0.2f));
        handTween.AppendInterval(0.4f);
        handTween.Insert(0.2f, hand.DOAnchorPosY(-50, 0.2f));
        handTween.SetLoops(-1);
    }

    protected override void OnQuit()
    {
        handNode.SetActive(false);
        click1.gameObject.SetActive(false);
        if (index == 2)
        {
            // At index 2 the click went to the guide's target, so it is passed on to the garbage
            // object.
            garbage.OnClick();
        }
        transform.SetAsLastSibling();
        index++;
        Refresh();
    }
}
