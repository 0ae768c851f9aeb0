/*
 * Shows one buff offer as a button that exists for a configured time. Init binds the button to a
 * buff and its icon, Update drains the fill bar, and WAIT_TIME events remove the button once the
 * buff's wait time reaches the limit. Clicking claims the buff, removes the button and opens
 * BuffPanel for the same index.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour
{
    public Button but;
    public Image icon;
    public Image progress;
    private int index;
    private BuffBase buff;
    private float time;
    private float max;
    // Start is called before the first frame update
    void Start()
    {
        this.transform.SetAsFirstSibling();
        but.onClick.AddListener(OnClick);

        // Both countdown values start from the same config entry, so the bar begins full and
        // drains to empty over that many seconds.
        time = max = (float)MyUtils.Config.BaseValue["BuffBtnExisTime"];
    }

    public void Init(int index)
    {
        this.index = index;
        icon.sprite = MyUtils.Project.GetBuffIcon(index);
        buff = DataManager.DataBuff.GetBuff(index);
        Progress_Change();
        buff.On(BuffBase.EventType.WAIT_TIME, Progress_Change);
    }

    private void OnClick()
    {
         
        buff.ClickBuff();
        Destroy(this.gameObject);
        ((BuffPanel)MyUtils.Cmps.LoadCmp("BuffPanel")).Init(index);
    }

    private void Progress_Change(object data = null)
    {
        long Waittime = buff.WaitTime;
        long existTime = (long)MyUtils.Config.BaseValue["BuffBtnExisTime"];
        // The result is zero or less once WaitTime reaches the limit. With a limit of 30, a
        // WaitTime of 30 gives 1 - 30/30 = 0, so the button is destroyed.
        if ((1f - ((float)Waittime) / ((float)existTime)) <= 0)
        {
            Destroy(this.gameObject);
        }

    }

    private void Update()
    {
        time -= Time.deltaTime;
        progress.fillAmount = time / max;
    }

    private void OnDestroy()
    {
        buff.Off(BuffBase.EventType.WAIT_TIME, Progress_Change);
    }



}
