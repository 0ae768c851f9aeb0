/*
 * A clickable money button that hovers 50 units above a world object and pulses in scale without
 * end. Init fixes the target object and an index, and Show sets visibility and an optional
 * callback. A click spawns an icon-less profit animation showing the live profit, passes the index
 * to the callback, and sends a flying-money particle into the canvas TipsPanel node. It then
 * reports the click to DataManager.DataLive.
 */
using DG.Tweening;
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class LiveMoney : MonoBehaviour
{
    public RectTransform rect;
    Button button;
    GameObject posObj;
    UnityEngine.Events.UnityAction<object> call;
    int index;
    void Awake()
    {
        // The pulse starts in Awake, so it runs from creation whether or not Init or Show has been
        // called yet.
        Anim();
        button = GetComponent<Button>();
    }
    void Start()
    {
        button.onClick.AddListener(OnClick);
    }
    public void Init(GameObject posObj, int index)
    {
        this.posObj = posObj;
        this.index = index;
        Vector3 pos = Tools.WorldToUgui(posObj);
        pos.y += 50;
        GetComponent<RectTransform>().anchoredPosition = pos;        
    }
    public void Show(bool isActive , UnityEngine.Events.UnityAction<object> call = null)
    {        
        this.call = call;
        gameObject.SetActive(isActive);
    }
    void Update()
    {
        Vector3 pos = Tools.WorldToUgui(posObj);
        pos.y += 50;        
        GetComponent<RectTransform>().anchoredPosition = pos;        
    }
    void OnClick()
    {        
        ProfitAni ani = (ProfitAni)Cmps.LoadCmp("profitAni");        
        ani.transform.SetParent(transform.parent.transform);

        BigNumber profit = DataManager.DataLive.GetProfit();
        ani.Show(profit, this.posObj, false);
        if (call != null)
            MySys.Call(call, index);
        GameObject particleObj = Project.LoadParticle("feixing_RMB");
        particleObj.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").transform);
        particleObj.GetComponent<MoneyFly>().Show(gameObject);
        DataManager.DataLive.ClickLiveMoney();

    }
    void Anim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(rect.DOScale(new Vector3(1.2f, 1.2f, 1.2f),0.3f));
        seq.AppendInterval(0.3f);
        // Inserting at 0.3 s makes the shrink overlap the 0.3 s interval, so each 0.6 s loop grows
        // to 1.2 and returns to 1.0. SetLoops(-1) repeats it forever.
        seq.Insert(0.3f, rect.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f));        
        seq.SetLoops(-1);
    }
}
