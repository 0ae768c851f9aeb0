/*
 * Drives the venue map. For each venue group, it shows the model variant matching the current
 * extension level, and it places the interval time displays of the yoga, delivery and repair
 * rooms. It also shows diaoxiang from day 2 and launches tutorial steps. Start prepares a hidden
 * guide patient and calls each handler once with no data to apply the current state. It then
 * subscribes the handlers to day, level, money, guide complete and venue lock events, and the
 * guide patient is destroyed after it reports IsDeliveryRoomOK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using static Game;

public class Map : MonoBehaviour
{
    public GameObject diaoxiang;

    /// <summary>
    /// Each list holds one model per extension level, in level order; index level - 1 is the active
    /// one.
    /// </summary>
    public List<GameObject> mapList;
    public List<GameObject> FetalMonitorRoomList;
    public List<GameObject> yogaList;
    public List<GameObject> deliveryRoomList;
    public List<GameObject> restaurantList;
    public List<GameObject> postpartumRepairList;
    public List<GameObject> waedVipList;

    public BuildYoga yoga;
    public BuildDeliveryRoom deliveryRoom;
    public BuildPostpartumRepairRoom repairRoom;

    /// <summary>
    /// Local positions of each room's interval time display per level; timeRotation supplies the
    /// matching rotations for all three rooms.
    /// </summary>
    public List<Vector3> yogaTimeList;
    public List<Vector3> deliveryRoomTimeList;
    public List<Vector3> postpartumRepairTimeList;
    public List<Vector3> timeRotation;

    /// <summary>
    /// Set once the extension guide has been shown, so money changes cannot open it again for this
    /// Map instance.
    /// </summary>
    private bool isGuideExtension = false;
    private PeopleCollision people;

    private void Start()
    {
        // The delivery room guide patient is an existing scene object. It gets a new id from
        // AddPople and the spawn point BornPoint/0, then stays inactive until the delivery room
        // tutorial reveals it.
        people = GameObject.Find("BornPoint/peopleList/deliveryRoomGuide").GetComponent<PeopleCollision>();
        string npcId = DataManager.DataPeople.AddPople();
        GameObject born = GameObject.Find("BornPoint/0");
        people.Init(npcId, born);
        people.gameObject.SetActive(false);

        // Each handler is run once with null data before events are wired, so the scene matches
        // the stored day and level on load.
        OnDayChange();
        OnExtension();
        OnExtensionGuide();

        DataManager.DataSignIn.On(DataSignIn.EventType.DayChange, OnDayChange);
        DataManager.DataExtension.On(DataExtension.EventType.LEVEL_CHANGE, OnExtension);
        DataManager.DataExtension.On(DataExtension.EventType.LEVEL_CHANGE, OnExtensionGuide);
        DataManager.DataUser.On(DataUser.EventType.MONEY_CHANGE, OnGuideExtension);
        DataManager.DataGuide.On(DataGuide.EventType.GUIDE_COMPLETE, OnGUIDE_COMPLETE);
        DataManager.DataMap.On(DataMap.EventType.LOCK_CHANGE, OnVenueLock);
    }

    private void OnDayChange(object data = null)
    {
        int day = DataManager.DataSignIn.Day;
        // diaoxiang is active from day 2 on. The camera moves and panels below happen only when
        // data is not null, and only on day 2 or day 7, so the call from Start never moves the
        // camera.
        diaoxiang.SetActive(day >= 2);
        if (data != null)
        {
            if (day == 2)
            {
                Tools.MoveCamera(new Vector3(20.41031f, 35.80746f, -29.15369f), 10f, () =>
                {
                    (Cmps.LoadCmp("OtherPanel") as OtherPanel).Show("建造成功");
                });
            }
            else if (day == 7)
            {
                Tools.MoveCamera(new Vector3(28.57191f, 35.80746f, -22.45803f), 15f, () =>
                {
                    (Cmps.LoadCmp("OtherPanel") as OtherPanel).Show("提升成功");
                });
            }
        }
    }

    private void OnExtension(object data = null)
    {
        int level = DataManager.DataExtension.Level;
        int count = DataManager.DataExtension.GetInfo().Count;
        // For a list shorter than the level count, each iteration up to level - 1 forces the last
        // model on, but the last iteration then sets it by i == level - 1. For example, with 3
        // models and 5 levels: level 2 shows index 1, level 3 shows index 2, and levels 4 and 5
        // also leave index 2 shown. The same pattern repeats for every group below.
        for (int i = 0; i < mapList.Count; i++)
        {
            mapList[i].SetActive(i == level - 1);
            if (mapList.Count < count)
            {
                if (i <= level - 1)
                {
                    mapList[mapList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < FetalMonitorRoomList.Count; i++)
        {
            FetalMonitorRoomList[i].SetActive(i == level - 1);
            if (FetalMonitorRoomList.Count < count)
            {
                if (i <= level - 1)
                {
                    FetalMonitorRoomList[FetalMonitorRoomList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < yogaList.Count; i++)
        {
            yogaList[i].SetActive(i == level - 1);
            if (yogaList.Count < count)
            {
                if (i <= level - 1)
                {
                    yogaList[yogaList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < deliveryRoomList.Count; i++)
        {
            deliveryRoomList[i].SetActive(i == level - 1);
            if (deliveryRoomList.Count < count)
            {
                if (i <= level - 1)
                {
                    deliveryRoomList[deliveryRoomList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < restaurantList.Count; i++)
        {
            restaurantList[i].SetActive(i == level - 1);
            if (restaurantList.Count < count)
            {
                if (i <= level - 1)
                {
                    restaurantList[restaurantList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < postpartumRepairList.Count; i++)
        {
            postpartumRepairList[i].SetActive(i == level - 1);
            if (postpartumRepairList.Count < count)
            {
                if (i <= level - 1)
                {
                    postpartumRepairList[postpartumRepairList.Count - 1].SetActive(true);
                }
            }
        }

        for (int i = 0; i < waedVipList.Count; i++)
        {
            waedVipList[i].SetActive(i == level - 1);
            if (waedVipList.Count < count)
            {
                if (i <= level - 1)
                {
                    waedVipList[waedVipList.Count - 1].SetActive(true);
                }
            }
        }

        // Every display takes the entry at level - 1. If the level is 0, or beyond any of these
        // lists, the indexing throws. The catch then applies the last entry of each list, so with
        // 4 entries and level 6, index 3 is used.
        try
        {
            yoga.intervalTime.transform.localPosition = yogaTimeList[level - 1];
            yoga.intervalTime.transform.localEulerAngles = timeRotation[level - 1];
            deliveryRoom.intervalTime.transform.localPosition = deliveryRoomTimeList[level - 1];
            deliveryRoom.intervalTime.transform.localEulerAngles = timeRotation[level - 1];
            repairRoom.intervalTime.transform.localPosition = postpartumRepairTimeList[level - 1];
            repairRoom.intervalTime.transform.localEulerAngles = timeRotation[level - 1];
        }
        catch (Exception)
        {
            yoga.intervalTime.transform.localPosition = yogaTimeList[yogaTimeList.Count - 1];
            yoga.intervalTime.transform.localEulerAngles = timeRotation[timeRotation.Count - 1];
            deliveryRoom.intervalTime.transform.localPosition = deliveryRoomTimeList[deliveryRoomTimeList.Count - 1];
            deliveryRoom.intervalTime.transform.localEulerAngles = timeRotation[timeRotation.Count - 1];
            repairRoom.intervalTime.transform.localPosition = postpartumRepairTimeList[postpartumRepairTimeList.Count - 1];
            repairRoom.intervalTime.transform.localEulerAngles = timeRotation[timeRotation.Count - 1];
        }
    }

    private void OnExtensionGuide(object data = null)
    {
        int level = DataManager.DataExtension.Level;
        // ExtensionGuide loads whenever the guide counter is behind the level. AddGuideIndex runs
        // first only for null data, as in the call from Start.
        if (DataManager.DataExtension.Guide < level)
        {
            if (data == null)
            {
                DataManager.DataExtension.AddGuideIndex();
            }
            Cmps.LoadCmp("ExtensionGuide");
        }
    }

    private void OnGuideExtension(object data = null)
    {
        int level = DataManager.DataExtension.Level;
        BigNumber useMoney = DataManager.DataExtension.GetUpUse();
        // Runs on every money change. At level 1, the first time the player can afford the next
        // extension, the GuideExtension panel loads.
        if (level == 1 && DataManager.DataUser.HasMoney(useMoney) && !isGuideExtension)
        {
            isGuideExtension = true;
            Tools.GuideCloneCmp();
            Cmps.LoadCmp("GuideExtension");
        }
    }

    private void OnGUIDE_COMPLETE(object data = null)
    {
        // After the guide completes, the view goes to the fetal monitor room and a garbage
        // particle is spawned 0.1 above a fixed spot. GarbageGuide then receives that particle's
        // Garbage as its target.
        Project.GoToVenue(MySys.VenueName.FetalMonitorRoom, false);
        Tools.MoveCamera(new Vector3(19.36345f, 35.04142f, -20.69773f), 10f, () =>
        {
            Tools.GuideCloneCmp();
            GameObject pointObj = GameObject.Find("OtherRoute/GarbageSpot/spot (4)");
            GameObject garbageObj = Project.LoadParticle("laji");
            garbageObj.transform.SetParent(pointObj.transform);
            garbageObj.transform.localPosition = new Vector3(0f, 0.1f, 0f);
            Garbage garbage = garbageObj.GetComponent<Garbage>();
            (Cmps.LoadCmp("GarbageGuide") as GarbageGuide).Init(garbage);
        });
    }

    private void OnVenueLock(object data)
    {
        // data must be the unlocked venue's name as a string. Only Yoga and DeliveryRoom start a
        // tutorial; any other name does nothing.
        string name = (string)data;
        if (name == "Yoga")
        {
            Tools.GuideCloneCmp();
            GameObject obj = Project.LoadStars(name);
            obj.transform.localPosition = new Vector3(-0.05708437f, 0.02f, -0.05753326f);
            Stars stars = obj.GetComponent<Stars>();
            (Cmps.LoadCmp("LiveGuide") as LiveGuide).Init(stars);
        }

        if (name == "DeliveryRoom")
        {
            Tools.GuideCloneCmp();
            // The guide patient is placed near the delivery room, switched to its Guide4 route and
            // dressed in sick clothes while still hidden.
            people.transform.position = new Vector3(-3.56f, 0f, 11.61f);
            people.Guide4();
            people.peopleAnim.SetWearSickClothes();
            StartCoroutine(ShowGuidePatient());
            Cmps.LoadCmp("MidwiferyGuide");
        }
    }

    /// <summary>
    /// Reveals the guide patient 2.5 s after the unlock. StopGuidePatient then stops its
    /// pathfinding 0.5 s later, 3 s after the unlock in total.
    /// </summary>
    private IEnumerator ShowGuidePatient()
    {
        yield return new WaitForSeconds(2.5f);
        people.gameObject.SetActive(true);
        StartCoroutine(StopGuidePatient());
    }

    private IEnumerator StopGuidePatient()
    {
        yield return new WaitForSeconds(0.5f);
        people.StopPathfinding(true);
    }

    private void Update()
    {
        // Once the guide patient reports IsDeliveryRoomOK, a 4 s destroy is scheduled. After the
        // object is gone, Unity's overloaded null check on people ends this branch.
        if (people != null && people.gameObject != null && people.IsDeliveryRoomOK)
        {
            Destroy(people.gameObject, 4f);
        }
    }
}
