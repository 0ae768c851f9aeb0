/*
 * Drives reward and progression features through the UI of a launched game and checks the data
 * modules they change. LaunchPlain builds the save each test starts from and lays per-test modules
 * over it; Cmp finds a component under the UI canvas, Offered finds a buff item by its private
 * index, and NewDay forces the daily reset through DataTimeRun's private lastDate. Money and
 * diamond checks compare BigNumber strings taken before and after a tap. Each test ends by
 * requiring that the host logged no exceptions.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rewards and progression: the lucky wheel, daily sign-in, propaganda, buffs, tasks.</summary>
public class RewardTests : GameTest
{
    /// <summary>A returning player past the guides (expanded once, so money brings no expansion prompt), signed in on day 1 today, today already seen; <paramref name="more"/> adds or overrides modules.</summary>
    void LaunchPlain(string more = "{}")
    {
        var save = JObject.Parse("{\"DataGuide\":{\"IsGuide\":false,\"Index\":99},\"DataSignIn\":{\"IsGarbageGuide\":true,\"Day\":1},\"DataUser\":{\"Money\":1000000},\"DataExtension\":{\"Level\":2,\"Guide\":2}}");
        // Sign-in time and the time module's LastDate are both set to now, so the launch counts
        // today as already seen.
        save["DataSignIn"]["Time"] = DateTime.Now;
        save["DataTimeRun"] = new JObject { ["LastDate"] = DateTime.Now.Day };
        // Each top-level key of more replaces the whole module, not single fields: more =
        // {"DataSignIn":{"IsGarbageGuide":true}} leaves DataSignIn without Day and Time.
        foreach (var p in JObject.Parse(more)) save[p.Key] = p.Value;
        LaunchWithSave(save.ToString());
    }

    /// <summary>
    /// Returns the first active T under the canvas, or null when none is open; inactive components
    /// are not searched.
    /// </summary>
    static T Cmp<T>() where T : Component => GameObject.Find("CameraUI/Canvas").GetComponentInChildren<T>();

    static void NewDay()
    {
        // LastDate was set from DateTime.Now.Day, which runs from 1 to 31, so 0 never matches and
        // the next check sees a new day.
        typeof(DataTimeRun).GetField("lastDate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game.DataManager.DataTimeRun, 0);
        Run(5); // the date is checked every 5 s
    }

    /// <summary>
    /// As display text, for comparing with expected strings.
    /// </summary>
    static string Diamonds => Game.DataManager.DataUser.Diamonds.ToString();
    /// <summary>
    /// The per-minute revenue that the wheel's money rewards are multiplied by.
    /// </summary>
    static BigNumber MinuteRevenue => Game.DataManager.DataMap.GetMinuteRevenue(true);

    [Fact]
    public void LevelFiveFetalMonitorUnlocksTheWheelWhoseSpinPaysAndUsesADailySpin()
    {
        // Level 4 plus the LevelUp below reaches level 5, which must turn IsLock true and show the
        // wheel button with 5 spins.
        LaunchPlain("{\"DataFetalMonitorRoom\":{\"Level\":4}}");
        var ui = Find<GameUI>("CameraUI");
        var luck = Game.DataManager.DataLuck;
        Assert.False(luck.IsLock);
        Assert.False(ui.btLuck.gameObject.activeSelf);
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Assert.True(luck.IsLock);
        Assert.True(ui.btLuck.gameObject.activeSelf);
        Assert.Equal("5", ui.luckTimes.text);

        Tap(ui.btLuck);
        var panel = Cmp<LuckPanel>();
        // Cloned snapshots of the balances before the spin, so later changes to the live values do
        // not reach them.
        BigNumber money = Money.Clone(), diamonds = Game.DataManager.DataUser.Diamonds.Clone();
        Tap(panel.btAD);
        panel.btAD.onClick.Invoke(); // a second tap while the wheel turns is ignored
        Run(3);
        // Only one spin is counted despite the double tap: 5 becomes 4, in the data and in the
        // label.
        Assert.Equal(4, luck.Times);
        Assert.Equal("4", ui.luckTimes.text);
        Assert.True(panel.rewardPanel.activeSelf);
        // The sector it stopped on (60° each) is the one paid.
        int sector = (int)Math.Round(panel.luck.eulerAngles.z / 60) % 6;
        JToken info = luck.GetInfo();
        int reward = (int)info["Reward"][sector];
        // Type 1 pays Reward diamonds and leaves money; any other type pays Reward minutes of
        // revenue in money and leaves diamonds.
        if ((int)info["Type"][sector] == 1)
        {
            Assert.Equal(money.ToString(), Money.ToString());
            Assert.Equal(diamonds.Add(reward).ToString(), Diamonds);
        }
        else
        {
            Assert.Equal(diamonds.ToString(), Diamonds);
            Assert.Equal(money.Add(MinuteRevenue.Clone().Multi(reward)).ToString(), Money.ToString());
        }
        Tap(panel.btReward);
        Assert.False(panel.rewardPanel.activeSelf);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void TheWheelDrawsByWeightAndHidesItsSpinWhenNoneAreLeft()
    {
        // One spin left, so a single spin empties the day's count.
        LaunchPlain("{\"DataLuck\":{\"IsLock\":true,\"Times\":1}}");
        // Sectors by TypeWeight [25,25,15,20,5,10], each drawn by its share of the 100.
        var counts = new int[6];
        // Over 20,000 draws, counts[i] / 200 is the percentage drawn; with 1.5 points of slack,
        // weight 5 must land between 700 and 1,300 draws.
        for (int i = 0; i < 20000; i++) counts[Game.MyUtils.Tools.GetRandomId()]++;
        int[] weights = { 25, 25, 15, 20, 5, 10 };
        for (int i = 0; i < 6; i++) Assert.InRange(counts[i] / 200.0, weights[i] - 1.5, weights[i] + 1.5);
        // A sector of weight 0 is never drawn, the first no more than the others.
        var typeWeight = (JArray)Game.DataManager.DataLuck.GetInfo()["TypeWeight"];
        // The config array is edited in place and put back below, so later draws use the usual
        // weights again.
        typeWeight[0] = 0;
        Assert.DoesNotContain(0, Enumerable.Range(0, 2000).Select(i => Game.MyUtils.Tools.GetRandomId()));
        typeWeight[0] = 25;

        var ui = Find<GameUI>("CameraUI");
        Tap(ui.btLuck);
        var panel = Cmp<LuckPanel>();
        Tap(panel.btAD);
        Run(3);
        Assert.Equal(0, Game.DataManager.DataLuck.Times);
        Assert.False(panel.btAD.gameObject.activeSelf); // no spin left today
        // The spin-count badge's parent is hidden as well once the count is 0.
        Assert.False(ui.luckTimes.transform.parent.gameObject.activeSelf);
        Tap(panel.btQuit);
        // Unity's null check: closing destroys the panel rather than hiding it.
        Assert.True(panel == null);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void AVenuePanelMovedOnToTheNextVenueNoLongerHearsThePreviousOne()
    {
        // Only FetalMonitorRoom and Yoga are unlocked, so Next from the first venue lands on Yoga.
        LaunchPlain("{\"DataMap\":{\"LockInfo\":{\"FetalMonitorRoom\":true,\"Yoga\":true,\"DeliveryRoom\":false,\"Restaurant\":false,\"PostpartumRepairRoom\":false}}}");
        Find<BuildFetalMonitorRoom>("ModelClick/FetalMonitorRoom").OnModelClick();
        Run(2);
        var panel = Cmp<VenuePanel>();
        Transform window = panel.transform.Find("window");
        // Counts active clones directly under window; pooled texts stay there as children but go
        // inactive once done.
        int Shown() => window.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)") && t.gameObject.activeSelf); // the pooled level-up texts
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Assert.Equal(1, Shown()); // the level-up text rises
        // Two seconds let the rising text finish and go back to the pool.
        Run(2);
        Assert.Equal(0, Shown());

        Tap(panel.btNext);
        Assert.Equal(Game.MyUtils.Config.BaseValue["venueName"]["Yoga"].ToString(), panel.venueName.text);
        // After Next, a level-up of the previous venue must show nothing, while one of the shown
        // venue shows one text.
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Assert.Equal(0, Shown());
        Game.DataManager.DataYoga.LevelUp();
        Assert.Equal(1, Shown());
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void TheSignInButtonOpensTheDaysRewardWhichPaysOnceADay()
    {
        // DataSignIn is replaced without Day or Time, so the claim button must be offered.
        LaunchPlain("{\"DataSignIn\":{\"IsGarbageGuide\":true}}");
        var ui = Find<GameUI>("CameraUI");
        var sign = Game.DataManager.DataSignIn;
        Tap(ui.btSignIn);
        var panel = Cmp<SignInPanel>();
        Assert.True(panel.btGet.gameObject.activeSelf);
        Tap(panel.btGet);
        Run(1);
        Assert.Equal("20", Diamonds); // day 1: 20 diamonds
        Assert.Equal(1, sign.Day);
        // Claiming closes the panel, either destroying or hiding it.
        Assert.True(panel == null || !panel.gameObject.activeSelf);

        // Once claimed today, the button is hidden and a close claims nothing.
        Tap(ui.btSignIn);
        panel = Cmp<SignInPanel>();
        Assert.False(panel.btGet.gameObject.activeSelf);
        Tap(panel.btQuit);
        Run(1);
        Assert.Equal(1, sign.Day);
        Assert.Equal("20", Diamonds);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void SignInDaysGiveTheStatueAndFlowAndANewDayOpensThePanel()
    {
        // DataSignIn is replaced with Day 1 and no Time, so the forced new day finds the day
        // unclaimed.
        LaunchPlain("{\"DataSignIn\":{\"IsGarbageGuide\":true,\"Day\":1}}");
        var sign = Game.DataManager.DataSignIn;
        // The statue is in the map from the start, hidden until the day 2 reward.
        GameObject statue = Find<Map>("map").diaoxiang;
        Assert.False(statue.activeSelf);
        // Revenue before the claim, to check the doubling against.
        BigNumber revenue = MinuteRevenue.Clone();
        NewDay(); // not claimed today: the panel opens by itself
        var panel = Cmp<SignInPanel>();
        Assert.NotNull(panel);
        panel.btGet.onClick.Invoke();
        Run(1);
        // Day 2: the golden statue is built on the map and doubles revenue.
        Assert.True(sign.IsProfit);
        Assert.Equal(revenue.Multi(2).ToString(), MinuteRevenue.ToString());
        Assert.True(statue.activeSelf);
        // The confirmation text appears in OtherPanel's desc.
        Assert.Equal("建造成功", Cmp<OtherPanel>().desc.text);
        Assert.Equal(2, sign.Day);
        Assert.Equal(0, Host.ExceptionCount);

        // Day 4: +30 % flow.
        LaunchPlain("{\"DataSignIn\":{\"IsGarbageGuide\":true,\"Day\":3}}");
        // The second LaunchPlain starts from a fresh save, so the live DataSignIn must be fetched
        // again.
        sign = Game.DataManager.DataSignIn;
        float flow = Game.FormulaUtils.GetFirstflow();
        Tap(Find<GameUI>("CameraUI").btSignIn);
        Tap(Cmp<SignInPanel>().btGet);
        Assert.True(sign.IsFlow);
        // Floats are compared to 3 decimal places.
        Assert.Equal(flow * 1.3f, Game.FormulaUtils.GetFirstflow(), 3);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void PropagandaLevelsRaiseTheFlowAndACampaignAddsItsEffectWhileItRuns()
    {
        LaunchPlain();
        Tap(Find<GameUI>("CameraUI").btBuild);
        var manage = Cmp<ManagePanel>();
        // Switches the manage panel to its second tab, which holds propagatePanel.
        manage.toggleManger.ToggleChanged(1);
        Run(1);
        var panel = manage.propagatePanel;
        var data = Game.DataManager.DataPropaganda;
        float flow = Game.FormulaUtils.GetFirstflow();
        BigNumber money = Money.Clone();
        Tap(panel.btUp);
        Assert.Equal(2, data.Level);
        // Level 1 to 2 costs 500 and lifts the flow to 1.1 times its start value.
        Assert.Equal(money.Sub(500).ToString(), Money.ToString());
        Assert.Equal(flow * 1.1f, Game.FormulaUtils.GetFirstflow(), 3);

        // Tab 0 of the propaganda panel selects the first campaign, priced by GetActivityUse(0).
        panel.toggleManger.ToggleChanged(0);
        BigNumber price = Game.FormulaUtils.GetActivityUse(0);
        money = Money.Clone();
        Tap(panel.btPublicity);
        Assert.Equal(money.Sub(price).ToString(), Money.ToString());
        Assert.Equal(0, data.ActivityIndex);
        // With level 2 and the running campaign together, the flow is 1.3 times the value taken
        // before the level-up.
        Assert.Equal(flow * 1.3f, Game.FormulaUtils.GetFirstflow(), 3);
        PassSeconds(3);
        // Three seconds into the campaign, ActivityTime must sit between 290 and 298.
        Assert.InRange(data.ActivityTime, 290, 298);

        // Without the money, a level up changes nothing.
        Game.DataManager.DataUser.SubMoney(Money.Clone());
        Tap(panel.btUp);
        Assert.Equal(2, data.Level);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void TheInvestorBuffIsOfferedAfterItsCoolDownAndPaysFiveMinutesOfRevenue()
    {
        LaunchPlain();
        // No buff item at start; one is offered within a 62-second wait.
        Assert.Null(Cmp<BuffItem>());
        PassSeconds(62);
        var item = Cmp<BuffItem>();
        Assert.NotNull(item);
        Tap(item.but);
        var panel = Cmp<BuffPanel>();
        // Five minutes of revenue, computed before the tap.
        BigNumber pay = Game.DataManager.DataMap.GetMinuteRevenue().Clone().Multi(5);
        BigNumber money = Money.Clone();
        Tap(panel.btAD);
        Assert.Equal(money.Add(pay).ToString(), Money.ToString());
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    /// <summary>
    /// Reads each BuffItem's private index by reflection and returns the first match, or null; here
    /// 1 is the investor, 2 painless delivery and 3 the special car.
    /// </summary>
    static BuffItem Offered(int index) => GameObject.Find("CameraUI/Canvas").GetComponentsInChildren<BuffItem>()
        .FirstOrDefault(b => (int)typeof(BuffItem).GetField("index", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(b) == index);

    [Fact]
    public void PainlessDeliveryCountsDownAndTheSpecialCarDoublesTheFlowWhileTheyLast()
    {
        LaunchPlain();
        var buffs = Game.DataManager.DataBuff;
        // At 91 s the investor's item has expired and item 2 is on offer.
        PassSeconds(91);
        Assert.Null(Offered(1)); // the investor went untaken: its item is gone after BuffBtnExisTime
        Tap(Offered(2).but);
        Tap(Cmp<BuffPanel>().btAD);
        PassSeconds(2);
        // Duration counts up from the claim: about 2 s after the ad, with a second of slack either
        // way.
        Assert.InRange(buffs.GetBuff(2).Duration, 1, 3);
        var timer = Cmp<BuffTimeItem>();
        Assert.True(timer.PainlessDelivery.activeSelf);
        // The timer shows what is left of 60 s, so Duration 2 must show the text for 58.
        Assert.Equal(Game.MyUtils.Tools.FormatIntToStringDate(60 - buffs.GetBuff(2).Duration), timer.time.text);

        float flow = Game.FormulaUtils.GetFirstflow();
        PassSeconds(29);
        Tap(Offered(3).but);
        Tap(Cmp<BuffPanel>().btAD);
        PassSeconds(1);
        // The car doubles the flow measured just before it was taken.
        Assert.Equal(flow * 2, Game.FormulaUtils.GetFirstflow(), 3);

        PassSeconds(30); // painless delivery's 60 s are over
        Assert.Equal(0, buffs.GetBuff(2).Duration);
        // The painless-delivery timer item is destroyed once its time ends.
        Assert.True(timer == null);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void TheTaskItemShowsProgressAndItsClaimPaysAndMovesToTheNextTask()
    {
        // Level 11 with task 1 asking for level 12, so one LevelUp completes it.
        LaunchPlain("{\"DataFetalMonitorRoom\":{\"Level\":11}}");
        var tasks = Game.DataManager.DataTask;
        Assert.Equal(1, tasks.MainIndex); // FetalMonitorRoom to level 12, 300 money
        var item = Cmp<TaskItem>();
        // Progress is the current level over the target: 11 / 12.
        Assert.Equal(11f / 12, item.progressbar.Value, 3);
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Assert.True(item.ok.activeSelf);
        Tap(item.but);
        var panel = Cmp<TaskPanel>();
        BigNumber money = Money.Clone();
        Tap(panel.btGet);
        Run(1);
        Assert.Equal(money.Add(300).ToString(), Money.ToString());
        Assert.Equal(2, tasks.MainIndex);
        // Claiming destroys the item; the next task gets a new one.
        Assert.True(item == null);

        // The finished task's item is gone: the venue's next level reaches only the new item.
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Run(1);
        var next = Cmp<TaskItem>();
        Assert.NotNull(next);
        Assert.Equal(1f / 3, next.progressbar.Value, 3); // the ward to level 3
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void SignInsYogaDoesTheBuildTaskWhoseAdClaimPaysDoubleAndACloseClaimsNothing()
    {
        // Task 3 with 0 of 1 done, and sign-in on day 6, so the next claim is day 7.
        LaunchPlain("{\"DataSignIn\":{\"IsGarbageGuide\":true,\"Day\":6},\"DataTask\":{\"MainIndex\":3,\"Task\":{\"NowVal\":0,\"MaxVal\":1,\"Index\":3}}}");
        var tasks = Game.DataManager.DataTask;
        Assert.False(Cmp<TaskItem>().ok.activeSelf);
        Tap(Find<GameUI>("CameraUI").btSignIn);
        Tap(Cmp<SignInPanel>().btGet); // day 7: Yoga opens, at full capacity
        Run(1);
        Assert.True(Game.DataManager.DataMap.LockInfo["Yoga"]);
        var item = Cmp<TaskItem>();
        Assert.True(item.ok.activeSelf);
        Tap(item.but);
        Tap(Cmp<TaskPanel>().btAD);
        Run(1);
        Assert.Equal("40", Diamonds); // 20 diamonds, twice
        Assert.Equal(4, tasks.MainIndex);

        // Yoga's capacity task is done already; closing its panel with ✕ completes it for nothing.
        item = Cmp<TaskItem>();
        // The next task's item is created already complete.
        Assert.True(item.ok.activeSelf);
        Tap(item.but);
        BigNumber money = Money.Clone();
        Tap(Cmp<TaskPanel>().btQuit);
        Run(1);
        // Closing pays nothing yet still advances MainIndex from 4 to 5.
        Assert.Equal(money.ToString(), Money.ToString());
        Assert.Equal(5, tasks.MainIndex);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }
}
