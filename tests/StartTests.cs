/*
 * Covers launch and saving on the real scene sequence, plus the number and clock rules the start
 * depends on. Launcher drives a run that starts without a save; Host.Quit writes the save to
 * PlayerPrefs under MySys.DataKey and Save reads it back as JSON, so saved fields are only checked
 * after a quit. The other tests cover BigNumber's arithmetic and unit text, and how DataTimeRun
 * treats a last time that lies in the future.
 */
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start: launch, new game, the clock, the save, and the rules the start rests on.</summary>
public class StartTests : GameTest
{
    /// <summary>
    /// Parses the save written by the last quit.
    /// </summary>
    static JObject Save() => JObject.Parse(PlayerPrefs.GetString(MySys.DataKey));

    [Fact]
    public void FirstLaunchMakesANewGameThatQuitSavesAndASecondLaunchLoads()
    {
        Launcher.Launch();
        // Scene 0 comes first; the clock must not run before the game scene is active.
        Launcher.Run(0.5f);
        Assert.Equal(0, Host.ActiveScene);
        Assert.False(Game.DataManager.DataTimeRun.Run);

        Launcher.Run(2);
        Assert.Equal(1, Host.ActiveScene);
        var data = Game.DataManager;
        BigNumber initial = (BigNumber)Game.MyUtils.Config.BaseValue["Initialmoney"];
        Assert.Equal(initial.ToString(), data.DataUser.Money.ToString());
        // A new game has only FetalMonitorRoom unlocked.
        Assert.Equal(new[] { "FetalMonitorRoom" }, data.DataMap.LockInfo.Where(p => p.Value).Select(p => p.Key));
        Assert.Equal(16, data.PlayId.Length);
        Assert.True(data.DataGuide.IsGuide);
        Assert.Equal(1, data.DataGuide.Index);

        // GestureControl set the camera, so the clock runs and a second passing is ticked away.
        Assert.NotNull(Game.m_Camera);
        Assert.True(data.DataTimeRun.Run);
        // Only a non-decreasing LastTime is required after the second passes.
        long before = data.DataTimeRun.LastTime;
        PassSeconds(1);
        Assert.True(data.DataTimeRun.LastTime >= before);

        Host.Quit();
        JObject first = Save();
        Assert.Equal(1, (int)first["Saveversion"]);
        Assert.Equal(data.PlayId, (string)first["PlayId"]);
        string playId = data.PlayId;
        Assert.Equal(0, Host.ExceptionCount);

        data.DataUser.AddMoney(1234);
        string money = data.DataUser.Money.ToString();
        Host.Quit();

        // The relaunch must load the saved PlayId and money rather than start a new game.
        Launcher.Launch();
        Launcher.Run(2);
        Assert.Equal(playId, Game.DataManager.PlayId);
        Assert.Equal(money, Game.DataManager.DataUser.Money.ToString());
        Host.Quit();
        // Saveversion went 1, then 2 at the second quit, then 3 here: each quit raises it, across
        // launches too.
        Assert.Equal(3, (int)Save()["Saveversion"]);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheBackKeyQuitsTheRunningGameWhichSaves()
    {
        Launch();
        // No save exists before the back key is pressed.
        Assert.False(PlayerPrefs.HasKey(MySys.DataKey));
        int frame = Time.frameCount;
        Input.SetKeyDown(KeyCode.Escape);
        // The frame count shows that after the Escape frame no further frame ran, though 60 s of
        // real time were allowed.
        Launcher.RunRealTime(60);
        Assert.Equal(frame + 1, Time.frameCount);
        Assert.Equal(Game.DataManager.PlayId, (string)Save()["PlayId"]);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void BigNumberArithmeticComparesAndShowsTheConfigUnits()
    {
        Launch();
        BigNumber n = (BigNumber)1500;
        Assert.Equal("1.50K", n.ToString());
        // 1500 × 1000 + 500000 = 2,000,000, shown as 2M with no decimals, while 1.50K and 1.25K
        // keep two.
        Assert.Equal("2M", ((BigNumber)1500).Multi(1000).Add(500000).ToString());
        Assert.Equal("1.25K", ((BigNumber)1500).Sub(250).ToString());
        Assert.Equal("750", ((BigNumber)1500).Div(2).ToString());
        Assert.True(((BigNumber)1500).Greater(1499));
        // Greater is strict: equal values give false.
        Assert.False(((BigNumber)1500).Greater(1500));
        Assert.True(((BigNumber)3).Less((BigNumber)3e9));
        Assert.Equal("3B", ((BigNumber)3e9).ToString());
        // A value from the config: a plain number or the saved {N, Exp} form.
        Assert.Equal("2.50M", ((BigNumber)JToken.Parse("{\"N\":2.5,\"Exp\":6}")).ToString());
        Assert.Equal("800", ((BigNumber)JToken.Parse("800")).ToString());
    }

    [Fact]
    public void AClockSetBackInTimeResetsWithoutATick()
    {
        Launch();
        // The clock is unix time in milliseconds, whatever zone the device is in.
        string zone = System.Environment.GetEnvironmentVariable("TZ");
        System.Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
        System.TimeZoneInfo.ClearCachedData();
        try { Assert.InRange(Game.MyUtils.Tools.GetTimeLikeJS() - System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -1000, 1000); }
        finally { System.Environment.SetEnvironmentVariable("TZ", zone); System.TimeZoneInfo.ClearCachedData(); }
        var clock = Game.DataManager.DataTimeRun;
        int ticks = 0;
        clock.On(DataTimeRun.EventType.TICKING, t => ticks++);
        FieldInfo lastTime = typeof(DataTimeRun).GetField("lastTime", BindingFlags.Instance | BindingFlags.NonPublic);
        long now = Game.MyUtils.Tools.GetTimeLikeJS();
        // LastTime is pushed an hour ahead, as if the device clock had been set back.
        lastTime.SetValue(clock, now + 3600 * 1000L);

        // The tick finds now earlier than lastTime and resets it to about now without firing
        // TICKING.
        clock.RunTick();
        Assert.Equal(0, ticks);
        Assert.InRange(clock.LastTime, now, now + 60 * 1000L);

        // With lastTime 5 s in the past, the next tick is an ordinary forward one and fires once.
        lastTime.SetValue(clock, clock.LastTime - 5000);
        clock.RunTick();
        Assert.Equal(1, ticks);
    }
}
