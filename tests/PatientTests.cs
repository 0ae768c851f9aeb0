using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Patients: they arrive at the flow's pace, walk the route from room to room and pass the doors.</summary>
public class PatientTests : GameTest
{
    const string Played = "{\"DataGuide\":{\"IsGuide\":false}}";
    const string DoorPath = "map/map(clone)/map/hs_men/men_01/men_01_";

    static PeopleCollision[] Patients() => GameObject.Find("BornPoint/peopleList").GetComponentsInChildren<PeopleCollision>();
    static string At(PeopleCollision p) => Game.DataManager.DataPeople.GetPeople(p.Id).GetRoute().name;
    static Animator Door(string side) => Find<Animator>(DoorPath + side);

    /// <summary>The scene's trigger firing, and a few frames after it.</summary>
    static void Reach(MonoBehaviour target, Component other)
    {
        Trigger(target, other);
        Run(0.2f);
    }

    /// <summary>A patient at a door: queued, the door opens for her, its animation sends her on, it closes.</summary>
    static void PassDoor(PeopleCollision p, string route, string side)
    {
        Reach(p, GameObject.Find("RouteList/" + route).transform);
        Assert.True(Door(side).GetBool("isOpen"));
        Door(side).GetComponent<Door>().OnDoorWait();
        Run(0.5f);
        Assert.True(Door(side).GetBool("isClose"));
        Door(side).GetComponent<Door>().OnExitClose();
        Assert.True(Door(side).GetComponent<Door>().IsAnimStart());
    }

    PeopleCollision FirstPatient()
    {
        LaunchWithSave(Played);
        PassSeconds((int)Game.DataManager.DataPeople.GetFirstflow());
        return Assert.Single(Patients());
    }

    static void LeaveRoom(PeopleCollision p, string end)
    {
        p.gameObject.layer = LayerMask.NameToLayer(end);
        Reach(Find<VenueEnd>("OtherRoute/" + end), p);
    }

    static void SetBase(string key, float value) => Game.MyUtils.Config.BaseValue[key] = value;

