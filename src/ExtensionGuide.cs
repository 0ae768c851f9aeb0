/*
 * Runs the extension-level guide: an optional intro animation, then a series of typed hint windows
 * whose texts come from the level's entry in the ExtensionGuide config, with a camera move between
 * steps. The flow depends on DataExtension.GuideIndex, which is -1 until the intro has played.
 * Start either plays Anim, whose three chained tween sequences end in a camera move and Refresh,
 * or moves the camera and calls Refresh without advancing the index. Each button press goes
 * through OnQuit, which chooses the next camera position and calls Refresh again. The guide is
 * marked complete when the level has no config entry or the step index passes 1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ExtensionGuide : CmpBase
{
    public Text desc;
    public Button but;
    public CanvasGroup anim;
    public CanvasGroup bg;
    public CanvasGroup text;
    public CanvasGroup aniName;
    public GameObject bannerRow;

    public CanvasGroup banner1;
    public CanvasGroup banner2;
    public CanvasGroup guang;

    public CanvasGroup row;
    public Text num;
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        transform.SetAsLastSibling();
        // Every dismissal goes through Quit and then the OnQuit override below.
        but.onClick.AddListener(()=>Quit(false));
        anim.gameObject.SetActive(false);
        bg.gameObject.SetActive(false);
        window.SetActive(false);
        if (DataManager.DataExtension.GuideIndex == -1)
        {
            Anim();
            anim.gameObject.SetActive(true);
            bg.gameObject.SetActive(true);
        }
        else
        {
            // GuideIndex is already past the intro, so Refresh(false) shows the current step
            // without advancing the index.
            MyUtils.Tools.MoveCamera(new Vector3(23.04577f, 35.80746f, -27.54577f), 10, () => Refresh(false));   
        }
    }

    void Anim()
    {
        JArray info = DataManager.DataExtension.GetInfo();
        int level = DataManager.DataExtension.Level;
        // Level is 1-based and the info array is 0-based, so level 1 reads element 0.
        JToken levelInfo = info[level - 1];
        // The displayed place name is looked up under key 1012 + Lv; for example, Lv 3 gives key
        // "1015".
        int textId = 1012 + (int)levelInfo["Lv"];
        var name = (string)MyUtils.Config.Text[textId.ToString()]["place"];
        aniName.GetComponent<Text>().text = name;

        int multi = (int)levelInfo["Multiple"];
        num.text = $"x{multi}";
        
        // Zeroing these alphas first keeps the intro elements hidden until their fades start.
        text.alpha = aniName.alpha = row.alpha = guang.alpha = 0;
        bannerRow.SetActive(false);
        
        // Fade-in stage, 2.0 s long: text fades in and rises to y 480 over 0–0.5 s, and aniName
        // does the same at 0.7–1.2 s.
        var seq = DOTween.Sequence();
        seq.Append(text.DOFade(1, 0.5f));
        seq.AppendInterval(1.5f);
        seq.Insert(0, text.transform.DOLocalMoveY(480, 0.5f));
        seq.Insert(0.7f, aniName.DOFade(1, 0.5f));
        seq.Insert(0.7f, aniName.transform.DOLocalMoveY(380, 0.5f));
        seq.OnComplete(() =>
        {
            bannerRow.SetActive(true);
            // Banner stage, 1.3 s after a 0.1 s delay: the two banners fade while rotating in
            // opposite directions as guang fades in.
            var seq2 = DOTween.Sequence();
            seq2.Append(banner1.DOFade(0, 0.5f));
            seq2.AppendInterval(0.8f);
            seq2.Insert(0, banner1.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.5f));
            seq2.Insert(0, banner2.DOFade(0, 0.5f));
            seq2.Insert(0, banner2.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.5f));
            seq2.Insert(0, guang.DOFade(1, 0.5f));
            seq2.SetDelay(0.1f);
            seq2.OnComplete(() =>
            {
                guang.alpha = 0;
                // Final stage, 2.8 s: row fades in and rises to y 170, anim fades out over 0.7–2.2
                // s, and bg rises to half alpha at 1.0 s, then fades out over 1.5–2.0 s.
                var seq3 = DOTween.Sequence();
                seq3.Append(row.DOFade(1, 0.5f));
                seq3.AppendInterval(2.3f);
                seq3.Insert(0, row.transform.DOLocalMoveY(170, 0.5f));
                seq3.Insert(0.7f, anim.DOFade(0, 1.5f));
                seq3.Insert(1, bg.DOFade(0.5f, 0.5f));
                seq3.Insert(1.5f, bg.DOFade(0f, 0.5f));
                seq3.OnComplete(() =>MyUtils.Tools.MoveCamera(new Vector3(23.04577f, 35.80746f, -27.54577f), 10, () =>
                {
                    // The default isadd advances GuideIndex past -1 before the first step text is
                    // read.
                    Refresh();
                    anim.gameObject.SetActive(false);
                    bg.gameObject.SetActive(false);
                }));
            });
        });
    }
    /// <summary>
    /// Shows the hint window for the current step, or finishes the guide when the current level has
    /// no ExtensionGuide config entry.
    /// </summary>
    void Refresh(bool isadd = true)
    {
        if (isadd)
        {
            DataManager.DataExtension.AddGuideIndex();
        }

        but.gameObject.SetActive(true);
        var level = DataManager.DataExtension.Level;
        JToken info = MyUtils.Config.ExtensionGuide[level.ToString()];
        if (info != null)
        {
            window.SetActive(true);
            ShowWindowAni();
            JArray tasks = (JArray) info;
            var index = DataManager.DataExtension.GuideIndex;
            // Indexing the step list by GuideIndex is why isadd must advance the index before this
            // line when coming from the intro.
            string text = (string)tasks[index]["word_description"];
            StartCoroutine(TypeText(text));
            
            // soundIndex cycles 1, 2, 3, 1, so the clips guide1 to guide3 play in turn.
            MyUtils.Music.PlaySound("guide" + soundIndex);
            soundIndex++;
            if (soundIndex > 3)
            {
                soundIndex = 1;
            }
        }
        else
        {
            DataManager.DataExtension.GuideComplete();
            HideWindowAni(()=>Destroy(gameObject));
        }
    }
    /// <summary>
    /// Reveals one more character every 0.1 s, so a 20-character hint takes 2 s to appear in full.
    /// </summary>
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

    protected override void OnQuit()
    {
        but.gameObject.SetActive(false);
        // Steps 0 and 1 each move the camera to a new point and then refresh, which advances the
        // index. Any other index, or a Guide value other than 1, completes the guide and destroys
        // this object.
        if (DataManager.DataExtension.Guide == 1)
        {
            switch (DataManager.DataExtension.GuideIndex)
            {
                case 0:
                    MyUtils.Tools.MoveCamera(new Vector3(24.58405f, 35.04142f, 00.4935052f), 20, () =>
                    {
                        gameObject.SetActive(true);
                        Refresh();
                    });
                    break;
                case 1:
                {
                    MyUtils.Tools.MoveCamera(new Vector3(29.15993f, 35.04142f, -10.30169f), 15, () =>
                    {
                        var pos = window.GetComponent<RectTransform>().position;
                        // Before step 2 is shown, the window is raised 50 units so it sits higher
                        // on screen than in the earlier steps.
                        window.GetComponent<RectTransform>().position = new Vector3(pos.x, pos.y + 50, pos.z);
                        gameObject.SetActive(true);
                        Refresh();
                    });
                    break;
                }
                default:
                    DataManager.DataExtension.GuideComplete();
                    Destroy(gameObject);
                    break;
            }            
        }
        else
        {
            DataManager.DataExtension.GuideComplete();
            Destroy(gameObject);
        }
    }
}
