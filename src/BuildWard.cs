/*
 * Runs the ward building. Refresh shows regular beds from the ward capacity Num and, from
 * extension level 2, the VIP area. At ward entity level 2 it also moves the click camera to the
 * VIP view and shows the VIP beds. Refresh runs at Start and again on each ward level change.
 * Update watches occupied beds and starts the clothes change once for each patient who has stopped
 * moving.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Game;

public class BuildWard : ModelClick
{
    private SeatUp sickbedList;
    public List<GameObject> sickbed;
    public List<GameObject> VipList;
    public GameObject Vip;
    void Start()
    {
        base.Start();
        sickbedList = transform.GetChild(0).GetComponent<SeatUp>();
        Refresh();
        BindData(DataManager.DataWard, DataWard.EventType.LEVEL_CHANGE, Refresh);
    }
    void Refresh(object data = null)
    {
        JToken info = DataManager.DataWard.GetInfo();
        int EntityLv = (int)info["EntityLv"];
        int num = (int)info["Num"];
        fieldOfView = 15;
        clickPos = new Vector3(16.5759f, 35.80746f, -26.87899f);
        // Each bed object stands for three capacity; integer division means Num 10 shows 3 beds.
        int activeNum = num / 3;
        for (int i = 0; i < sickbed.Count; i++)
        {
            sickbed[i].SetActive(i < activeNum);
        }
        if (DataManager.DataExtension.Level >= 2)
        {
            Vip.SetActive(true);
            if (EntityLv == 2)
            {
                fieldOfView = 30;
                clickPos = new Vector3(13.45619f, 40.04142f, -23.32313f);
                // VIP beds take whatever capacity exceeds the regular beds' share; with 4 beds and
                // Num 15, 15 - 12 = 3 VIP beds are shown, and a negative result shows none.
                int activeVipNum = num - sickbed.Count * 3;
                for (int i = 0; i < VipList.Count; i++)
                {
                    VipList[i].SetActive(i < activeVipNum);
                }
            }
        }
        else
        {
            Vip.SetActive(false);
        }
        // exitPos is derived after clickPos is chosen, so it follows the VIP camera position when
        // that branch ran.
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
    }
    protected override void LoadCmp(UnityAction call)
    {
        WardPanel panel = (WardPanel)MyUtils.Cmps.LoadCmp("WardPanel");
        panel.Show(call);
    }
    void Update()
    {
        foreach (var item in sickbedList.seatArrays)
        {
            // leaveArrays marks seats whose occupant was already handled, so each arrival triggers
            // the change only once.
            var finished = sickbedList.leaveArrays[item.Key];
            if (item.Value != null && finished == false)
            {
                var people = item.Value.GetComponent<PeopleCollision>();
                if (!people.isRun)
                {
                    sickbedList.LeaveSeat(item.Key);
                    // Seat keys above 53 are passed on as men's beds.
                    bool isMan = item.Key > 53;
                    item.Value.GetComponent<PeopleCollision>().ChangingClothesAndNext(isMan);
                }
            }
        }
    }
    public bool PutQueue(GameObject obj)
    {
        if (sickbedList.SeatFull() == false)
        {
            int index = sickbedList.PutSeat(obj);
            // The slot index returned by PutSeat is stored on the person.
            obj.GetComponent<PeopleCollision>().SetSickbed(index);
            DataManager.DataWard.AddUsedNum();
            return true;
        }
        return false;
    }
    public bool IsContains(GameObject obj)
    {
        return sickbedList.IsContains(obj);
    }
    public void RemoveSeat(int index)
    {
        sickbedList.RemoveSeat(index);
    }
    public GameObject GetPos(int index)
    {
        return sickbedList.GetPos(index);
    }
}
