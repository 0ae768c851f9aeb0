/*
 * Runs a clickable garbage pile. Before the click only the effect is visible. A click plays the
 * "shaoba" animation, shows smoke for one second, pays out the garbage profit with a popup and
 * flying money, and lowers the garbage count. Update destroys the pile once the "shaoba" state has
 * played through once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Garbage : MonoBehaviour
{
    public GameObject effect;
    public GameObject shaoba;
    public GameObject yan;
    private Animator animator;

    private void Awake()
    {
        animator = shaoba.GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        effect.SetActive(true);
        shaoba.SetActive(false);
        yan.SetActive(false);
    }

    public void OnClick()
    {
        shaoba.SetActive(true);
        effect.SetActive(false);
        // The destroy check in Update depends on this bool moving the animator into the "shaoba"
        // state.
        animator.SetBool("isShaoba", true);
        yan.SetActive(true);
        StartCoroutine(HideSmokeLater());
        ProfitAni profitAni = (ProfitAni)Game.MyUtils.Cmps.LoadCmp("profitAni");
        profitAni.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").transform);
        // The profit is read before SubNum lowers the garbage count.
        BigNumber profit = Game.DataManager.DataGarbage.GetProfit();
        profitAni.Show(profit, gameObject);
        Game.DataManager.DataGarbage.SubNum();
        Game.MyUtils.Music.PlaySound("SpecialEffects");
        GameObject moneyFly = Game.MyUtils.Project.LoadParticle("feixing_RMB");
        moneyFly.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").transform);
        moneyFly.GetComponent<MoneyFly>().Show(gameObject);
    }
    private IEnumerator HideSmokeLater()
    {
        yield return new WaitForSeconds(1.0f);
        yan.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // normalizedTime reaches 1.0 at the end of the state's first play. For example, it reads
        // 0.5 halfway through.
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        // 判断当前动画是否播放完毕，且这个动画是当前状态
        if (info.normalizedTime >= 1.0f && info.IsName("shaoba"))
        {
            Destroy(gameObject);
        }
    }
}
