/*
 * Shows a failure result for a delivery or a rescue: Init marks the info panel as not won, hides
 * the tips panel, picks title and text by the rescue flag, and OnQuit shows the tips panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using static Game;

public class MidwiferyLossPanel : CmpBase
{
    public Text title;
    public Text desc;

    private bool isRescue;

    private GameObject TipsPanel;

    private void Awake()
    {
        base.Awake();
        TipsPanel = GameObject.Find("CameraUI/Canvas/TipsPanel");
    }
    /// <summary>
    /// MidwiferyInfoPanel calls this with false for a failed ordinary delivery; true selects the
    /// rescue wording in both title and description.
    /// </summary>
    public void Init(bool isRescue, MidwiferyInfoPanel infoPanel)
    {
        infoPanel.isWin = false;
        this.isRescue = isRescue;
        // The tips panel stays transparent while this result is up; OnQuit returns its alpha to 1.
        this.TipsPanel.GetComponent<CanvasGroup>().alpha = 0;
        if (isRescue)
        {
            title.text = "抢救失败";
        }
        else
        {
            title.text = "接生失败";
        }

        Project.SetHierarchy(transform, "MidwiferyLossPanel");

        Refresh();
    }

    private void Refresh()
    {
        if (isRescue)
        {
            desc.text = "很遗憾您本次抢救失败，\n相信您的坚持会\n换来好的结果哦！";
        }
        else
        {
            desc.text = "很遗憾您本次接生失败，\n下一次说不定就能\n接生成功哦！";
        }
    }
    protected override void OnQuit()
    {
        this.TipsPanel.GetComponent<CanvasGroup>().alpha = 1;
    }
}
