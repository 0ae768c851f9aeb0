using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The midwifery minigame and the guides: the novice, garbage, expansion, live and midwifery guides.</summary>
public class GuideTests : GameTest
{
    /// <summary>A returning player past the novice and garbage guides, with money to build.</summary>
    static string Done(long money) => "{\"DataGuide\":{\"IsGuide\":false,\"Index\":14},\"DataSignIn\":{\"IsGarbageGuide\":true},\"DataUser\":{\"Money\":" + money + "}}";

    static JObject Save() { Host.Quit(); return JObject.Parse(PlayerPrefs.GetString(MySys.DataKey)); }

    static void RunUntil(Func<bool> done, float max = 30)
    {
        for (float t = 0; t < max && !done(); t += Launcher.FrameTime) Run(Launcher.FrameTime);
        Assert.True(done());
    }

    /// <summary>The patient walks to a route point, where the scene's trigger fires.</summary>
    static void WalkTo(PeopleCollision patient, string route)
    {
        GameObject point = GameObject.Find(route);
        RunUntil(() => Vector3.Distance(patient.transform.position, point.transform.position) <= 0.16f);
        Trigger(patient, point.transform);
    }

    static string Text(JToken step) => (string)step["word_description"];

    /// <summary>Taps the ✕ of a text step once its text is typed out.</summary>
    static void Read(Component guide, string text, Button close = null)
    {
        var desc = (Text)guide.GetType().GetField("desc").GetValue(guide);
        RunUntil(() => desc.text == text, 10);
        Tap(close ?? ((CmpBase)guide).btQuit);
    }

    static T Panel<T>() where T : Component => GameObject.Find("Canvas").transform.Find(typeof(T).Name + "(Clone)")?.GetComponent<T>();

    /// <summary>The build list's button for a venue (GameUI → ManagePanel tab 1).</summary>
    static void Build(string venue)
    {
        Tap(Find<GameUI>("CameraUI").btBuild);
        Tap(Panel<ManagePanel>().GetComponentsInChildren<BuildItem>().First(i => i.GetId() == venue).btBuild);
    }

    /// <summary>A tab tapped: the group turns the others off, then this one on.</summary>
    static void Tab(ToggleManger tabs, int index)
    {
        for (int i = 0; i < tabs.list.Length; i++) if (i != index) tabs.list[i].isOn = false;
        tabs.list[index].isOn = true;
        Run(1);
    }

    /// <summary>Builds the delivery room; its guide patient shows up in the room and the operation starts.</summary>
    static BuildDeliveryRoom StartOperation()
    {
        Build("DeliveryRoom");
        var patient = GameObject.Find("BornPoint/peopleList").transform.Find("deliveryRoomGuide").GetComponent<PeopleCollision>();
        RunUntil(() => patient.gameObject.activeSelf, 3);
        Trigger(patient, GameObject.Find("RouteList/DeliveryRoom").transform);
        var room = Find<BuildDeliveryRoom>("ModelClick/DeliveryRoom");
        RunUntil(() => room.isClean, 5);
        return room;
    }

    /// <summary>The room tapped, the midwifery tab, its button: the minigame opens once the camera has zoomed in.</summary>
    static MidwiferyInfoPanel OpenMidwifery(BuildDeliveryRoom room)
    {
        room.OnModelClick();
        Run(1);
        var venue = Panel<VenuePanel>();
        Tab(venue.toggleManger, 2);
        Assert.True(venue.midwiferyPanel.gameObject.activeSelf);
        venue.midwiferyPanel.btMidwifery.onClick.Invoke();
        var info = Panel<MidwiferyInfoPanel>();
        RunUntil(() => info.gameObject.activeSelf, 3);
        Run(0.1f);
        Assert.True(info.btStop.gameObject.activeSelf);
        Assert.False(venue.gameObject.activeSelf);
        return info;
    }

    static float Needle(MidwiferyInfoPanel info)
    {
        float z = info.Pointer.localEulerAngles.z;
        return z > 180 ? z - 360 : z;
    }

