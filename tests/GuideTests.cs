using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GuideTests : GameTest
{
    readonly ITestOutputHelper log;
    public GuideTests(ITestOutputHelper log) { this.log = log; }

    static void Trigger(PeopleCollision p, string route)
    {
        typeof(PeopleCollision).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(p, new object[] { GameObject.Find(route).GetComponent<Collider>() });
    }

    const string Done = "{\"DataGuide\":{\"IsGuide\":false,\"Index\":14},\"DataSignIn\":{\"IsGarbageGuide\":true},\"DataUser\":{\"Money\":20000}}";

    static void Build(string venue)
    {
        Tap(Find<GameUI>("CameraUI").btBuild);
        Tap(GameObject.Find("Canvas/ManagePanel(Clone)").GetComponentsInChildren<BuildItem>().First(i => i.GetId() == venue).btBuild);
    }

    [Fact]
    public void ExploreMid()
    {
        LaunchWithSave(Done);
        Build("DeliveryRoom");
        log.WriteLine($"lock={Game.DataManager.DataMap.LockInfo["DeliveryRoom"]} money={Money.ToString()} mg={GameObject.Find("Canvas/MidwiferyGuide(Clone)")} exc={Host.ExceptionCount}");
        var patient = GameObject.Find("BornPoint/peopleList/deliveryRoomGuide")?.GetComponent<PeopleCollision>();
        Run(2);
        patient = GameObject.Find("BornPoint/peopleList/deliveryRoomGuide")?.GetComponent<PeopleCollision>();
        log.WriteLine($"patient={patient} pos={patient?.transform.position}");
        Trigger(patient, "RouteList/DeliveryRoom");
        var room = Find<BuildDeliveryRoom>("ModelClick/DeliveryRoom");
        for (int i = 0; i < 10; i++) { Run(0.5f); log.WriteLine($"clean={room.isClean} time={room.time} used={Game.DataManager.DataDeliveryRoom.GetUsedNum()} pos={patient.transform.position}"); }
        foreach (var e in Host.Exceptions.Take(3)) log.WriteLine(e.ToString());
    }

    [Fact]
    public void Explore()
    {
        Launch();
        var g = Game.DataManager.DataGuide;
        var panel = Find<GuidePanel>("Canvas/GuidePanel(Clone)");
        var people = Find<Guide>("Guide").people;
        for (int i = 0; i < 50 && g.IsGuide; i++)
        {
            log.WriteLine($"step {g.Index} text='{panel?.desc?.text}' pos={people?.transform.position} dest={people?.nav?.destination} lv={Game.DataManager.DataFetalMonitorRoom.Level} money={Money.ToString()} exc={Host.ExceptionCount}");
            int idx = g.Index;
            if (Host.ExceptionCount > 0) { foreach (var e in Host.Exceptions.Take(2)) log.WriteLine(e.ToString()); return; }
            if (idx == 3) { Trigger(people, "RouteList/Enter"); Run(1); Trigger(people, "RouteList/Nurse"); Run(3); }
            else if (idx == 5) { Trigger(people, "RouteList/Ward"); Run(3); }
            else if (idx == 7) { Run(2); if (!people.peopleAnim.chuan.gameObject.activeSelf) people.peopleAnim.OnSitEnd(); Run(3); }
            else if (idx == 9) { Trigger(people, "RouteList/FetalMonitorRoom"); Run(8); }
            else if (idx == 11) { panel.but.onClick.Invoke(); Run(0.1f);
                var vp = GameObject.Find("Canvas/VenuePanel(Clone)"); log.WriteLine($"vp={vp} win={GameObject.Find("Canvas/VenuePanel(Clone)/window")} lp={GameObject.Find("Canvas/VenuePanel(Clone)/window/levelPanel")} field={vp?.GetComponent<VenuePanel>().levelPanel?.transform.parent?.name}");
                foreach (Transform c in vp.transform) log.WriteLine($"  {c.name} {c.gameObject.activeSelf}"); foreach (Transform c in vp.transform.Find("window")) log.WriteLine($"    {c.name} {c.gameObject.activeSelf}");
                Run(2); }
            else if (idx == 12) { panel.click1.onClick.Invoke(); Run(1); }
            else { panel.btQuit.onClick.Invoke(); Run(3); }
        }
        Run(5);
        log.WriteLine($"end: guide={g.IsGuide} idx={g.Index} gp={GameObject.Find("Canvas/GuidePanel(Clone)")} gg={GameObject.Find("Canvas/GarbageGuide(Clone)")} money={Money.ToString()} exc={Host.ExceptionCount}");
        foreach (var e in Host.Exceptions.Take(3)) log.WriteLine(e.ToString());
    }
}
