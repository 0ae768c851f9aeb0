/*
 * Plays the hospital game through its UI and scene models to check building and upgrading. Each
 * test launches from a JSON save assembled by LaunchReturning, taps buttons or clicks models, and
 * asserts on the data manager's modules, the money text and which objects are active. Most tests
 * then quit and relaunch to show the change was written to the save and read back. The static
 * helpers share the running game: Click and Open find objects in the live scene, and NoExceptions
 * closes each test by checking the host's exception log.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Building and upgrading the hospital: departments, venues, ward, WC, gates, floors.</summary>
public class BuildTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so Game.DataManager is read on every use and reflects whatever manager is
    /// current, including after Restart relaunches the game.
    /// </summary>
    static DataManagerClass Data => Game.DataManager;
    /// <summary>
    /// The order matters: the previous/next button checks treat index 0 as the first venue and
    /// index 4 as the last.
    /// </summary>
    static readonly string[] Venues = { "FetalMonitorRoom", "Yoga", "DeliveryRoom", "Restaurant", "PostpartumRepairRoom" };
    /// <summary>
    /// Starts with a comma because LaunchReturning splices it in right after the DataUser object;
    /// it marks all five venues unlocked.
    /// </summary>
    const string AllOpen = ",\"DataMap\":{\"LockInfo\":{\"FetalMonitorRoom\":true,\"Yoga\":true,\"DeliveryRoom\":true,\"Restaurant\":true,\"PostpartumRepairRoom\":true}}";
    /// <summary>
    /// Another comma-led fragment for LaunchReturning, setting DataExtension to level 2, the second
    /// floor.
    /// </summary>
    const string Floor2 = ",\"DataExtension\":{\"Level\":2,\"Guide\":2}";

    /// <summary>A returning player past the novice guide, with this money, 1000 diamonds and these other saved modules.</summary>
    void LaunchReturning(double money, string more = "", int diamonds = 1000)
        => LaunchWithSave("{\"DataGuide\":{\"IsGuide\":false,\"Index\":99},\"DataUser\":{\"Money\":" + money + ",\"Diamonds\":" + diamonds + "}" + more + "}");

    /// <summary>Quits (the game saves) and launches again from that save.</summary>
    void Restart() { Host.Quit(); Launch(); }

    /// <summary>
    /// GameObject.Find returns null for a missing name, so GetComponent then throws; Run(2) lets
    /// the click's panel or effect settle before the caller asserts.
    /// </summary>
    static void Click(string model) { GameObject.Find("ModelClick/" + model).GetComponent<ModelClick>().OnModelClick(); Run(2); }

    /// <summary>The panel of this type open under the canvas, or null.</summary>
    static T Open<T>() where T : Component => GameObject.Find(MySys.CanvasNodePath).GetComponentsInChildren<T>().FirstOrDefault();

    /// <summary>
    /// Rebuilds a double from mantissa and exponent, e.g. N 1.5 with Exp 3 gives 1500; used where
    /// rounded money strings are too coarse to compare.
    /// </summary>
    static double Value(BigNumber n) => n.N * System.Math.Pow(10, n.Exp);

    /// <summary>
    /// The failure message joins every logged exception with newlines, so a failing test shows them
    /// all.
    /// </summary>
    static void NoExceptions() => Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));

    [Fact]
    public void BuildYogaFromTheHudThenTheDeliveryRoomFromItsModel()
    {
        // 15000 money covers Yoga (15000 to "14K", so 1000) and then the delivery room ("14K" to
        // "4K", so 10000).
        LaunchReturning(15000);
        // With only the fetal monitor room open, one vending machine is expected.
        Assert.Equal(1, Data.DataVending.Num);
        Tap(Find<GameUI>("CameraUI").btBuild);
        var manage = Open<ManagePanel>();
        // The true argument includes inactive children, so items whose objects are hidden can
        // still be found by id.
        BuildItem Item(string id) => manage.buildPanel.GetComponentsInChildren<BuildItem>(true).First(i => i.GetId() == id);
        // Only the first unbuilt one has a button; floors not yet reached show their tip.
        Assert.True(Item("Yoga").btBuild.gameObject.activeSelf);
        Assert.False(Item("DeliveryRoom").btBuild.gameObject.activeSelf);
        Assert.False(Item("Restaurant").btBuild.gameObject.activeSelf);
        // Restaurant sits on the second floor, which this save has not reached, so its tip panel
        // shows instead of a button.
        Assert.True(Item("Restaurant").tipsPanel.activeSelf);

        Tap(Item("Yoga").btBuild);
        // Run(1) gives the build time to close the panel and swap the model before those are
        // checked.
        Run(1);
        Assert.Equal("14K", Money.ToString());
        Assert.True(Data.DataMap.LockInfo["Yoga"]);
        // Building Yoga is also expected to set DataLive.IsLock.
        Assert.True(Data.DataLive.IsLock);
        Assert.Equal(1, Data.DataVending.Num);          // two open: even, no machine
        Assert.False(manage.gameObject.activeSelf);
        var yoga = Find<BuildYoga>("ModelClick/Yoga");
        Assert.True(yoga.unlock.activeSelf);
        Assert.False(yoga.Lock.activeSelf);
        // Analytics records its calls as strings; the build must have logged this event.
        Assert.Contains("Event(s002)", Umeng.Analytics.Calls);

        // A locked model opens the build tab; the third department is the second machine.
        Click("DeliveryRoom");
        // Clicking a locked model reopens the same ManagePanel captured earlier, on its build tab.
        Assert.True(manage.gameObject.activeSelf && manage.buildPanel.gameObject.activeSelf);
        // No Run follows this tap, so money and the vending count are expected to change within
        // the tap itself.
        Tap(Item("DeliveryRoom").btBuild);
        Assert.Equal("4K", Money.ToString());
        Assert.True(Data.DataMap.LockInfo["DeliveryRoom"]);
        Assert.Equal(2, Data.DataVending.Num);
        Run(3);

        Restart();
        // Compared as an ordered sequence, so the unlocked keys must come back in this order after
        // the relaunch.
        Assert.Equal(new[] { "FetalMonitorRoom", "Yoga", "DeliveryRoom" }, Data.DataMap.LockInfo.Where(p => p.Value).Select(p => p.Key));
        Assert.Equal(2, Data.DataVending.Num);
        Assert.True(Find<BuildDeliveryRoom>("ModelClick/DeliveryRoom").unlock.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void EachVenueLevelsUpAddsSeatsAndSpeedsUpThroughItsPanel()
    {
        // 1e7 money with every venue open on floor 2, so each upgrade below is affordable.
        LaunchReturning(1e7, AllOpen + Floor2);
        foreach (string id in Venues)
        {
            VenueBase data = Data.GetData(id);
            Click(id);
            var panel = Open<VenuePanel>();
            Assert.NotNull(panel);
            // The panel title must match the configured name for this venue id.
            Assert.Equal(Game.MyUtils.Config.BaseValue["venueName"][id].ToString(), panel.venueName.text);
            // Captured before leveling so the revenue text can be shown to change.
            string revenue = panel.minuteRevenue.text;
            LevelPanel lv = panel.levelPanel;

            // Level up until the next seat's level is reached, each tap paying that level's price.
            int useLevel = (int)data.GetCapacityInfo()["UseLevel"];
            Assert.False(lv.btAdd.interactable);
            while (data.Level < useLevel)
            {
                // Money is cloned and the price read before the tap, as the level row the price
                // comes from moves on once the level rises.
                BigNumber before = Money.Clone(), price = (BigNumber)data.GetLevelInfo()["UpgradePrice"];
                long level = data.Level;
                Tap(lv.btUp);
                Assert.Equal(level + 1, data.Level);
                Assert.Equal(before.Sub(price).ToString(), Money.ToString());
            }
            // The label is a fixed prefix followed by the level number.
            Assert.Equal("等级" + data.Level, lv.level.text);
            Assert.NotEqual(revenue, panel.minuteRevenue.text);

            // Seat count before the add, to show it grows as CapacityLevel goes from 1 to 2.
            int seats = (int)data.GetCapacityInfo()["Num"];
            Assert.True(lv.btAdd.interactable);
            Tap(lv.btAdd);
            Assert.Equal(2, data.CapacityLevel);
            Assert.True((int)data.GetCapacityInfo()["Num"] > seats);

            // Service time before the promote; afterwards it must be shorter and shown with two
            // decimals plus a suffix.
            float time = (float)data.GetTimeConsumeInfo()["Time"];
            Tap(lv.btPromote);
            Assert.Equal(2, data.TimeConsumeLevel);
            Assert.True((float)data.GetTimeConsumeInfo()["Time"] < time);
            Assert.Equal(((float)data.GetTimeConsumeInfo()["Time"]).ToString("f2") + "秒", lv.time.text);
            // The revenue text is GetMinuteRevenue formatted with two places plus a per-minute
            // suffix.
            Assert.Equal(data.GetMinuteRevenue(id).ToString(2) + "/分钟", panel.minuteRevenue.text);

            // Previous/next: the first venue has none before it, the last none after it.
            Assert.Equal(id != Venues[0], panel.btPrevious.interactable);
            Assert.Equal(id != Venues[4], panel.btNext.interactable);
            // Quit hides the panel rather than removing it, as its activeSelf is still readable.
            Tap(panel.btQuit);
            Assert.False(panel.gameObject.activeSelf);
        }
        // Levels are captured here to compare against the relaunched game.
        var seen = Venues.Select(v => Data.GetData(v).Level).ToArray();

        // Next moves the open panel on to the next venue.
        Click("FetalMonitorRoom");
        // Next and previous change the same panel instance in place, so p is read again after each
        // tap.
        var p = Open<VenuePanel>();
        Tap(p.btNext);
        Assert.Equal(Game.MyUtils.Config.BaseValue["venueName"]["Yoga"].ToString(), p.venueName.text);
        Tap(p.btPrevious);
        Assert.Equal(Game.MyUtils.Config.BaseValue["venueName"]["FetalMonitorRoom"].ToString(), p.venueName.text);

        Restart();
        Assert.Equal(seen, Venues.Select(v => Data.GetData(v).Level).ToArray());
        Assert.All(Venues, v => Assert.Equal(2, Data.GetData(v).CapacityLevel));
        Assert.All(Venues, v => Assert.Equal(2, Data.GetData(v).TimeConsumeLevel));
        NoExceptions();
    }

    [Fact]
    public void YuesaoTabImprovesAndHiresForDiamonds()
    {
        // Default 1000 diamonds pay for the yuesao tab; money is not used there.
        LaunchReturning(1000);
        var fmr = Data.DataFetalMonitorRoom;
        Click("FetalMonitorRoom");
        var panel = Open<VenuePanel>();
        // Calls the toggle handler with tab index 3 directly; Run(1) lets the tab switch before
        // the checks.
        panel.toggleManger.ToggleChanged(3);
        Run(1);
        YuesaoPanel tab = panel.yuesaoPanel;
        Assert.True(tab.gameObject.activeSelf && !panel.levelPanel.gameObject.activeSelf);
        // Baseline revenue of the fetal monitor room at level 1 on the first floor.
        Assert.Equal("6/分钟", panel.minuteRevenue.text);
        Assert.Equal("0%>+10%", tab.promote.text);

        Tap(tab.btUp);
        Assert.Equal(1, fmr.ImproveLevel);
        // The improvement costs 10 diamonds: 1000 to 990.
        Assert.Equal("990", Data.DataUser.Diamonds.ToString());
        Assert.Equal("6.60/分钟", panel.minuteRevenue.text);    // +10%
        Assert.Equal("10%>+20%", tab.promote.text);

        Tap(tab.btEmploy);
        Assert.True(fmr.IsEmploy);
        // Hiring costs 30 diamonds: 990 to 960, and it doubles revenue, 6.60 × 2 = 13.20.
        Assert.Equal("960", Data.DataUser.Diamonds.ToString());
        Assert.Equal("13.20/分钟", panel.minuteRevenue.text);   // x2
        // Hiring is one-off: the button is disabled once IsEmploy is set.
        Assert.False(tab.btEmploy.interactable);

        Restart();
        Assert.Equal(1, Data.DataFetalMonitorRoom.ImproveLevel);
        Assert.True(Data.DataFetalMonitorRoom.IsEmploy);
        Assert.Equal("960", Data.DataUser.Diamonds.ToString());
        NoExceptions();
    }

    [Fact]
    public void WardLevelTenOpensTheVipWing()
    {
        // Ward at level 9 on floor 2 with 10000 money, one level short of the VIP wing.
        LaunchReturning(10000, Floor2 + ",\"DataWard\":{\"Level\":9}");
        var vip = Find<WardVip>("ModelClick/WardVip");
        var ward = Find<BuildWard>("ModelClick/Ward");
        Assert.True(vip.Lock.activeSelf);
        Assert.Equal(10, ward.sickbed.Count(b => b.activeSelf));   // 27 beds: nine of three, the tenth too
        Click("Ward");
        var panel = Open<WardPanel>();
        // Level text is current over maximum; bed text is used over total.
        Assert.Equal("9/15", panel.level.text);
        Assert.Equal("0/30", panel.sickbed.text);
        Assert.True(panel.btUp.interactable);

        Tap(panel.btUp);
        Run(2);
        Assert.Equal(10, Data.DataWard.Level);
        // The level-up costs 2600: 10000 to "7.40K".
        Assert.Equal("7.40K", Money.ToString());
        Assert.Equal("10/15", panel.level.text);
        Assert.Equal("0/33", panel.sickbed.text);
        // Reaching level 10 shows the VIP part of the ward model.
        Assert.True(ward.Vip.activeSelf);
        Assert.Equal(3, ward.VipList.Count(b => b.activeSelf)); // 33 - 30
        Assert.False(vip.Lock.activeSelf);
        Assert.True(vip.unlock.activeSelf);

        // The VIP wing's model opens the same panel.
        Tap(panel.btQuit);
        Click("WardVip");
        Assert.NotNull(Open<WardPanel>());

        Restart();
        Assert.Equal(10, Data.DataWard.Level);
        // After relaunching, Run(2) gives the scene time to apply the loaded ward level before the
        // VIP model is checked.
        Run(2);
        Assert.True(Find<WardVip>("ModelClick/WardVip").unlock.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void CelebrityTabShowsOnTheFetalMonitorRoomOnly()
    {
        LaunchReturning(1000, AllOpen);
        Click("FetalMonitorRoom");
        var panel = Open<VenuePanel>();
        // Toggle 1 is the celebrity tab, shown for this venue, and toggle 2 is hidden; other
        // venues reverse both.
        Assert.True(panel.toggleManger.list[1].gameObject.activeSelf);
        Assert.False(panel.toggleManger.list[2].gameObject.activeSelf);
        panel.toggleManger.ToggleChanged(1);
        Run(1);
        Assert.True(panel.celebrityPanel.gameObject.activeSelf);
        Assert.False(panel.levelPanel.gameObject.activeSelf);
        Tap(panel.btQuit);

        // Another venue hides the tab and opens on the level tab.
        Click("DeliveryRoom");
        // The same panel instance is reused when another venue's model is clicked.
        Assert.False(panel.toggleManger.list[1].gameObject.activeSelf);
        Assert.True(panel.toggleManger.list[2].gameObject.activeSelf);
        Assert.True(panel.levelPanel.gameObject.activeSelf);
        Assert.False(panel.celebrityPanel.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void WcUpgradesAddSeatsAndQueueAndShortenTheVisit()
    {
        LaunchReturning(2000);
        Click("WC");
        var panel = Open<WcPanel>();
        // Seats are shown as used over total; the visit time sits between > and < in the
        // description, so Contains finds 10 and later 8.
        Assert.Equal("0/1", panel.progressbarNum.text);
        Assert.Contains(">10<", panel.timeDesc.text);

        Tap(panel.btUp);
        Assert.Equal(2, Data.DataWC.Level);
        Assert.Equal(4, (int)Data.DataWC.GetInfo()["QueueLength"]);
        Assert.Equal("0/2", panel.progressbarNum.text);
        // WC level 2 costs 800: 2000 to "1.20K", raising seats to 2 and the queue to 4.
        Assert.Equal("1.20K", Money.ToString());

        Tap(panel.btTimeUp);
        Assert.Equal(2, Data.DataWC.TimeLevel);
        Assert.Contains(">8<", panel.timeDesc.text);
        // The time upgrade costs 500: "1.20K" to 700, cutting the visit from 10 to 8.
        Assert.Equal("700", Money.ToString());

        // Not enough for the next seat (5K): the tap changes nothing.
        Assert.False(panel.btUp.interactable);
        Tap(panel.btUp);
        Assert.Equal(2, Data.DataWC.Level);
        Assert.Equal("700", Money.ToString());

        Restart();
        Assert.Equal(2, Data.DataWC.Level);
        Assert.Equal(2, Data.DataWC.TimeLevel);
        NoExceptions();
    }

    [Fact]
    public void ReceptionUnlocksTheSecondGateAndUpgradesTheFirst()
    {
        LaunchReturning(5000);
        // Rows after the first hold other queue caps, so a level-1 gate shows which row it reads.
        var rows = (JArray)Game.MyUtils.Config.Gate["info"];
        // The JArray is the loaded config itself, so this edit reaches the game without a save; 9
        // differs from the 5 expected once gate 2 opens.
        rows[1]["LineUpMax"] = 9;
        var reception = Find<Reception>("ModelClick/Reception");
        // One entry per gate model; at start only the first is shown.
        Assert.Equal(new[] { true, false, false }, reception.list.Select(d => d.activeSelf));
        // GetPeopleNum sums the queue caps of open gates: 5 now, 5 + 5 = 10 once the second opens.
        Assert.Equal(5, Data.DataGate.GetPeopleNum());

        Click("Reception");
        var panel = Open<EnterPanel>();
        // Gate(i) is the i-th child row of the panel's content.
        EnterItem Gate(int i) => panel.content.GetChild(i).GetComponent<EnterItem>();
        Assert.True(Gate(1).gameObject.activeSelf);
        Assert.False(Gate(2).gameObject.activeSelf);

        Tap(Gate(1).btLock);
        Assert.Equal(1, Data.DataGate.Info[1]["level"]);
        Assert.Equal(5, Data.DataGate.Info[1]["LineUpMax"]);     // row 0's, as for gate 1
        Assert.Equal(10, Data.DataGate.GetPeopleNum());
        // Unlocking the second gate costs 3000: 5000 to "2K".
        Assert.Equal("2K", Money.ToString());
        Assert.Equal(new[] { true, true, false }, reception.list.Select(d => d.activeSelf));
        Assert.True(Gate(2).gameObject.activeSelf);
        // Two level-1 gates at 8 a minute each give 16.
        Assert.Equal("16.0/分钟", panel.speed.text);

        Assert.Equal(7.5f, Data.DataGate.GetMinVolume(0), 3);      // 60 / 8 a minute
        Tap(Gate(0).btUp);
        Assert.Equal(2, Data.DataGate.Info[0]["level"]);
        Assert.Equal(6f, Data.DataGate.GetMinVolume(0), 3);        // 60 / 10
        // Gate 1's level-up costs 100: "2K" to "1.90K", raising its rate from 8 to 10 a minute.
        Assert.Equal("1.90K", Money.ToString());
        Assert.Equal("10.0/分钟", Gate(0).speed.text);
        Assert.Equal(10, Data.DataGate.GetPeopleNum());         // a level up leaves the queue cap

        Restart();
        // Per-gate levels after the relaunch; the third gate is still 0.
        Assert.Equal(new[] { 2, 1, 0 }, Data.DataGate.Info.Select(g => g["level"]));
        Assert.Equal(new[] { true, true, false }, Find<Reception>("ModelClick/Reception").list.Select(d => d.activeSelf));
        NoExceptions();
    }

    [Fact]
    public void ExpansionBuysTheNextFloor()
    {
        // 60000 money with the first three venues open and the two second-floor venues locked.
        LaunchReturning(60000, ",\"DataMap\":{\"LockInfo\":{\"FetalMonitorRoom\":true,\"Yoga\":true,\"DeliveryRoom\":true,\"Restaurant\":false,\"PostpartumRepairRoom\":false}}");
        var map = Find<Map>("map");
        Assert.True(map.mapList[0].activeSelf && !map.mapList[1].activeSelf);
        // Revenues before the expansion, to show both double once floor 2 is bought.
        BigNumber fmr = Data.DataFetalMonitorRoom.GetMinuteRevenue("FetalMonitorRoom"), total = Data.DataMap.GetMinuteRevenue();
        Click("Restaurant");                                       // both inert on the first floor
        Click("PostpartumRepairRoom");
        // Open returns null here, meaning neither click opened a panel.
        Assert.Null(Open<VenuePanel>());
        Assert.Null(Open<ManagePanel>());

        Tap(Find<GameUI>("CameraUI").btExtension);
        var panel = Open<ExtensionPanel>();
        // Floor numbers are 1-based; content children are 0-based.
        ExtensionItem Floor(int lv) => panel.content.GetChild(lv - 1).GetComponent<ExtensionItem>();
        Assert.True(Floor(1).isOk.activeSelf);
        Assert.True(Floor(2).btUp.interactable);
        Assert.False(Floor(3).btUp.interactable);
        // Dragged on past the last floor, the pages stay on it.
        for (int i = 0; i < 3; i++) panel.pageView.OnBeginDrag(null);
        Assert.Equal(2, panel.pageView.Index);
        Assert.Equal("3/3", panel.PageTab.text);

        Tap(Floor(2).btUp);
        Run(2);
        Assert.Equal(2, Data.DataExtension.Level);
        // Floor 2 costs 50000: 60000 to "10K".
        Assert.Equal("10K", Money.ToString());
        Assert.False(panel.gameObject.activeSelf);
        // Compared as doubles to three decimal places, since the money strings would round away
        // differences.
        Assert.Equal(Value(fmr) * 2, Value(Data.DataFetalMonitorRoom.GetMinuteRevenue("FetalMonitorRoom")), 3);
        Assert.Equal(Value(total) * 2, Value(Data.DataMap.GetMinuteRevenue()), 3);
        Assert.True(!map.mapList[0].activeSelf && map.mapList[1].activeSelf);
        Assert.True(map.restaurantList[1].activeSelf);

        // The Restaurant now opens the build tab, where its build button shows.
        Click("Restaurant");
        var manage = Open<ManagePanel>();
        // The Restaurant's build button is expected to be shown now that floor 2 is reached.
        Assert.True(manage.buildPanel.GetComponentsInChildren<BuildItem>(true).First(i => i.GetId() == "Restaurant").btBuild.gameObject.activeSelf);

        Restart();
        Assert.Equal(2, Data.DataExtension.Level);
        Assert.True(Find<Map>("map").mapList[1].activeSelf);
        NoExceptions();
    }

    [Fact]
    public void ADecorativeBuildingShowsItsModelAfterTheEffect()
    {
        // Zero money: unlocking the decoration still works.
        LaunchReturning(0);
        var other = Find<BuildOther>("ModelClick/BuildOther");
        Assert.False(other.model.activeSelf);
        // OnModelClick is called directly rather than through Click, which runs two seconds, so
        // the effect can be seen the moment it starts.
        other.OnModelClick();
        Assert.True(other.praticle.activeSelf);
        // 2.5 seconds covers the effect; after it the particle is off and the model shows.
        Run(2.5f);
        Assert.False(other.praticle.activeSelf);
        Assert.True(other.model.activeSelf);
        Assert.False(other.Lock.activeSelf);

        // Unlocked: a tap does nothing more; nothing is saved, so a restart locks it again.
        other.OnModelClick();
        Assert.False(other.praticle.activeSelf);
        Restart();
        Assert.True(Find<BuildOther>("ModelClick/BuildOther").Lock.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void ATapWithoutEnoughMoneyOrDiamondsChangesNothing()
    {
        // 5 money and 5 diamonds; only Yoga is relocked, by editing the shared AllOpen text, so
        // the other venues stay open.
        LaunchReturning(5, AllOpen.Replace("\"Yoga\":true", "\"Yoga\":false"), diamonds: 5);
        Click("Yoga");                                              // locked: the build tab
        var build = Open<ManagePanel>().buildPanel.GetComponentsInChildren<BuildItem>(true).First(i => i.GetId() == "Yoga");
        Assert.False(build.btBuild.interactable);
        Tap(build.btBuild);
        Assert.False(Data.DataMap.LockInfo["Yoga"]);
        Tap(Open<ManagePanel>().btQuit);

        Click("FetalMonitorRoom");
        var venue = Open<VenuePanel>();
        // Each button is checked disabled and then tapped anyway; the state asserts afterwards
        // show no tap changed anything.
        foreach (var bt in new[] { venue.levelPanel.btUp, venue.levelPanel.btAdd, venue.levelPanel.btPromote })
        {
            Assert.False(bt.interactable);
            Tap(bt);
        }
        venue.toggleManger.ToggleChanged(3);
        Run(1);
        Assert.False(venue.yuesaoPanel.btUp.interactable);
        Tap(venue.yuesaoPanel.btUp);
        Tap(venue.yuesaoPanel.btEmploy);
        var fmr = Data.DataFetalMonitorRoom;
        // One tuple compare covers level, seats, time, improvement and hire; Level is long, hence
        // 1L.
        Assert.Equal((1L, 1, 1, 0, false), (fmr.Level, fmr.CapacityLevel, fmr.TimeConsumeLevel, fmr.ImproveLevel, fmr.IsEmploy));
        Tap(venue.btQuit);

        Click("Ward");
        Tap(Open<WardPanel>().btUp);
        Tap(Open<WardPanel>().btQuit);
        Click("WC");
        Tap(Open<WcPanel>().btTimeUp);
        Tap(Open<WcPanel>().btQuit);
        Click("Reception");
        var gates = Open<EnterPanel>();
        Tap(gates.content.GetChild(0).GetComponent<EnterItem>().btUp);
        Tap(gates.content.GetChild(1).GetComponent<EnterItem>().btLock);
        Tap(gates.btQuit);
        Tap(Find<GameUI>("CameraUI").btExtension);
        // Child 1 is the floor 2 row.
        Tap(Open<ExtensionPanel>().content.GetChild(1).GetComponent<ExtensionItem>().btUp);

        Assert.Equal((1, 1, 1), (Data.DataWard.Level, Data.DataWC.Level, Data.DataWC.TimeLevel));
        // Gate 1 keeps level 1 and the locked gates stay at 0.
        Assert.Equal(new[] { 1, 0, 0 }, Data.DataGate.Info.Select(g => g["level"]));
        Assert.Equal(1, Data.DataExtension.Level);
        Assert.Equal("5", Money.ToString());
        Assert.Equal("5", Data.DataUser.Diamonds.ToString());
        NoExceptions();
    }

    [Fact]
    public void VenueLevelsRunInPhasesUpToTheConfigsLastRow()
    {
        // 1e6 money on floor 2 with the fetal monitor room at level 5.
        LaunchReturning(1e6, Floor2 + ",\"DataFetalMonitorRoom\":{\"Level\":5}");
        var fmr = Data.DataFetalMonitorRoom;
        Click("FetalMonitorRoom");
        var panel = Open<VenuePanel>();
        LevelPanel lv = panel.levelPanel;
        // The next venue is still locked: no next button; the first has no previous.
        Assert.False(panel.btNext.interactable);
        Assert.False(panel.btPrevious.interactable);

        // Level 5 reaches the second seat's level; the sixth is the next phase: x2 and its text.
        Assert.True(lv.btAdd.interactable);
        Tap(lv.btAdd);
        Assert.False(lv.btAdd.interactable);                     // the third seat waits for level 10
        // Description text 101 belongs to the phase before level 6 and 102 to the one after.
        Assert.Equal(Game.MyUtils.Project.GetDescText(101), lv.desc.text);
        Assert.Equal("42/分钟", panel.minuteRevenue.text);        // 0.875 x 1 x 60/5 x 2 seats x 2 (floor 2)
        Tap(lv.btUp);
        // Level 6 moves UpPhase from 0 to 1, with the ×2 shown.
        Assert.Equal(1, fmr.UpPhase);
        Assert.Equal(Game.MyUtils.Project.GetDescText(102), lv.desc.text);
        Assert.Equal("x2", lv.div.text);
        Assert.Equal("96.95/分钟", panel.minuteRevenue.text);     // 1.01 x 2 x 12 x 2 x 2, in floats, cut at two places
        // Crossing into the next phase logs this analytics event.
        Assert.Contains("Event(a001)", Umeng.Analytics.Calls);

        // The last rows: every button shows max, and a level up stays on the last row.
        while (!fmr.IsMax()) Tap(lv.btUp);
        // Seats unlock by level, so the inner loop levels up until the add button enables or the
        // level is maxed.
        while (!fmr.IsCapacityMax()) { while (!lv.btAdd.interactable && !fmr.IsMax()) Tap(lv.btUp); Tap(lv.btAdd); }
        while (!fmr.IsTimeConsumeMax()) Tap(lv.btPromote);
        // The last config rows: level 20, capacity level 4 and time level 5.
        Assert.Equal((20L, 4, 5), (fmr.Level, fmr.CapacityLevel, fmr.TimeConsumeLevel));
        Assert.False(lv.btUp.interactable || lv.btAdd.interactable || lv.btPromote.interactable);
        Assert.Equal("3.00秒", lv.time.text);
        // LevelUp called directly at the maximum leaves the level at 20.
        fmr.LevelUp();
        Assert.Equal(20, fmr.Level);
        NoExceptions();
    }

    [Fact]
    public void TheWardButtonStopsAtNineOnTheFirstFloorAndFloorsGoInOrder()
    {
        // Floor 1 with the ward at 9 and 1e7 money, so only the floor can hold the ward back.
        LaunchReturning(1e7, ",\"DataWard\":{\"Level\":9}");
        Click("WardVip");                                           // still locked: no panel
        Assert.Null(Open<WardPanel>());
        Click("Ward");
        // Disabled despite the money: on the first floor the ward stops at level 9.
        Assert.False(Open<WardPanel>().btUp.interactable);
        Assert.False(Find<BuildWard>("ModelClick/Ward").Vip.activeSelf);
        Tap(Open<WardPanel>().btQuit);

        Tap(Find<GameUI>("CameraUI").btExtension);
        var panel = Open<ExtensionPanel>();
        ExtensionItem Floor(int lv) => panel.content.GetChild(lv - 1).GetComponent<ExtensionItem>();
        Assert.False(Floor(3).btUp.interactable);                // floor 2 first
        Tap(Floor(2).btUp);
        Run(2);
        Assert.Equal(2, Data.DataExtension.Level);
        Click("Ward");
        // With floor 2 bought, the same ward level can rise again.
        Assert.True(Open<WardPanel>().btUp.interactable);
        Tap(Open<WardPanel>().btQuit);

        Tap(Find<GameUI>("CameraUI").btExtension);
        // Floor 3 becomes buyable only after floor 2.
        Assert.True(Floor(3).btUp.interactable);
        Tap(Floor(3).btUp);
        Run(2);
        Assert.Equal(3, Data.DataExtension.Level);
        // The floor multiplier is 4 on floor 3, against 2 on floor 2.
        Assert.Equal(4, Data.DataExtension.GetDiv());
        Assert.True(Data.DataExtension.IsMax());
        // LevelUp at the top floor leaves the level at 3.
        Data.DataExtension.LevelUp();
        Assert.Equal(3, Data.DataExtension.Level);
        NoExceptions();
    }
}
