/*
 * Moves one visitor through the hospital with a NavMeshAgent. Init runs on a pooled object: it
 * picks a random look, hands the route list to the visitor's data record and starts walking. From
 * then on the data manager picks each next target, Update detects arrival, and the pose methods
 * play sitting, lying and other room actions. A visitor may detour to the toilet or return to its
 * bed to change clothes. After EndPathfinding sends it to its end point, it finishes its data and
 * goes back to the people pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class People : MonoBehaviour
{
    /// <summary>
    /// Update sets this to false while the agent stands at its target and back to true while it
    /// moves.
    /// </summary>
    public bool isRun = true;
    public NavMeshAgent nav;

    /// <summary>
    /// dataP 数据管理器唯一Id
    /// </summary>
    protected string id;
    public string Id => id;

    private GameObject endObj;
    /// <summary>
    /// Once EndPathfinding sets this, SetPathfinding and SetQueuePathfinding ignore any further
    /// targets.
    /// </summary>
    private bool isEnd;
    private Vector3 PathfindingPos;
    /// <summary>
    /// GoBackWard sets this so that arriving at the bed runs ChangingClothesAndEnd.
    /// </summary>
    private bool isGoBackWard;

    /// <summary>
    /// 产房建筑病床管理器
    /// </summary>
    private BuildWard buildWard;

    /// <summary>
    /// 厕所
    /// </summary>
    private GameObject WC;
    /// <summary>
    /// GetIntoNext checks this; while it is true the toilet detour is skipped.
    /// </summary>
    protected bool IsWC ;

    private Transform tipsPanel;

    public PeopleAnim peopleAnim;

    /// <summary>
    /// True while walking or standing. Pose methods clear it so that StopPathfinding does not
    /// replace their animation with the default one.
    /// </summary>
    private bool isDefault;

    public bool isProduction;

    public GameObject yan;

    /// <summary>
    /// 当前寻路对象
    /// </summary>
    private GameObject PathfindingObj;
    


    #region 表情
    protected float walkTime;
    /// <summary>
    /// The walk expression timer stays off until Expression first runs, so a fresh visitor shows no
    /// walking expressions.
    /// </summary>
    protected bool isWalkTime;
    #endregion

    #region 生命周期
    private void Start()
    {
        tipsPanel = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel");
        buildWard = GameObject.Find("ModelClick/Ward").GetComponent<BuildWard>();
        WC = GameObject.Find("OtherRoute/WC");
    }

    public void Init(string id,GameObject endObj)
    {
        // OnInit runs before the flags below are reset.
        OnInit();
        isDefault = isProduction = false;
        isEnd = isGoBackWard = false;
        isWalkTime = false;
        walkTime = 0;
        this.id = id;
        this.endObj = endObj;
        yan.SetActive(false);
        //遍历所有形象 根据名字激活不同形态 关闭其他形态
        for (int i = 0; i < transform.childCount-1; i++)
        {
            // The loop skips the last child. Every other child, including the five looks, is
            // hidden before one look is turned back on.
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // Appearance children must be named "0" to "4". A missing name makes model null.
        int modelIndex = Random.Range(0, 5);
        Transform model = transform.Find(modelIndex.ToString());
        model.gameObject.SetActive(true);
        peopleAnim = model.GetComponent<PeopleAnim>();
        peopleAnim.Index = modelIndex;

        //判断寻路组件是否获取到
        if(null == nav)
        {
            nav = GetComponent<NavMeshAgent>();
        }
        // Every BoxCollider under RouteList becomes a route entry, in the order
        // GetComponentsInChildren returns them.
        var list =GameObject.Find("RouteList").GetComponentsInChildren<BoxCollider>();
        var items = new List<GameObject>();
        foreach (var box in list)
        {
            items.Add(box.gameObject);
        }
        Game.DataManager.DataPeople.GetPeople(id).SetRouteList(items);
        // The object is activated before SetPathfinding, since a NavMeshAgent only accepts a
        // destination while active.
        gameObject.SetActive(true);
        SetPathfinding();
    }

    protected virtual void OnInit()
    {

    }
    #endregion

    public void SetQueuePathfinding(GameObject obj)
    {
        // After EndPathfinding, queue moves are ignored and the visitor keeps heading for its end
        // point.
        if (isEnd)
        {
            return;
        }
        Pathfinding(obj);
    }
    /// <summary>
    /// 设置寻路目标位置((通过id)
    /// </summary>
    public void SetPathfinding()
    {
        //是否是结束点
        if (isEnd)
        {
            return;
        }

        //调用数据管理器，通过id 获取数据类，从路由表获取目标点
        GameObject obj = Game.DataManager.DataPeople.GetPeople(id).GetRoute();
        //寻路
        Pathfinding(obj);
    }

    /// <summary>
    /// 核心功能 设置寻路目标按
    /// </summary>
    /// <param name="obj"></param>
    public void Pathfinding(GameObject obj)
    {
        PathfindingObj = obj;
        // Clears any stop left by StopPathfinding before the new destination is set.
        nav.isStopped = false;
        //设置目标点
        PathfindingPos = obj.transform.position;
        // isProduction chooses which walk animation plays.
        peopleAnim.SetWalk(isProduction);
        isDefault = true;
        nav.SetDestination(obj.transform.position);
    }



    /// <summary>
    /// Halts the agent at once. With isPos, it also snaps the visitor to the target's x and z,
    /// keeps its own height, and turns it to the target's facing.
    /// </summary>
    public void StopPathfinding(bool isPos = true)
    {
        //停止寻路
        nav.isStopped = true;
        //停止移动速度
        nav.velocity = Vector3.zero;
        if (isPos)
        {
            //转方向
            transform.forward = PathfindingObj.transform.forward;
            Vector3 pos = new Vector3(PathfindingObj.transform.position.x, transform.position.y, PathfindingObj.transform.position.z);
            transform.position = pos;
        }
        if (isDefault)
        {
            peopleAnim.SetDefault();
        }
    }
    /// <summary>
    /// 打开寻路系统 继续寻路
    /// </summary>
    public void OpenPathfinding()
    {
        nav.isStopped = false;
        peopleAnim.SetWalk(isProduction);
        isDefault = true;
        //重设目的地 (如果此时目的地已经到达 走到Update即可结束寻路)
        nav.SetDestination(PathfindingPos);
    }

    /// <summary>
    /// 结束寻路
    /// </summary>
    public void EndPathfinding()
    {
        // isEnd is set first, so the arrival check in Update returns the visitor to the pool
        // instead of stopping it there.
        isEnd = true;
        Pathfinding(endObj);
    }

    public void NextPathfinding()
    {
        // FinishNowAct decides whether the visitor moves on to its next route target. Otherwise,
        // PeopleCollision sends it back toward its bed.
        if (Game.DataManager.DataPeople.FinishNowAct(id))
        {
            SetPathfinding();
        }
        else
        {
            GetComponent<PeopleCollision>().GoBackWard();
        }
    }

    public void SpeakAndNext(float chance)
    {
        // A null text means no bubble this time, and nothing else happens.
        string text = Game.MyUtils.Project.GetBubble(chance);
        if (text != null)
        {
            Dialogbox Dialogbox = (Dialogbox)Game.MyUtils.Cmps.LoadCmp(nameof(Dialogbox));
            Dialogbox.transform.SetParent(tipsPanel);
            Dialogbox.Show(text, gameObject);
        }
    }

    public void GetIntoNext()
    {
        // The toilet roll happens on every call, but IsWC blocks the detour.
        if(IsGoToWC() && !IsWC)
        {
            Pathfinding(WC);
        }
        else
        {
            NextPathfinding();
        }
    }

    private bool IsGoToWC()
    {
        // For example, a WCProbability of 0.2 sends about one call in five to the toilet. The
        // float range includes both ends.
        float wcProbability = (float)Game.MyUtils.Config.BaseValue["WCProbability"];
        if (UnityEngine.Random.Range(0f, 1f) <= wcProbability)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// nav.destination 是目的地位置
    /// nav.nextPosition 是自己的位置 
    /// 自己的位置 等于目的地的位置
    /// </summary>
    protected void Update()
    {
        // The buff doubles walking speed from 1 to 2 while its duration is positive.
        if(Game.DataManager.DataBuff.GetBuff((int)MySys.BuffType.Baoxiaosu).Duration>0)
        {
            nav.speed = 2;
        }
        else
        {
            nav.speed = 1;
        }
        if (PathfindingPos!=null)
        {
            // The destination is reset every frame from the stored position.
            nav.SetDestination(PathfindingPos);
            isRun = true;
            //导航的目标位置 和 自己的位置
            if (Vector3.Distance(nav.destination, nav.nextPosition)<=0.16f)
            {
                // Arrival means the agent's next position lies within 0.16 of the destination.
                // This branch repeats every frame while the visitor stays there.
                isRun = false;
                ///判断当前对象是否寻路结束点
                if (isEnd)
                {
                    //标志数据管理类中的当前箱体状态
                    Game.DataManager.DataPeople.FinishAct(id);
                    // The object goes back to the pool, so Init must reset all per-visitor state
                    // when it is reused.
                    SingletonManger.Instance.PutPool(gameObject, PoolType.people);

                }
                else
                {
                    //关闭寻路 固定到当前盒子
                    StopPathfinding(true);
                    //执行返回动作
                    if(isGoBackWard)
                    {
                        // This is cleared first so that one return runs ChangingClothesAndEnd only
                        // once, even though arrival is detected on every following frame.
                        isGoBackWard = false;
                        ChangingClothesAndEnd();
                    }
                }
            }
            else
            {
                WalkExpression();
            }


        }
    }

    /// <summary>
    /// Puts the visitor in a lying or sitting pose. When the pose callback fires, it switches to
    /// sick clothes behind 0.2 s of smoke, resets the model offset, moves on to the next target and
    /// may show an expression.
    /// </summary>
    public void ChangingClothesAndNext(bool isLie)
    {
        UnityAction call = () =>
        {
            peopleAnim.SetWearSickClothes();
            yan.SetActive(true);
            StartCoroutine(HideSmokeAndNext());
        };

        if (isLie)
        {
            SetLie(true, call);
        }
        else
        {
            // The sitting pose needs the model shifted forward and up. HideSmokeAndNext resets it to zero.
            Vector3 pos = new Vector3(0, 0.1f, -0.7f);
            peopleAnim.transform.localPosition = pos;
            SetSit(call);
        }
    }

    IEnumerator HideSmokeAndNext()
    {
        yield return new WaitForSeconds(0.2f);
        yan.SetActive(false);
        peopleAnim.transform.localPosition = new Vector3(0, 0,0);
        NextPathfinding();
        Expression();
    }

    /// <summary>
    /// 将对象从出生点移动到数据管理器中规划的目标点
    /// </summary>
    public virtual void GoBackWard()
    {
        // A non-production visitor walks to its bed position and changes clothes when it arrives.
        // A production visitor frees its bed at once (ward count, seat and route) and continues
        // with SetPathfinding.
        PeopleBase data = Game.DataManager.DataPeople.GetPeople(id);
        //只有产房人有一个病床id 其他人没有病床 
        if (!isProduction)
        {
            int wardid = data.WardId;
            GameObject obj = buildWard.GetPos(wardid);
            Pathfinding(obj);
            isGoBackWard = true;
        }
        else
        {
            //产房的病人会回收床位
            Game.DataManager.DataWard.SubUsedNum();
            int wardid = data.WardId;
            buildWard.RemoveSeat(wardid);
            data.ExitRoute();
            SetPathfinding();
        }
    }

    /// <summary>
    /// 在产房返回寻路结束时 执行
    /// </summary>
    private void ChangingClothesAndEnd()
    {
        PeopleBase peopleData = Game.DataManager.DataPeople.GetPeople(id);
        int wardid = peopleData.WardId;
        // Bed ids above 53 lie down with the raised offset, for example id 54. Ids up to 53, such
        // as 53, sit with the sitting offset. Both branches change to the big belly, show smoke
        // for 0.2 s, then free the bed and route before moving on.
        if (wardid > 53)
        {
            SetLie(true, () =>
            {
                peopleAnim.SetBigBelly();
                yan.SetActive(true);
                StartCoroutine(HideSmokeAndExit());
                IEnumerator HideSmokeAndExit()
                {
                    yield return new WaitForSeconds(0.2f);
                    yan.SetActive(false);
                    //子物体位置不对 需要返回默认
                    peopleAnim.transform.localPosition = new Vector3(0, 0, 0);
                    ////还原工作 只产房的病人会回收床位
                    Game.DataManager.DataWard.SubUsedNum();
                    buildWard.RemoveSeat(wardid);
                    peopleData.ExitRoute();
                    SetPathfinding();
                }

            }
            );
        }
        else
        {
            //刷新坐姿
            Vector3 pos = new Vector3(0, 0.1f, -0.7f);
            peopleAnim.transform.localPosition = pos;
            //设置坐的动画
            SetSit(() =>
            {
                peopleAnim.SetBigBelly();
                yan.SetActive(true);
                StartCoroutine(HideSmokeAndExit());
                IEnumerator HideSmokeAndExit()
                {
                    yield return new WaitForSeconds(0.2f);
                    yan.SetActive(false);
                    //子物体位置不对 需要返回默认
                    peopleAnim.transform.localPosition = new Vector3(0, 0, 0);
                    ////还原工作 只产房的病人会回收床位
                    Game.DataManager.DataWard.SubUsedNum();
                    buildWard.RemoveSeat(wardid);
                    peopleData.ExitRoute();
                    SetPathfinding();
                }

            });

        }
    }

    #region 设置病床中的动作
    public void SetLie(bool isHeightType = false, UnityAction call = null)
    {
        // Clearing isDefault keeps StopPathfinding from replacing the lying animation.
        isDefault = false;
        peopleAnim.SetDefault();
        if (isHeightType)
        {
            // Lifts the model by 1.5 and shifts it 0.5 back. SetDefault or the smoke coroutines
            // later put it back at zero.
            Vector3 pos = new Vector3(0, 1.5f, -0.5f);
            peopleAnim.transform.localPosition = pos;
        }
       
        peopleAnim.SetLie(call);
    }

    public void SetSit( UnityAction call=null)
    {
        isDefault = false;
        peopleAnim.SetSit( call);
    }

    /// <summary>
    /// 默认
    /// </summary>
    public void SetDefault()
    {
        isDefault = true;
        peopleAnim.SetDefault();
        // Removes any offset left by SetLie or by the sitting pose.
        peopleAnim.transform.localPosition = new Vector3(0,0,0);
    }

    public void SetYoga()
    {
        isDefault = false;
        peopleAnim.SetDefault();
        peopleAnim.SetYoga();
    }

    public void SetEat()
    {
        isDefault = false;
        peopleAnim.SetDefault();
        peopleAnim.SetEat();
    }
    #endregion

    /// <summary>
    /// 关联病床
    /// </summary>
    /// <param name="index">病床id</param>
    public void SetSickbed(int index )
    {
        // Stores the bed id in the visitor's data. GoBackWard and ChangingClothesAndEnd read it
        // back from there.
        Game.DataManager.DataPeople.GetPeople(id).SetWardId(index);
    }



    #region 表情
    public void Expression()
    {
        float expressionChance = (float)Game.MyUtils.Config.BaseValue["Expression"];

        // With an Expression value of 0.3, about 30% of calls show an expression. A second roll
        // picks the variant, which is true at or below 0.5.
        if (UnityEngine.Random.Range(0f, 1f) <= expressionChance)
        {
            float roll = UnityEngine.Random.Range(0f, 1f);
            Expression expression = (Expression)Game.MyUtils.Cmps.LoadCmp(nameof(Expression));
            expression.transform.SetParent(tipsPanel);
            expression.Show(roll <= 0.5f, this.gameObject);
        }
        // The walk timer restarts on every call, whether or not an expression was shown.
        walkTime = 0;
        isWalkTime = true;
    }

    private void WalkExpression()
    {
        if(!isWalkTime)
        {
            return;
        }
        float walkExpressionInterval = (float)Game.MyUtils.Config.BaseValue["walkExpression"];

        walkTime += Time.deltaTime;
        // With walkExpression set to 4, a walking visitor rolls for an expression every 4 seconds,
        // because Expression resets walkTime.
        if (walkTime >= walkExpressionInterval)
        {
            Expression();
        }
    }
    #endregion
}