    [Fact]
    public void NoviceGuideWalksThePatientUpgradesTheMonitorRoomToTenAndStartsTheGarbageGuide()
    {
        Launch();
        var data = Game.DataManager.DataGuide;
        JToken steps = Game.MyUtils.Config.Guide["1"];
        var panel = Panel<GuidePanel>();
        var patient = Find<Guide>("Guide").people;
        Assert.True(patient.gameObject.activeSelf);

        Read(panel, Text(steps["1"]));
        Read(panel, Text(steps["2"]));
        Assert.Equal(3, data.Index);
        WalkTo(patient, "RouteList/Enter");
        WalkTo(patient, "RouteList/Nurse");
        Run(0.5f);
        Assert.Equal(4, data.Index);
        Read(panel, Text(steps["4"]));
        WalkTo(patient, "RouteList/Ward");
        Run(0.5f);
        Assert.Equal(6, data.Index);
        Read(panel, Text(steps["6"]));
        // On her bed she sits down; the sitting clip's end event changes her clothes.
        Run(1);
        patient.peopleAnim.OnSitEnd();
        RunUntil(() => data.Index == 8, 3);
        Assert.True(patient.peopleAnim.chuan.gameObject.activeSelf);
        Read(panel, Text(steps["8"]));
        WalkTo(patient, "RouteList/FetalMonitorRoom");
        RunUntil(() => data.Index == 10);
        Run(0.5f);
        Assert.True(patient == null);
        Assert.Equal(0, Game.DataManager.DataWard.GetUsedNum());

        // Step 11: the hand points at the monitor room; its tap opens the room's panel.
        Read(panel, Text(steps["10"]));
        Run(1);
        Assert.True(panel.but.gameObject.activeSelf);
        Tap(panel.but);
        Assert.Equal(12, data.Index);
        Assert.NotNull(Panel<VenuePanel>());
        // Step 12: each tap on the pointed upgrade button buys a level, up to 10.
        BigNumber before = Money.Clone();
        for (int i = 0; i < 12 && data.Index == 12; i++) Tap(panel.click1);
        Assert.Equal(10, Game.DataManager.DataFetalMonitorRoom.Level);
        Assert.Equal(13, data.Index);
        JArray prices = (JArray)Game.MyUtils.Config.FetalMonitorRoom["info"];
        long spent = prices.Take(9).Sum(p => (long)p["UpgradePrice"]);
        Assert.Equal(before.Clone().Sub(spent).ToString(), Money.ToString());
        Assert.False(Panel<VenuePanel>() != null && Panel<VenuePanel>().gameObject.activeSelf);

        Read(panel, Text(steps["13"]));
        Assert.False(data.IsGuide);
        Assert.True(panel == null);
        RunUntil(() => Panel<GarbageGuide>() != null, 5);
        Assert.Equal(Enumerable.Range(1, 13).Select(i => $"Event(g{i:000})"), Umeng.Analytics.Calls.Where(c => c.StartsWith("Event(g0")));
        Assert.False((bool)Save()["DataGuide"]["IsGuide"]);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void NoviceGuideStepsAreSavedAndARestartResumesAtTheStepsStart()
    {
        // A text ✕ at a walking step does not move the guide on: the patient does. A ✕ tapped
        // while the text still types moves on, and the next text types alone.
        Launch();
        var panel = Panel<GuidePanel>();
        Run(1);
        Tap(panel.btQuit);
        Read(panel, Text(Game.MyUtils.Config.Guide["1"]["2"]));
        Read(panel, Text(Game.MyUtils.Config.Guide["1"]["3"]));
        Assert.Equal(3, Game.DataManager.DataGuide.Index);
        Assert.Equal(3, (int)Save()["DataGuide"]["Index"]);

        // Resumed mid-walk, the patient is put back where that stretch starts.
        foreach (var (saved, resumed) in new[] { (2, 3), (5, 4), (8, 6), (9, 9) })
        {
            LaunchWithSave("{\"DataGuide\":{\"IsGuide\":true,\"Index\":" + saved + "}}");
            Assert.Equal(resumed, Game.DataManager.DataGuide.Index);
            Assert.True(Find<Guide>("Guide").people.gameObject.activeSelf);
            Assert.Equal(resumed, (int)Save()["DataGuide"]["Index"]);
        }
        // Resumed on the way to the reception, her arrival there moves the guide on.
        LaunchWithSave("{\"DataGuide\":{\"IsGuide\":true,\"Index\":2}}");
        var patient = Find<Guide>("Guide").people;
        WalkTo(patient, "RouteList/Enter");
        WalkTo(patient, "RouteList/Nurse");
        Run(0.5f);
        Assert.Equal(4, Game.DataManager.DataGuide.Index);

        // At the upgrade steps without money, the pointed tap buys nothing and the guide waits.
        LaunchWithSave("{\"DataGuide\":{\"IsGuide\":true,\"Index\":12},\"DataUser\":{\"Money\":0}}");
        Run(1);
        Assert.Equal(11, Game.DataManager.DataGuide.Index);
        panel = Panel<GuidePanel>();
        Tap(panel.but);
        Tap(panel.click1);
        Assert.Equal(1, Game.DataManager.DataFetalMonitorRoom.Level);
        Assert.Equal(12, Game.DataManager.DataGuide.Index);

        // A finished guide places no patient and opens no panel.
        LaunchWithSave(Done(800));
        Run(1);
        Assert.True(Find<Guide>("Guide").people == null);
        Assert.Null(Panel<GuidePanel>());
        Assert.Null(Panel<GarbageGuide>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void GarbageGuidePointsAtTheGarbageWhoseTapPaysAndOpensTheSignIn()
    {
        // Resumed at the upgrade steps: the novice guide's end hands over to the garbage guide.
        LaunchWithSave("{\"DataGuide\":{\"IsGuide\":true,\"Index\":12}}");
        Run(1);
        var panel = Panel<GuidePanel>();
        Tap(panel.but);
        for (int i = 0; i < 12 && Game.DataManager.DataGuide.Index == 12; i++) Tap(panel.click1);
        Read(panel, Text(Game.MyUtils.Config.Guide["1"]["13"]));
        Assert.False(Game.DataManager.DataGuide.IsGuide);
        RunUntil(() => Panel<GarbageGuide>() != null, 5);
        var guide = Panel<GarbageGuide>();
        Garbage garbage = GameObject.Find("OtherRoute/GarbageSpot/spot (4)").GetComponentInChildren<Garbage>();
        Assert.NotNull(garbage);

        Read(guide, Text(Game.MyUtils.Config.VenueGuide["garbage"]["1"]));
        Assert.True(guide.click1.gameObject.activeSelf);
        Assert.False(guide.btQuit.gameObject.activeSelf);
        BigNumber profit = Game.DataManager.DataGarbage.GetProfit();
        BigNumber before = Money.Clone();
        Tap(guide.click1);
        Assert.Equal(before.Add(profit).ToString(), Money.ToString());
        Assert.True(guide == null);
        Assert.True(Game.DataManager.DataSignIn.IsGarbageGuide);
        Run(2);
        Assert.True(Panel<SignInPanel>().gameObject.activeSelf);
        Assert.True((bool)Save()["DataSignIn"]["IsGarbageGuide"]);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void MidwiferyStoppedInTheWindowWinsAndCollectingPaysTheDeliveryReward()
    {
        LaunchWithSave(Done(20000));
        var room = StartOperation();
        int deliveries = 0;
        Game.DataManager.DataDeliveryRoom.On(DataDeliveryRoom.EType.DeliveryCompleted, d => deliveries++);
        var info = OpenMidwifery(room);
        Assert.True(Game.m_Camera.GetComponent<GestureControl>().isMidwifery);

        RunUntil(() => Math.Abs(Needle(info)) <= 20, 3);
        info.btStop.onClick.Invoke();
        Assert.True((bool)info.isWin);
        Run(1);
        var win = Panel<MidwiferyWinPanel>();
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal(1, deliveries);
        // One patient in the room: one baby, a boy or a girl, shown on its page.
        Assert.True(win.boy.activeSelf ^ win.girl.activeSelf);
        Assert.Contains(">1<", win.desc.text);
        BigNumber reward = (BigNumber)Game.DataManager.DataDeliveryRoom.GetCapacityInfo()["DeliverSuccessReward"];
        Assert.Equal(reward.ToString(2), win.moneyNum.text);
        // A win ends the operation at once.
        Assert.False(room.isClean);

        // One baby: the first tap collects.
        Run(3);
        BigNumber before = Money.Clone();
        Tap(win.but);
        Assert.False(win.gameObject.activeSelf);
        Assert.Equal(before.Add(reward).ToString(), Money.ToString());
        Run(3);
        Assert.Equal(1f, Find<CanvasGroup>("CameraUI/Canvas/TipsPanel").alpha);
        Assert.False(Game.m_Camera.GetComponent<GestureControl>().isMidwifery);
        Assert.Equal(20f, Game.m_Camera.fieldOfView);
        Assert.Equal(0, Host.ExceptionCount);
    }

    static bool Tipped(string text) => GameObject.Find("Canvas").GetComponentsInChildren<TipsPanel>().Any(t => t.desc.text == text);

    [Fact]
    public void MidwiferyStopWindowRescueAndLossRules()
    {
        // No operation running: the button only tells so.
        LaunchWithSave(Done(20000));
        Build("DeliveryRoom");
        var room = Find<BuildDeliveryRoom>("ModelClick/DeliveryRoom");
        room.OnModelClick();
        Run(1);
        Tab(Panel<VenuePanel>().toggleManger, 2);
        Panel<VenuePanel>().midwiferyPanel.btMidwifery.onClick.Invoke();
        Run(0.2f);
        Assert.True(Tipped("手术尚未开始，请耐心等待！"));
        Assert.False(Panel<MidwiferyInfoPanel>()?.gameObject.activeSelf ?? false);
        Tap(Panel<VenuePanel>().btQuit);

        // Not stopped within InstantDeliverTime: the stop button goes, and the room's timer ends
        // the round by CommonDeliverSuccessRate.
        room = StartOperation();
        var info = OpenMidwifery(room);
        Run((float)Game.MyUtils.Config.BaseValue["InstantDeliverTime"] + 0.2f);
        Assert.False(info.btStop.gameObject.activeSelf);
        Assert.Equal("您本次无法立即接生", info.stopTime.text);
        RunUntil(() => info.isWin != null, 20);
        bool won = (bool)info.isWin;
        Run(1);
        Assert.True(won ? Panel<MidwiferyWinPanel>().gameObject.activeSelf : Panel<MidwiferyLossPanel>().gameObject.activeSelf);
        Assert.Equal(0, Host.ExceptionCount);

        // Stopped off the centre: rescue. Short of the save price its tap does nothing; ✕ is a loss.
        long savePrice = (long)Game.MyUtils.Config.DeliveryRoom["capacity"][0]["SavePrice"];
        BigNumber price = (BigNumber)savePrice;
        LaunchWithSave(Done(10000 + savePrice - 1));
        info = OpenMidwifery(room = StartOperation());
        RunUntil(() => Math.Abs(Needle(info)) >= 40, 3);
        info.btStop.onClick.Invoke();
        Run(1);
        var rescue = Panel<MidwiferyRescuePanel>();
        Assert.True(rescue.gameObject.activeSelf);
        Assert.Contains(price.ToString(2), rescue.desc.text);
        rescue.btRescue.onClick.Invoke();
        Run(0.2f);
        Assert.True(Tipped("钞票不足，请等待或放弃！"));
        Assert.True(rescue.gameObject.activeSelf);
        Assert.Equal(price.Clone().Sub(1).ToString(), Money.ToString());
        rescue.btQuit.onClick.Invoke();
        Assert.False((bool)info.isWin);
        Run(2);
        var loss = Panel<MidwiferyLossPanel>();
        Assert.True(loss.gameObject.activeSelf);
        Assert.Equal("接生失败", loss.title.text);
        Tap(loss.btQuit);
        Assert.Equal(1f, Find<CanvasGroup>("CameraUI/Canvas/TipsPanel").alpha);
        Assert.Equal(0, Host.ExceptionCount);

        // With the price: paid, then a win or a rescue loss by SaveSuccessRate.
        LaunchWithSave(Done(20000));
        info = OpenMidwifery(StartOperation());
        RunUntil(() => Math.Abs(Needle(info)) >= 40, 3);
        info.btStop.onClick.Invoke();
        Run(1);
        BigNumber before = Money.Clone();
        Panel<MidwiferyRescuePanel>().btRescue.onClick.Invoke();
        Assert.Equal(before.Sub(price).ToString(), Money.ToString());
        won = (bool)info.isWin;
        Run(2);
        if (won) Assert.True(Panel<MidwiferyWinPanel>().gameObject.activeSelf);
        else Assert.Equal("抢救失败", Panel<MidwiferyLossPanel>().title.text);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void LiveGuideAfterYogaOpensPointsAtAStarWhoseTapCountsIt()
    {
        LaunchWithSave(Done(5000));
        Build("Yoga");
        var guide = Panel<LiveGuide>();
        // The guide's star in the yoga room stays hidden until the hint shows.
        Stars star = GameObject.Find("map/map(clone)/Yoga").GetComponentsInChildren<Stars>(true).Single();
        Assert.False(star.gameObject.activeSelf);
        Read(guide, Text(Game.MyUtils.Config.VenueGuide["live"]["1"]));
        Assert.True(star.gameObject.activeSelf);
        Assert.True(guide.click1.gameObject.activeSelf);
        int stars = Game.DataManager.DataLive.StarsNum;
        Tap(guide.click1);
        Assert.Equal(stars + 1, Game.DataManager.DataLive.StarsNum);
        Assert.True(guide == null);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void MidwiferyGuideAfterTheDeliveryRoomOpensLeadsToTheMinigame()
    {
        LaunchWithSave(Done(20000));
        var room = StartOperation();
        var guide = Panel<MidwiferyGuide>();
        Read(guide, Text(Game.MyUtils.Config.VenueGuide["midwifery"]["1"]));
        // The hand points at the room, then at the midwifery tab, then at its button.
        Assert.True(guide.click1.gameObject.activeSelf);
        Tap(guide.click1);
        var venue = Panel<VenuePanel>();
        Assert.True(venue.gameObject.activeSelf);
        Assert.True(venue.toggleManger.list[2].gameObject.activeSelf);
        Assert.True(guide.click1.gameObject.activeSelf);
        Tap(guide.click1);
        Assert.True(venue.midwiferyPanel.gameObject.activeSelf);
        Assert.True(guide.click1.gameObject.activeSelf);
        Tap(guide.click1);
        Assert.True(guide == null);
        Assert.True(Panel<MidwiferyInfoPanel>().gameObject.activeSelf);
        Assert.True(room.isClean);
        Assert.Equal(0, Host.ExceptionCount);

        // Before the patient is in the room, the last pointed tap only tells that no operation runs.
        LaunchWithSave(Done(20000));
        Build("DeliveryRoom");
        guide = Panel<MidwiferyGuide>();
        Read(guide, Text(Game.MyUtils.Config.VenueGuide["midwifery"]["1"]));
        Tap(guide.click1);
        Tap(guide.click1);
        guide.click1.onClick.Invoke();
        Run(0.2f);
        Assert.True(Tipped("手术尚未开始，请耐心等待！"));
        Assert.Null(Panel<MidwiferyInfoPanel>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ExpansionGuideLeadsToTheNextFloorAndTheNewFloorsGuideIsDoneOnce()
    {
        LaunchWithSave(Done(60000));
        long price = (long)Game.MyUtils.Config.Extension[1]["Price"];
        Assert.Null(Panel<GuideExtension>());
        // The first money change with the next floor affordable shows it.
        var room = Find<BuildFetalMonitorRoom>("ModelClick/FetalMonitorRoom");
        room.OnModelClick();
        Run(1);
        Tap(Panel<VenuePanel>().levelPanel.btUp);
        var guide = Panel<GuideExtension>();
        Assert.NotNull(guide);
        Read(guide, Text(Game.MyUtils.Config.Guide["2"]["1"]));
        // The hand points at the expansion button, the next page, the second floor's button.
        Tap(guide.click1);
        Assert.True(Panel<ExtensionPanel>().gameObject.activeSelf);
        Tap(guide.click1);
        Assert.Equal(1, Panel<ExtensionPanel>().pageView.Index);
        BigNumber before = Money.Clone();
        Tap(guide.click1);
        Assert.Equal(2, Game.DataManager.DataExtension.Level);
        Assert.Equal(before.Sub(price).ToString(), Money.ToString());
        Assert.True(guide == null);

        // The new floor's guide: the banner, then its ExtensionGuide hints, then marked done.
        var floor = Panel<ExtensionGuide>();
        Assert.NotNull(floor);
        JArray hints = (JArray)Game.MyUtils.Config.ExtensionGuide["2"];
        foreach (var hint in hints) { RunUntil(() => floor.but.gameObject.activeInHierarchy, 20); Read(floor, Text(hint), floor.but); }
        Run(5);
        Assert.True(floor == null);
        Assert.Equal(2, Game.DataManager.DataExtension.Guide);
        Assert.Equal(2, (int)Save()["DataExtension"]["Guide"]);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ExpansionPromptWaitsForTheFloorsPriceAndANewFloorsGuideResumesAfterARestart()
    {
        // Short of the next floor's price, a money change shows nothing.
        LaunchWithSave(Done(40000));
        Find<BuildFetalMonitorRoom>("ModelClick/FetalMonitorRoom").OnModelClick();
        Run(1);
        Tap(Panel<VenuePanel>().levelPanel.btUp);
        Assert.Null(Panel<GuideExtension>());

        // A floor bought but its guide not seen: the next launch opens it at its first hint, without the banner.
        LaunchWithSave("{\"DataGuide\":{\"IsGuide\":false},\"DataSignIn\":{\"IsGarbageGuide\":true},\"DataExtension\":{\"Level\":2,\"Guide\":1}}");
        var floor = Panel<ExtensionGuide>();
        Assert.Equal(0, Game.DataManager.DataExtension.GuideIndex);
        JArray hints = (JArray)Game.MyUtils.Config.ExtensionGuide["2"];
        RunUntil(() => floor.desc.text == Text(hints[0]), 10);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
