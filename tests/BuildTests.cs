using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

/// <summary>Building and upgrading the hospital: departments, venues, ward, WC, gates, floors.</summary>
public class BuildTests : GameTest
{
    readonly ITestOutputHelper o;
    public BuildTests(ITestOutputHelper o) { this.o = o; }
    static JObject Save() => JObject.Parse(PlayerPrefs.GetString(MySys.DataKey));
    static DataManagerClass Data => Game.DataManager;
    static readonly string[] Venues = { "FetalMonitorRoom", "Yoga", "DeliveryRoom", "Restaurant", "PostpartumRepairRoom" };
    const string AllOpen = ",\"DataMap\":{\"LockInfo\":{\"FetalMonitorRoom\":true,\"Yoga\":true,\"DeliveryRoom\":true,\"Restaurant\":true,\"PostpartumRepairRoom\":true}}";
    const string Floor2 = ",\"DataExtension\":{\"Level\":2,\"Guide\":2}";

    /// <summary>A returning player past the novice guide, with this money, 1000 diamonds and these other saved modules.</summary>
    void LaunchReturning(double money, string more = "")
        => LaunchWithSave("{\"DataGuide\":{\"IsGuide\":false,\"Index\":99},\"DataUser\":{\"Money\":" + money + ",\"Diamonds\":1000}" + more + "}");

    /// <summary>Quits (the game saves) and launches again from that save.</summary>
    void Restart() { Host.Quit(); Launch(); }

    static void Click(string model) { GameObject.Find("ModelClick/" + model).GetComponent<ModelClick>().OnModelClick(); Run(2); }

    /// <summary>The panel of this type open under the canvas, or null.</summary>
    static T Open<T>() where T : Component => GameObject.Find(MySys.CanvasNodePath).GetComponentsInChildren<T>().FirstOrDefault();

    void NoExceptions()
    {
        foreach (var e in Host.Exceptions) o.WriteLine(e.ToString());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void BuildYogaFromTheHudThenTheDeliveryRoomFromItsModel()
    {
        LaunchReturning(15000);
        Assert.Equal(1, Data.DataVending.Num);
        Tap(Find<GameUI>("CameraUI").btBuild);
        var manage = Open<ManagePanel>();
        BuildItem Item(string id) => manage.buildPanel.GetComponentsInChildren<BuildItem>(true).First(i => i.GetId() == id);
        // Only the first unbuilt one has a button; floors not yet reached show their tip.
        Assert.True(Item("Yoga").btBuild.gameObject.activeSelf);
        Assert.False(Item("DeliveryRoom").btBuild.gameObject.activeSelf);
        Assert.False(Item("Restaurant").btBuild.gameObject.activeSelf);
        Assert.True(Item("Restaurant").tipsPanel.activeSelf);

        Tap(Item("Yoga").btBuild);
        Run(1);
        Assert.Equal("14K", Money.ToString());
        Assert.True(Data.DataMap.LockInfo["Yoga"]);
        Assert.True(Data.DataLive.IsLock);
        Assert.Equal(1, Data.DataVending.Num);          // two open: even, no machine
        Assert.False(manage.gameObject.activeSelf);
        var yoga = Find<BuildYoga>("ModelClick/Yoga");
        Assert.True(yoga.unlock.activeSelf);
        Assert.False(yoga.Lock.activeSelf);
        Assert.Contains("Event(s002)", Umeng.Analytics.Calls);

        // A locked model opens the build tab; the third department is the second machine.
        Click("DeliveryRoom");
        Assert.True(manage.gameObject.activeSelf && manage.buildPanel.gameObject.activeSelf);
        Tap(Item("DeliveryRoom").btBuild);
        Assert.Equal("4K", Money.ToString());
        Assert.True(Data.DataMap.LockInfo["DeliveryRoom"]);
        Assert.Equal(2, Data.DataVending.Num);
        Run(3);

        Restart();
        Assert.Equal(new[] { "FetalMonitorRoom", "Yoga", "DeliveryRoom" }, Data.DataMap.LockInfo.Where(p => p.Value).Select(p => p.Key));
        Assert.Equal(2, Data.DataVending.Num);
        Assert.True(Find<BuildDeliveryRoom>("ModelClick/DeliveryRoom").unlock.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void EachVenueLevelsUpAddsSeatsAndSpeedsUpThroughItsPanel()
    {
        LaunchReturning(1e7, AllOpen + Floor2);
        foreach (string id in Venues)
        {
            VenueBase data = Data.GetData(id);
            Click(id);
            var panel = Open<VenuePanel>();
            Assert.NotNull(panel);
            Assert.Equal(Game.MyUtils.Config.BaseValue["venueName"][id].ToString(), panel.venueName.text);
            string revenue = panel.minuteRevenue.text;
            LevelPanel lv = panel.levelPanel;

            // Level up until the next seat's level is reached, each tap paying that level's price.
            int useLevel = (int)data.GetCapacityInfo()["UseLevel"];
            Assert.False(lv.btAdd.interactable);
            while (data.Level < useLevel)
            {
                BigNumber before = Money.Clone(), price = (BigNumber)data.GetLevelInfo()["UpgradePrice"];
                long level = data.Level;
                Tap(lv.btUp);
                Assert.Equal(level + 1, data.Level);
                Assert.Equal(before.Sub(price).ToString(), Money.ToString());
            }
            Assert.Equal("等级" + data.Level, lv.level.text);
            Assert.NotEqual(revenue, panel.minuteRevenue.text);

            int seats = (int)data.GetCapacityInfo()["Num"];
            Assert.True(lv.btAdd.interactable);
            Tap(lv.btAdd);
            Assert.Equal(2, data.CapacityLevel);
            Assert.True((int)data.GetCapacityInfo()["Num"] > seats);

            float time = (float)data.GetTimeConsumeInfo()["Time"];
            Tap(lv.btPromote);
            Assert.Equal(2, data.TimeConsumeLevel);
            Assert.True((float)data.GetTimeConsumeInfo()["Time"] < time);
            Assert.Equal(((float)data.GetTimeConsumeInfo()["Time"]).ToString("f2") + "秒", lv.time.text);
            Assert.Equal(data.GetMinuteRevenue(id).ToString(2) + "/分钟", panel.minuteRevenue.text);

            // Previous/next: the first venue has none before it, the last none after it.
            Assert.Equal(id != Venues[0], panel.btPrevious.interactable);
            Assert.Equal(id != Venues[4], panel.btNext.interactable);
            Tap(panel.btQuit);
            Assert.False(panel.gameObject.activeSelf);
        }
        var seen = Venues.Select(v => Data.GetData(v).Level).ToArray();

        // Next moves the open panel on to the next venue.
        Click("FetalMonitorRoom");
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
}
