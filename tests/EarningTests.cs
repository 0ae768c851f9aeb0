using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EarningTests : GameTest
{
    const string Played = """{"DataGuide":{"IsGuide":false,"Index":99},"DataSignIn":{"IsGarbageGuide":true}}""";
    readonly ITestOutputHelper o;
    public EarningTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        LaunchWithSave(Played);
        o.WriteLine("launch " + sw.ElapsedMilliseconds);
        o.WriteLine("money " + Money.ToString() + " min " + Game.DataManager.DataMap.GetMinuteRevenue(true).ToString() + " vend " + Game.DataManager.DataVending.Num);
        PassSeconds(31);
        o.WriteLine("pass " + sw.ElapsedMilliseconds);
        var spots = GameObject.Find("OtherRoute/GarbageSpot").GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("laji")).ToList();
        o.WriteLine("garbage " + spots.Count);
        var m0 = Money.ToString();
        spots[0].GetComponent<Garbage>().OnClick();
        Run(3);
        o.WriteLine("money " + m0 + " -> " + Money.ToString());
        // vending
        var v = GameObject.Find("CameraUI/Canvas/TipsPanel").GetComponentsInChildren<VendingMoney>();
        o.WriteLine("vm " + v.Length + " info " + string.Join(",", Game.DataManager.DataVending.Info));
        o.WriteLine(string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void ExploreOffline()
    {
        LaunchWithSave(Played);
        Host.Quit();
        var save = JObject.Parse(PlayerPrefs.GetString(MySys.DataKey));
        save["DataTimeRun"]["LastTime"] = (long)save["DataTimeRun"]["LastTime"] - 3600 * 1000L;
        PlayerPrefs.SetString(MySys.DataKey, save.ToString());
        Launch();
        var p = GameObject.Find("CameraUI/Canvas").GetComponentsInChildren<OfflinePanel>();
        o.WriteLine("panels " + p.Length + " " + p[0].rewardNum.text + " " + p[0].time.text + " " + p[0].desc.text + " money " + Money.ToString());
        Tap(p[0].btQuit);
        o.WriteLine("money " + Money.ToString());
        o.WriteLine(string.Join("\n", Host.Exceptions));
    }

    [Fact]
    public void ExploreLive()
    {
        LaunchWithSave("""{"DataGuide":{"IsGuide":false,"Index":99},"DataSignIn":{"IsGarbageGuide":true},"DataMap":{"LockInfo":{"FetalMonitorRoom":true,"Yoga":true,"DeliveryRoom":false,"Restaurant":false,"PostpartumRepairRoom":false}},"DataLive":{"IsLock":true,"StarsNum":9,"IsFirstOpen":true}}""");
        var live = Find<Live>("CameraUI/Canvas/otherPanel/Live");
        o.WriteLine("live active " + live.gameObject.activeInHierarchy + " min " + Game.DataManager.DataMap.GetMinuteRevenue(true).ToString());
        PassSeconds(31);
        var stars = GameObject.Find("map/map(clone)").GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("stars")).ToList();
        o.WriteLine("stars " + stars.Count);
        stars[0].GetComponent<Stars>().AddStars();
        Run(2);
        o.WriteLine("num " + Game.DataManager.DataLive.StarsNum + " " + live.desc.text);
        Tap(live.GetComponent<ButtonMove>());
        var lm = Find<ViewerList>("ViewerList").LiveList;
        o.WriteLine("active " + string.Join(",", lm.Select(l => l.gameObject.activeSelf)));
        o.WriteLine("lm " + lm.Count + " stars " + Game.DataManager.DataLive.StarsNum + " " + live.desc.text);
        var m0 = Money.ToString();
        lm[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Run(3);
        o.WriteLine("money " + m0 + " -> " + Money.ToString());
        PassSeconds(61);
        var lp = GameObject.Find("CameraUI/Canvas").GetComponentsInChildren<LivePanel>();
        o.WriteLine("lp " + lp.Length + " " + lp[0].moneyNum.text);
        m0 = Money.ToString();
        Tap(lp[0].btAD);
        o.WriteLine("money " + m0 + " -> " + Money.ToString());
        o.WriteLine(string.Join("\n", Host.Exceptions));
    }
}
