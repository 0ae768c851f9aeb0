/*
 * Drives the main HUD: its buttons open the manage, build, extension, sign-in and luck panels.
 * Blinking badges show whether a build, propaganda or extension upgrade can be afforded. Start
 * sets every badge once and then binds data events to the same handlers. Money changes re-check
 * all three badges, because each depends on the player's balance. Each frame, Update scales the
 * tips panel from the camera's fieldOfView and switches the collected particle systems on or off
 * with otherPanel's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : DataManagerBase
{
    public RectTransform tipsPanel;
    public CanvasGroup otherPanel;

    private GestureControl m_Camera;

    public ButtonMove btAdimn;
    public ButtonMove btBuild;
    public ButtonMove btExtension;
    public ButtonMove btSignIn;

    public GameObject propagateTips;
    public GameObject buildTips;
    public GameObject extensionTips;
    
    public Button btLuck;
    public RectTransform luckAni;

    public Text luckTimes;

    private void Awake()
    {
        // GestureControl must be on the main camera, because Update reads fieldOfView from it
        // every frame.
        m_Camera = Camera.main.GetComponent<GestureControl>();
        btAdimn.onClick.AddListener(OnManage);
        btBuild.onClick.AddListener(OnBuild);
        btExtension.onClick.AddListener(OnExtension);
        btSignIn.onClick.AddListener(OnSignIn);
        btLuck.onClick.AddListener(OnLuck);
    }

    IEnumerator DelayedExtensionTipsAnim()
    {
        yield return new WaitForSeconds(0.5f);
        TipsAnim(extensionTips);
    }

    private void Start()
    {
        MyUtils.Tools.UIAdaptation();
        // The extension badge starts its blink 0.5 s after the build badge, so the two blink out
        // of step.
        TipsAnim(buildTips);
        StartCoroutine(DelayedExtensionTipsAnim());
        DataManager.DataTask.CheckTask();

        // Badges are set once here, because the bindings below only fire on later changes.
        OnMoneyChange();
        LuckLock();
        LuckTimes();
        LuckAnim();

        BindData(DataManager.DataUser, DataUser.EventType.MONEY_CHANGE, OnMoneyChange);
        BindData(DataManager.DataMap, DataMap.EventType.LOCK_CHANGE, OnBuildChange);
        BindData(DataManager.DataPropaganda, DataPropaganda.EventType.LEVEL_CHANGE, OnPropagandaChange);
        BindData(DataManager.DataExtension, DataExtension.EventType.LEVEL_CHANGE, OnExtensionChange);
        BindData(DataManager.DataLuck, DataLuck.EventType.LockChange, LuckLock);
        BindData(DataManager.DataLuck, DataLuck.EventType.TimesChange, LuckTimes);
    }

    private void Update()
    {
        // Tips grow as the view narrows. For example, a fieldOfView of 20 gives 1.0 and 15 gives
        // 1.5, and any value of 22 or more is clamped to 0.8. There is no upper clamp, so 0 gives
        // 3.
        float scale = 3 - (m_Camera.fieldOfView / 10);
        if (scale <= 0.8f)
        {
            scale = 0.8f;
        }
        
        tipsPanel.localScale = new Vector3(scale, scale, scale);

        ParticleChange();
    }

    /// <summary>
    /// Remembers every particle system seen under the two panels. GetComponentsInChildren skips
    /// inactive objects, so without this list the systems switched off below could not be switched
    /// on again.
    /// </summary>
    List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    void ParticleChange()
    {
        var p1 = otherPanel.GetComponentsInChildren<ParticleSystem>();
        var p2 = tipsPanel.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in p1)
        {
            if (!particleSystems.Contains(p))
            {
                particleSystems.Add(p);
            }
        }

        foreach (var p in p2)
        {
            if (!particleSystems.Contains(p))
            {
                particleSystems.Add(p);
            }
        }

        // Particles show only while otherPanel is fully opaque; any alpha below exactly 1 hides
        // them all.
        if (otherPanel.alpha == 1)
        {
            foreach (var ps in particleSystems)
            {
                if (ps != null)
                {
                    ps.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (var ps in particleSystems)
            {
                if (ps != null)
                {
                    ps.gameObject.SetActive(false);
                }
            }
        }
        
        // Drops systems whose objects have been destroyed. The i-- makes the next element, which
        // has shifted into slot i, get checked as well.
        for(int i = 0; i < particleSystems.Count; i++)
        {
            if (particleSystems[i] == null)
            {
                particleSystems.RemoveAt(i);
                i--;
            }
        }
    }

    #region button

    void OnManage()
    {
        var c = MyUtils.Cmps.LoadCmp("ManagePanel").GetComponent<ManagePanel>();
        c.Init(3);
    }

    void OnBuild()
    {
        var c = MyUtils.Cmps.LoadCmp("ManagePanel").GetComponent<ManagePanel>();
        c.Init((int)MySys.OpenType.Map);
    }

    void OnExtension()
    {
        var c = MyUtils.Cmps.LoadCmp("ExtensionPanel").GetComponent<ExtensionPanel>();
        c.Show();
    }

    void OnSignIn()
    {
        MyUtils.Cmps.LoadCmp("SignInPanel");
    }

    void OnLuck()
    {
        MyUtils.Cmps.LoadCmp("LuckPanel");
    }

    #endregion

    #region 响应数据变化

    void OnMoneyChange(object data = null)
    {
        OnBuildChange();
        OnPropagandaChange();
        OnExtensionChange();
    }

    void OnBuildChange(object data = null)
    {
        var unlockName = DataManager.DataMap.GetNextLockName();
        if (unlockName == null)
        {
            buildTips.SetActive(false);
            return;
        }

        JToken info = MyUtils.Config.Build[unlockName];
        // A building is flagged only after the extension level has passed its UnlockTime. For
        // example, at Level 3 with UnlockTime 3 the check 2 < 3 hides the badge.
        if (DataManager.DataExtension.Level - 1 < (int)info["UnlockTime"])
        {
            buildTips.SetActive(false);
            return;
        }

        BigNumber cost = (BigNumber)info["CostCoins"];
        buildTips.SetActive(DataManager.DataUser.HasMoney(cost));
    }

    void OnPropagandaChange(object data = null)
    {
        // The price is read before the max check, so GetInfo is called even at the top level.
        BigNumber cost = (BigNumber)DataManager.DataPropaganda.GetInfo()["info"]["UpgradePrice"];
        if (DataManager.DataPropaganda.IsMax())
        {
            propagateTips.SetActive(false);
            return;
        }
        propagateTips.SetActive(DataManager.DataUser.HasMoney(cost));
    }

    void OnExtensionChange(object data = null)
    {
        BigNumber cost = DataManager.DataExtension.GetUpUse();
        bool isMax = DataManager.DataExtension.IsMax();
        if (DataManager.DataUser.HasMoney(cost) && !isMax)
        {
            extensionTips.SetActive(true);
        }
        else
        {
            extensionTips.SetActive(false);
        }
    }

    /// <summary>
    /// Each blink lasts 0.9 s and loops forever: a fade-out over 0–0.3 s, a fade-in over 0.3–0.6 s,
    /// then a 0.3 s hold at full alpha.
    /// </summary>
    void TipsAnim(GameObject obj)
    {
        var seq = DOTween.Sequence();
        seq.Append(obj.GetComponent<CanvasGroup>().DOFade(0, 0.3f));
        seq.AppendInterval(0.6f);
        seq.Insert(0.3f, obj.GetComponent<CanvasGroup>().DOFade(1, 0.3f));
        seq.SetLoops(-1);
    }

    void LuckLock(object data = null)
    {
        var islock = DataManager.DataLuck.IsLock;
        // The luck button is shown while DataLuck.IsLock is true.
        btLuck.gameObject.SetActive(islock);
    }

    void LuckTimes(object data = null)
    {
        var times = DataManager.DataLuck.Times;
        luckTimes.text = times.ToString();
        // The count badge, which is the label's parent, is hidden when no luck times remain.
        luckTimes.transform.parent.gameObject.SetActive(times > 0);
    }

    void LuckAnim()
    {
        // Turns 3600° every 5 s, which is ten full turns at 720°/s, repeating forever after a 0.5
        // s initial delay.
        luckAni.DOBlendableLocalRotateBy(new Vector3(0, 0, 3600), 5, RotateMode.WorldAxisAdd).SetDelay(0.5f).SetLoops(-1);
    }

    #endregion
}
