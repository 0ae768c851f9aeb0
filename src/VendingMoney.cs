/*
 * Floating collect button over a vending point. Init records the world object, slot index and
 * callback, and Update keeps the button 50 UI units above that object every frame, so Init must
 * run before the first Update. A click shows the slot's profit animation, collects the profit,
 * hides the button, passes the index to the callback and launches a money-fly particle from the
 * button. Awake starts a looping pulse on rect.
 */
using DG.Tweening;
using static Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VendingMoney : MonoBehaviour
{
    public RectTransform rect;
    private Button button;
    private GameObject posObj;
    private int index;
    private UnityAction<object> call;
    private void Awake()
    {
        Anim();
        button = GetComponent<Button>();
    }

    private void Start()
    {
        button.onClick.AddListener(OnClick);
    }

    public void Init(GameObject posObj, int index, UnityAction<object> call)
    {
        this.posObj = posObj;
        this.index = index;
        this.call = call;
        Vector3 posUgui = Tools.WorldToUgui(posObj);
        // Raised 50 units so the button sits above the object rather than on it.
        posUgui.y += 50;
        GetComponent<RectTransform>().anchoredPosition = posUgui;
    }
    private void Update()
    {
        Vector3 posUgui = Tools.WorldToUgui(posObj);
        posUgui.y += 50;
        GetComponent<RectTransform>().anchoredPosition = posUgui;
    }

    private void OnClick()
    {
        ProfitAni ani = (ProfitAni)Cmps.LoadCmp("profitAni");
        ani.transform.SetParent(transform.parent.transform);
        // Profit is read before CollectProfit so the animation shows the amount being collected.
        BigNumber num = Game.DataManager.DataVending.GetProfit(index);
        ani.Show(num, posObj);
        Game.DataManager.DataVending.CollectProfit(index);
        gameObject.SetActive(false);
        if (call != null)
            MySys.Call(call, index);
        //飞行动画
        GameObject diamondsAni = Project.LoadParticle("feixing_RMB");
        
        // The particle is parented under the canvas's TipsPanel, then flies from this button's
        // position.
        diamondsAni.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel"));
        diamondsAni.GetComponent<MoneyFly>().Show(gameObject);
    }

    private void Anim()
    {
        Sequence s = DOTween.Sequence();
        // Pulse: scale to 1.2 over 0.3 s, back to 1 from 0.3 s to 0.6 s, looped forever.
        s.Append(rect.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f));
        s.AppendInterval(0.3f);
        s.Insert(0.3f,rect.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
    
        s.SetLoops(-1);
    }
}
