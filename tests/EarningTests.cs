using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Earning money: room service, garbage, vending, live streaming, offline earnings, and their formulas.</summary>
public class EarningTests : GameTest
{
    /// <summary>A returning player past the novice and garbage guides: only the fetal monitor room open (minute revenue 8).</summary>
    const string Played = """{"DataGuide":{"IsGuide":false,"Index":99},"DataSignIn":{"IsGarbageGuide":true}""";
    /// <summary>Every room open at level 1 (minute revenue 3401), Live unlocked.</summary>
    const string AllOpen = Played + ""","DataMap":{"LockInfo":{"FetalMonitorRoom":true,"Yoga":true,"DeliveryRoom":true,"Restaurant":true,"PostpartumRepairRoom":true}},"DataLive":{"IsLock":true,"IsFirstOpen":true}""";

    static double V(BigNumber b) => b.N * Math.Pow(10, b.Exp);
    static double Cash => V(Money);
    static JObject Save() => JObject.Parse(PlayerPrefs.GetString(MySys.DataKey));

    /// <summary>Exactly <paramref name="n"/> one-second ticks of the game clock, one frame each, whatever the wall clock does.</summary>
    static void Ticks(int n)
    {
        FieldInfo lastTime = typeof(DataTimeRun).GetField("lastTime", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < n; i++)
        {
            lastTime.SetValue(Game.DataManager.DataTimeRun, Game.MyUtils.Tools.GetTimeLikeJS() - 1500);
            Run(Launcher.FrameTime);
        }
    }

    /// <summary>A visitor from the pool, born as BornPoint does it.</summary>
    static PeopleCollision Patient()
    {
        var born = Find<BornPoint>("BornPoint");
        return born.PeopleBirth(born.pointList[0], born.pointList[1]);
    }

    /// <summary>The visitor walks into the room's trigger: the scene's collider hands it to the room's queue.</summary>
    static void Arrive(PeopleCollision p, string route) => Trigger(p, GameObject.Find(route).transform);