    [Fact]
    public void PatientsArriveAtTheFlowsPaceAndWalkToTheEntrance()
    {
        LaunchWithSave(Played);
        GameObject.Find("RouteList/Enter").transform.position = new Vector3(0, 0, 30);
        float interval = 60 / (float)Game.MyUtils.Config.BaseValue["Firstflow"];
        Assert.Equal(interval, Game.DataManager.DataPeople.GetFirstflow(), 3);
        Assert.Empty(Patients());

        PassSeconds((int)interval);
        PeopleCollision p = Assert.Single(Patients());
        Assert.Equal("Enter", At(p));
        Assert.Equal(new Vector3(0, 0, 30), p.nav.destination);
        float z = p.transform.position.z;
        Run(2);
        Assert.True(p.transform.position.z > z + 1.5f);

        PassSeconds((int)interval);
        PeopleCollision[] two = Patients();
        Assert.Equal(2, two.Length);
        Assert.NotSame(Game.DataManager.DataPeople.GetPeople(two[0].Id), Game.DataManager.DataPeople.GetPeople(two[1].Id));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ButtonAndLevelUpEffectsGoBackToTheirOwnPoolsAndVisitorsStillCome()
    {
        LaunchWithSave("{\"DataGuide\":{\"IsGuide\":false,\"Index\":99},\"DataUser\":{\"Money\":5000}}");
        GameObject.Find("ModelClick/FetalMonitorRoom").GetComponent<ModelClick>().OnModelClick();
        Run(2);
        ButtonMove up = GameObject.Find(MySys.CanvasNodePath).GetComponentInChildren<VenuePanel>().levelPanel.btUp;
        for (int i = 0; i < 2; i++)
        {
            up.OnPointerDown(null);
            up.OnPointerUp(null);
            up.onClick.Invoke();
            Run(2);
        }
        string Pool(string list) => string.Join(",", ((List<GameObject>)typeof(SingletonManger)
            .GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SingletonManger.Instance)).Select(o => o.name).Distinct());
        Assert.Equal("", Pool("peopleList"));
        Assert.Equal("dianji(Clone)", Pool("clickEffectsList"));
        Assert.Equal("effect_dianjiguang 2(Clone)", Pool("upEffectsList"));
        Assert.Equal("xuetiao(Clone)", Pool("progressbarEffectsList"));

        PassSeconds(25);
        Assert.NotEmpty(Patients());
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void NoOneArrivesWhileTheGuideRuns()
    {
        // A new game runs the guide: no one arrives however long the clock runs.
        Launch();
        PassSeconds(25);
        Assert.Empty(Patients());
        Assert.Equal(0, Host.ExceptionCount);
    }

    /// <summary>The first patient through the entrance, the reception and the ward, bound for the first department.</summary>
    PeopleCollision InFirstDepartment()
    {
        PeopleCollision p = FirstPatient();
        PassDoor(p, "Enter", "L");
        Assert.Equal("Nurse", At(p));
        Reach(p, Find<Nurse>("RouteList/Nurse"));
        Run(10);
        Assert.Equal("Ward", At(p));
        Reach(p, Find<Ward>("RouteList/Ward"));
        Run(1);
        int bed = Game.DataManager.DataPeople.GetPeople(p.Id).WardId;
        Assert.True(bed >= 0);
        Assert.Equal(1, Game.DataManager.DataWard.GetUsedNum());
        // The sit or lie clip ends (its animation event): sick clothes, then on to the first department.
        p.peopleAnim.OnSitEnd();
        Run(1);
        Assert.Equal("FetalMonitorRoom", At(p));
        return p;
    }

    [Fact]
    public void APatientWalksTheOpenRoomsBackToHerBedAndOutThroughTheExitIntoThePool()
    {
        PeopleCollision p = InFirstDepartment();

        // Out of the fetal monitor room, no WC: Yoga is shut, so back to her bed, then to the exit.
        SetBase("WCProbability", 0);
        LeaveRoom(p, "FetalMonitorRoomEnd");
        Run(1);
        p.peopleAnim.OnSitEnd();
        Run(1);
        Assert.Equal("Export", At(p));
        Assert.Equal(0, Game.DataManager.DataWard.GetUsedNum());

        string id = p.Id;
        PassDoor(p, "Export", "L1");
        Assert.False(p.gameObject.activeSelf);
        Assert.DoesNotContain(p, Patients());
        Assert.Throws<KeyNotFoundException>(() => Game.DataManager.DataPeople.GetPeople(id));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void LeavingARoomDetoursToTheWCAtItsOddsGoesOnToTheNextOpenRoomOrBackToTheWard()
    {
        PeopleCollision p = InFirstDepartment();
        Vector3 wc = GameObject.Find("OtherRoute/WC").transform.position = new Vector3(5, 0, 0);

        // Another room's end lets her pass: her layer is not its own.
        p.gameObject.layer = LayerMask.NameToLayer("FetalMonitorRoomEnd");
        Reach(Find<VenueEnd>("OtherRoute/YogaEnd"), p);
        Assert.Equal(LayerMask.NameToLayer("FetalMonitorRoomEnd"), p.gameObject.layer);
        Assert.NotEqual(wc, p.nav.destination);

        // Sure odds: out of her room she walks to the WC, keeping her place on the route.
        SetBase("WCProbability", 1);
        LeaveRoom(p, "FetalMonitorRoomEnd");
        Assert.Equal(0, p.gameObject.layer);
        Assert.Equal(wc, p.nav.destination);
        Assert.Equal("FetalMonitorRoom", At(p));
        Reach(p, Find<WC>("OtherRoute/WC"));
        float use = (float)Game.DataManager.DataWC.GetInfo()["ShittingTime"];
        Run(use + 2);
        Assert.Equal(LayerMask.NameToLayer("WcEnd"), p.gameObject.layer);

        // Out of the WC no second detour: on to Yoga, once it is open.
        Game.DataManager.DataMap.LockInfo["Yoga"] = true;
        LeaveRoom(p, "WcEnd");
        Assert.Equal("Yoga", At(p));

        // The way-back end (layer 18) sends her to her bed, whatever the odds.
        Vector3 bed = Find<BuildWard>("ModelClick/Ward").GetPos(Game.DataManager.DataPeople.GetPeople(p.Id).WardId).transform.position;
        GameObject.Find("RouteList/Yoga").transform.position = new Vector3(0, 0, 9);
        LeaveRoom(p, "GoBackWard");
        Assert.Equal(bed, p.nav.destination);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheEntranceOpensOnlyForTheFrontTurnsPatientsAwayAtTheGatesLimitAndTheExitTakesAll()
    {
        LaunchWithSave(Played);
        GameObject.Find("RouteList/Enter/QueueUp").transform.position = new Vector3(0, 0, 3);
        PassSeconds(20);
        PeopleCollision[] two = Patients();
        Assert.Equal(2, two.Length);
        PeopleCollision a = two[0], b = two[1];
        Enter enter = Find<Enter>("RouteList/Enter");

        // Still walking to the front spot: the door stays shut.
        Reach(a, enter);
        Assert.True(enter.IsContains(a.gameObject));
        Assert.False(Door("L").GetBool("isOpen"));
        Run(3.5f);
        Assert.True(Door("L").GetBool("isOpen"));

        // The reception's waiting count at the gates' limit: the next one is turned to the exit, unhappy or not.
        DataGate gate = Game.DataManager.DataGate;
        while (gate.GetWaitNum() < gate.GetPeopleNum()) gate.AddWaitNum();
        SetBase("Expression", 1);
        Reach(b, enter);
        Assert.False(enter.IsContains(b.gameObject));
        Assert.Equal("Export", At(b));
        Assert.NotEmpty(GameObject.Find("CameraUI/Canvas/TipsPanel").GetComponentsInChildren<Expression>());

        // The exit queue grows to take everyone; its door lets them out one by one.
        Door("L").GetComponent<Door>().OnDoorWait();
        Game.DataManager.DataPeople.GetPeople(a.Id).ExitRoute();
        a.SetPathfinding();
        Export export = Find<Export>("RouteList/Export");
        Reach(b, export);
        Reach(a, export);
        Assert.True(export.IsContains(a.gameObject) && export.IsContains(b.gameObject));
        Assert.True(Door("L1").GetBool("isOpen"));
        Door("L1").GetComponent<Door>().OnDoorWait();
        Run(0.5f);
        Assert.False(b.gameObject.activeSelf);
        Assert.True(a.gameObject.activeSelf && export.IsContains(a.gameObject));
        Door("L1").GetComponent<Door>().OnExitClose();
        Run(0.2f);
        Assert.False(Door("L1").GetBool("isOpen"));
        Run(3);
        Assert.True(Door("L1").GetBool("isOpen"));
        Door("L1").GetComponent<Door>().OnDoorWait();
        Run(0.5f);
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
