/*
 * Switches a person among five animator models and drives their animations through bool
 * parameters. ShowModel activates one model, makes it the target of every later SetBool, and
 * clears its action flags, so a model setter must come before the action calls. SetSit and SetLie
 * store a callback that fires once when the sit or lie state finishes, either from the check in
 * Update or from the OnSitEnd and OnLieEnd hooks. OnEnable resets a reused object to the model at
 * index 1, with bady hidden and no pending callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 人物动画控制
/// </summary>
public class PeopleAnim : MonoBehaviour
{
    public Animator clothes;    // 普通
    public Animator clothes_da;
    public Animator tuo;
    public Animator tuo_da;
    public Animator chuan;      // 产妇
    public GameObject bady;     // 胎宝宝

    public int Index;
    // 当前的动画
    private Animator nowAnim;
    // 所有动画
    private List<Animator> list;
    // 回调
    private UnityAction call;

    new void Awake()
    {
        // ShowModel's index refers to this order: 0 clothes, 1 clothes_da, 2 tuo, 3 tuo_da, 4
        // chuan.
        list = new List<Animator>()
        {
            clothes,
            clothes_da,
            tuo,
            tuo_da,
            chuan
        };
    }

    void OnEnable()
    {
        // Awake runs before OnEnable when the object is first activated, so list is filled before
        // this call uses it. Clearing call drops any callback left from an earlier use.
        SetBigBelly();
        HideBady(); // 隐藏胎宝宝
        call = null;
    }

    // 设置显示
    void ShowModel(int index)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Each model is switched on or off, so only the one at index stays active.
            list[i].gameObject.SetActive(index == i);
        }

        nowAnim = list[index];

        // Clears the new model's action flags from any earlier use. ShowModel also needs a
        // PeopleCollision on the parent, whose yan object it hides.
        SetDefault();   // 默认状态

        // 隐藏喊的消息
        transform.parent.GetComponent<PeopleCollision>().yan.SetActive(false);
    }

    // 穿孕妇装
    public void SetBasics()
    {
        ShowModel(0);
        // Of all the model setters, only SetBasics shows bady.
        ShowBady();
    }

    // 大肚子
    public void SetBigBelly()
    {
        ShowModel(1);
    }

    // 不穿衣服
    public void SetNoWear()
    {
        ShowModel(2);
    }

    // 不穿衣服大肚子
    public void SetNoWearBigBelly()
    {
        ShowModel(3);
    }

    // 穿病号服
    public void SetWearSickClothes()
    {
        ShowModel(4);
    }

    // 显示胎宝宝
    public void ShowBady()
    {
        bady.SetActive(true);
    }

    // 隐藏胎宝宝
    public void HideBady()
    {
        bady.SetActive(false);
    }

    // 走路
    public void SetWalk(bool isProduction)
    {
        // true sets "isZou" and false sets "isZou_yunfu"; neither branch clears the other flag.
        if (isProduction)
        {
            nowAnim.SetBool("isZou", true);
        }
        else
        {
            nowAnim.SetBool("isZou_yunfu", true);
        }
    }

    // 坐
    public void SetSit(UnityAction call)
    {
        // A new callback replaces any pending one, which then never fires.
        this.call = call;
        nowAnim.SetBool("isZuo", true);
    }

    // 躺
    public void SetLie(UnityAction call)
    {
        this.call = call;
        nowAnim.SetBool("isTang", true);
    }

    // 吃
    public void SetEat()
    {
        nowAnim.SetBool("isEat", true);
    }

    // 跳舞
    public void SetDance()
    {
        nowAnim.SetBool("isTiaowu", true);
    }

    // 瑜伽
    public void SetYoga()
    {
        nowAnim.SetBool("isYujia", true);
    }

    // 生孩子
    public void SetShenghaizi()
    {
        nowAnim.SetBool("isShenghaizi", true);
    }

    // 默认状态
    public void SetDefault()
    {
        nowAnim.SetBool("isZou", false);
        nowAnim.SetBool("isZou_yunfu", false);
        nowAnim.SetBool("isZuo", false);
        nowAnim.SetBool("isTang", false);
        nowAnim.SetBool("isEat", false);
        nowAnim.SetBool("isTiaowu", false);
        nowAnim.SetBool("isYujia", false);
        nowAnim.SetBool("isShenghaizi", false);
    }

    void Update()
    {
        // Checks layer 0: a normalizedTime of 1 or more means the current state has played through
        // at least once.
        var stateInfo = nowAnim.GetCurrentAnimatorStateInfo(0);

        if (stateInfo.normalizedTime >= 1)
        {
            // The callback is cleared before it runs, so it fires once even while the finished
            // state stays current.
            if (stateInfo.IsName("zuo") || stateInfo.IsName("tang"))
            {
                if (null != call)
                {
                    UnityAction c = call;
                    call = null;
                    MySys.Call(c);
                }
            }
        }
    }

    /// <summary>
    /// Animation event hooks; they run the same callback as the Update check, and whichever comes
    /// first clears it.
    /// </summary>
    public void OnSitEnd()
    {
        if (null != call)
        {
            UnityAction c = call;
            call = null;
            MySys.Call(c);
        }
    }

    public void OnLieEnd()
    {
        if (null != call)
        {
            UnityAction c = call;
            call = null;
            MySys.Call(c);
        }
    }
}