    [Fact]
    public void EachRoomServesAPatientPaysItsRevenueAndFreesTheSeat()
    {
        LaunchWithSave(AllOpen + "}");
        var d = Game.DataManager;
        // Per service: BaseProduction × 60 / (Time + IntervalTime) for one seat; the desk pays
        // Custom × open rooms; the ward and the WC pay nothing.
        var rooms = new (string route, Func<int> used, double pay)[]
        {
            ("RouteList/Nurse", d.DataGate.GetWaitNum, 2 * 5),
            ("RouteList/FetalMonitorRoom", d.DataFetalMonitorRoom.GetUsedNum, 0.5 * 60 / 5),
            ("RouteList/Yoga", d.DataYoga.GetUsedNum, 7.5 * 60 / 15),
            ("RouteList/DeliveryRoom", d.DataDeliveryRoom.GetUsedNum, 50 * 60 / 30),
            ("RouteList/Restaurant", d.DataRestaurant.GetUsedNum, 55 * 60 / 8.0),
            ("RouteList/PostpartumRepairRoom", d.DataPostpartumRepairRoom.GetUsedNum, 400 * 60 / 20),
            ("OtherRoute/WC", d.DataWC.GetUsedNum, 0),
        };
        foreach (var room in rooms)
        {
            double before = Cash;
            Arrive(Patient(), room.route);
            Run(1);
            Assert.Equal(1, room.used());
            Run(25);
            Assert.True(Math.Abs(before + room.pay - Cash) < 0.01, room.route + ": " + before + " + " + room.pay + " != " + Cash);
            Assert.Equal(0, room.used());
        }
        // The ward gives a bed, changes clothes and sends the patient on; the bed waits for her return.
        PeopleCollision patient = Patient();
        Arrive(patient, "RouteList/Ward");
        Run(3);
        Assert.Equal(1, d.DataWard.GetUsedNum());
        Assert.True(d.DataPeople.GetPeople(patient.Id).WardId >= 0);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void PainlessDeliveryHalvesARoomsServiceWhileItRuns()
    {
        LaunchWithSave(Played + "}");
        // The fetal monitor room serves in 5 s; with buff 2 (painless delivery) taken, in 2.5 s.
        BuffBase painless = Game.DataManager.DataBuff.GetBuff(2);
        painless.GetBuff();
        Ticks(1);
        Assert.True(painless.Duration > 0);
        Arrive(Patient(), "RouteList/FetalMonitorRoom");
        Run(4.5f);
        Assert.Equal(806, Cash, 3);

        // Once it is over, the next patient takes the full time.
        painless.GetType().GetMethod("ResetTimers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(painless, null);
        Arrive(Patient(), "RouteList/FetalMonitorRoom");
        Run(4.5f);
        Assert.Equal(806, Cash, 3);
        Run(3);
        Assert.Equal(812, Cash, 3);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void AFullRoomQueuesTheNextAndAFullReceptionSendsThemOut()
    {
        LaunchWithSave(Played + "}");
        // The fetal monitor room has one seat: the second patient waits in its queue until the
        // first is served (5 s each).
        var room = Find<FetalMonitorRoom>("RouteList/FetalMonitorRoom");
        var seat = GameObject.Find("ModelClick/FetalMonitorRoom").GetComponent<BuildFetalMonitorRoom>();
        PeopleCollision first = Patient(), second = Patient();
        Arrive(first, "RouteList/FetalMonitorRoom");
        Arrive(second, "RouteList/FetalMonitorRoom");
        Run(1);
        Assert.True(seat.IsContains(first.gameObject));
        Assert.True(room.IsContains(second.gameObject));
        Run(7);
        Assert.Equal(806, Cash, 3);
        Assert.True(seat.IsContains(second.gameObject));
        Run(7);
        Assert.Equal(812, Cash, 3);
        // A second trigger on the same visitor queues nobody twice.
        Arrive(second, "RouteList/FetalMonitorRoom");
        Run(1);
        Assert.False(seat.IsContains(second.gameObject) || room.IsContains(second.gameObject));

        // The reception takes the gates' LineUpMax (5 at one desk); the sixth is routed to the exit.
        var people = Enumerable.Range(0, 6).Select(i => Patient()).ToList();
        foreach (var p in people) Arrive(p, "RouteList/Nurse");
        Assert.Equal(5, Game.DataManager.DataGate.GetWaitNum());
        var last = Game.DataManager.DataPeople.GetPeople(people[5].Id);
        Assert.Equal("Export", last.GetRoute().name);
        Assert.Equal("Enter", Game.DataManager.DataPeople.GetPeople(people[4].Id).GetRoute().name);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void GarbageAppearsWithTheClockUpToItsCapAndATapPaysAndRemovesIt()
    {
        LaunchWithSave(Played + "}");
        Transform spots = GameObject.Find("OtherRoute/GarbageSpot").transform;
        Garbage[] Litter() => spots.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("laji")).Select(t => t.GetComponent<Garbage>()).ToArray();
        FieldInfo count = typeof(DataGarbage).GetField("garbageNum", BindingFlags.Instance | BindingFlags.NonPublic);
        // CoolDownTime 30: none before (the launch may have ticked twice), one after.
        Ticks(27);
        Assert.Empty(Litter());
        Ticks(3);
        Assert.Single(Litter());
        Run(1);
        // The tap pays max(minute revenue 8 × InComePer 0.2, MinProfit 20) once its popup fades.
        Litter()[0].OnClick();
        Run(3);
        Assert.Equal(820, Cash, 3);
        Assert.Equal(0, count.GetValue(Game.DataManager.DataGarbage));
        Assert.Empty(Litter());
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));

        // The count stops at VenueNum (5): a full yard spawns nothing more however long the clock runs.
        var garbage = Game.DataManager.DataGarbage;
        for (int i = 0; i < 30 * 7; i++) garbage.AddTick(1);
        Assert.Equal(5, count.GetValue(garbage));
        Assert.Equal(5, Litter().Count(g => g.effect.activeSelf));
        // One more, placed by hand as the garbage guide does, takes the last of the 6 spots; a
        // spawn then finds no place and adds none.
        Game.MyUtils.Project.LoadGarbage();
        Game.MyUtils.Project.LoadGarbage();
        Assert.Equal(6, Litter().Length);
    }

    [Fact]
    public void VendingMachinesShowPerUnlocksAndACollectPaysByItsBandAndResets()
    {
        // Five rooms open: machines on the 1st, 3rd and 5th unlock. Counters 0, 100 and 400 ticks
        // fall in the bands below 60 (floor 20), 60-300 (minute revenue × 0.5), 300+ (× 2).
        LaunchWithSave(AllOpen + ""","DataVending":{"Info":[0,100,400]}}""");
        var vending = Find<Vending>("Vending");
        Assert.Equal(3, Game.DataManager.DataVending.Num);
        Assert.All(vending.list, m => Assert.True(m.activeSelf));
        // A bubble pops up two seconds in.
        Run(2);
        var bubbles = GameObject.Find("CameraUI/Canvas/TipsPanel").GetComponentsInChildren<VendingMoney>();
        Assert.Equal(3, bubbles.Length);
        double[] pay = { 20, 3401 * 0.5, 3401 * 2 };
        for (int i = 0; i < 3; i++)
        {
            double before = Cash;
            bubbles[i].GetComponent<Button>().onClick.Invoke();
            Assert.Equal(0, Game.DataManager.DataVending.Info[i]);
            Assert.False(bubbles[i].gameObject.activeSelf);
            Run(3);
            Assert.True(Math.Abs(before + pay[i] - Cash) < 0.01, i + ": " + (Cash - before));
            // The bubble comes back two seconds after a collect, its counter starting over.
            Assert.True(bubbles[i].gameObject.activeSelf);
            Assert.InRange(Game.DataManager.DataVending.Info[i], 0, 4);
        }
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void VendingWaitsOutTheGuideAndAMachineComesWithEveryOddUnlock()
    {
        Launch(4);
        var vending = Find<Vending>("Vending");
        Assert.Equal(1, Game.DataManager.DataVending.Num);
        Assert.True(vending.list[0].activeSelf);
        Assert.False(vending.list[1].activeSelf);
        // No bubble while the novice guide runs.
        Assert.Empty(GameObject.Find("CameraUI/Canvas/TipsPanel").GetComponentsInChildren<VendingMoney>());
        Game.DataManager.DataMap.Lock("Yoga");
        Assert.Equal(1, Game.DataManager.DataVending.Num);
        Game.DataManager.DataMap.Lock("DeliveryRoom");
        Assert.Equal(2, Game.DataManager.DataVending.Num);
        Assert.True(vending.list[1].activeSelf);
    }

    [Fact]
    public void StarsFillTheLiveWhoseViewersAndEndPanelPay()
    {
        // Fetal monitor and yoga open: minute revenue 6 + 30 × 2 + 2 × 2 = 70. Nine stars saved.
        LaunchWithSave(Played + ""","DataMap":{"LockInfo":{"FetalMonitorRoom":true,"Yoga":true,"DeliveryRoom":false,"Restaurant":false,"PostpartumRepairRoom":false}},"DataLive":{"IsLock":true,"StarsNum":9,"IsFirstOpen":true}}""");
        var live = Find<Live>("CameraUI/Canvas/otherPanel/Live");
        var button = live.GetComponent<ButtonMove>();
        Assert.True(live.gameObject.activeSelf);
        Assert.Equal("9/10", live.desc.text);
        // Too few stars: the button does nothing.
        Tap(button);
        Assert.Equal(9, Game.DataManager.DataLive.StarsNum);

        // A star per CoolDownTime (30 s) in an open room; only open rooms get them.
        PassSeconds(31);
        var stars = GameObject.Find("map/map(clone)").GetComponentsInChildren<Stars>();
        Assert.Single(stars);
        Assert.Contains(stars[0].transform.parent.name, new[] { "FetalMonitorRoom", "Yoga" });
        stars[0].AddStars();
        Run(2);
        Assert.Equal("开启直播", live.desc.text);
        Tap(button);
        Assert.Equal(0, Game.DataManager.DataLive.StarsNum);
        Assert.Equal("直播中", live.desc.text);

        // A viewer's bubble pays minute revenue × InComePer 0.1.
        var viewers = Find<ViewerList>("ViewerList").LiveList;
        Assert.All(viewers, v => Assert.True(v.gameObject.activeSelf));
        viewers[0].GetComponent<Button>().onClick.Invoke();
        Run(3);
        Assert.Equal(807, Cash, 3);

        // After OverallTime (60 s) the end panel offers 5 × 7; its ad button pays × Multiplier 3.
        PassSeconds(61);
        var panel = GameObject.Find("CameraUI/Canvas").GetComponentInChildren<LivePanel>();
        Assert.Equal("35.00", panel.moneyNum.text);
        Tap(panel.btAD);
        Assert.Equal(807 + 105, Cash, 3);
        Assert.True(panel == null || !panel.gameObject.activeSelf);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void LiveStaysHiddenWithoutStarsUntilYogaOpens()
    {
        LaunchWithSave(Played + "}");
        var live = GameObject.Find("CameraUI/Canvas/otherPanel").transform.Find("Live");
        Assert.False(live.gameObject.activeSelf);
        PassSeconds(31);
        Assert.Empty(GameObject.Find("map/map(clone)").GetComponentsInChildren<Stars>());
        Game.DataManager.DataMap.Lock("Yoga");
        Assert.True(live.gameObject.activeSelf);
        Assert.Equal("0/10", live.GetComponent<Live>().desc.text);
    }

    [Fact]
    public void TheLiveEndPanelClosedPaysFiveMinutesOfViewerProfit()
    {
        LaunchWithSave(AllOpen + "}");
        var data = Game.DataManager.DataLive;
        data.OpenLive();
        Run(1);
        PassSeconds(61);
        var panel = GameObject.Find("CameraUI/Canvas").GetComponentInChildren<LivePanel>();
        Assert.Equal("1.70K", panel.moneyNum.text);
        double before = Cash;
        Tap(panel.btQuit);
        Assert.True(Math.Abs(before + 3401 * 0.1 * 5 - Cash) < 0.01, (Cash - before).ToString());
        // A second end with no live running opens nothing.
        data.Emit(DataLive.EventType.LIVE_END, null);
        Run(1);
        Assert.Null(GameObject.Find("CameraUI/Canvas").GetComponentInChildren<LivePanel>());
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    /// <summary>Quits, moves the saved clock back by <paramref name="seconds"/>, launches again.</summary>
    OfflinePanel ComeBackAfter(long seconds, string save = null)
    {
        LaunchWithSave((save ?? Played) + "}");
        Host.Quit();
        JObject json = Save();
        json["DataTimeRun"]["LastTime"] = (long)json["DataTimeRun"]["LastTime"] - seconds * 1000;
        PlayerPrefs.SetString(MySys.DataKey, json.ToString());
        Launch();
        return GameObject.Find("CameraUI/Canvas").GetComponentInChildren<OfflinePanel>();
    }

    [Fact]
    public void AfterAnHourAwayTheOfflinePanelPaysOnCloseAndTwiceWithTheAd()
    {
        // 8 a minute × 60 minutes × (1 − 0.05 decay × 1 hour) = 456 (and a little for the launch).
        OfflinePanel panel = ComeBackAfter(3600);
        Assert.InRange(double.Parse(panel.rewardNum.text), 455.5, 457);
        Assert.Equal("上限02时00分00秒", panel.desc.text);
        Assert.Equal(800, Cash);
        Tap(panel.btQuit);
        Assert.InRange(Cash, 1255.5, 1257);
        Assert.True(panel == null);

        panel = ComeBackAfter(3600);
        double before = Cash;
        Tap(panel.btAd);
        Assert.InRange(Cash - before, 911, 914);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void OfflineTimeIsCappedAndShortOrGuidedAbsencesPayNothing()
    {
        // Five hours away count as the 7200 s cap: 8 × 120 × (1 − 0.05 × 2) = 864.
        OfflinePanel panel = ComeBackAfter(5 * 3600);
        Assert.Equal("864", panel.rewardNum.text);
        Assert.Equal("02时00分00秒", panel.time.text);
        // Each watched ad adds an hour to the cap: three hours, 8 × 180 × 0.85 = 1224.
        panel = ComeBackAfter(5 * 3600, Played + ""","DataUser":{"Money":800,"ADNum":1}""");
        Assert.Equal("1.22K", panel.rewardNum.text);
        // Under OfflineTime (120 s) away: no panel.
        Assert.Null(ComeBackAfter(100));
        // While the novice guide runs: no panel.
        Assert.Null(ComeBackAfter(3600, """{"DataGuide":{"IsGuide":true,"Index":1}"""));
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }
}
