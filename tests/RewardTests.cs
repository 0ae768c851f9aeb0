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
    /// <summary>A returning player past the guides, signed in on day 1 today, today already seen; <paramref name="more"/> adds or overrides modules.</summary>
    void LaunchPlain(string more = "{}")
    {
        var save = JObject.Parse("{\"DataGuide\":{\"IsGuide\":false,\"Index\":99},\"DataSignIn\":{\"IsGarbageGuide\":true,\"Day\":1},\"DataUser\":{\"Money\":1000000}}");
        save["DataSignIn"]["Time"] = DateTime.Now;
        save["DataTimeRun"] = new JObject { ["LastDate"] = DateTime.Now.Day };
        foreach (var p in JObject.Parse(more)) save[p.Key] = p.Value;
        LaunchWithSave(save.ToString());
    }

    static T Cmp<T>() where T : Component => GameObject.Find("CameraUI/Canvas").GetComponentInChildren<T>();

    static void NewDay()
    {
        typeof(DataTimeRun).GetField("lastDate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game.DataManager.DataTimeRun, 0);
        Run(5); // the date is checked every 5 s
    }

    static string Diamonds => Game.DataManager.DataUser.Diamonds.ToString();
    static BigNumber MinuteRevenue => Game.DataManager.DataMap.GetMinuteRevenue(true);

    [Fact]
    public void LevelFiveFetalMonitorUnlocksTheWheelWhoseSpinPaysAndUsesADailySpin()
    {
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
        BigNumber money = Money.Clone(), diamonds = Game.DataManager.DataUser.Diamonds.Clone();
        Tap(panel.btAD);
        panel.btAD.onClick.Invoke(); // a second tap while the wheel turns is ignored
        Run(3);
        Assert.Equal(4, luck.Times);
        Assert.Equal("4", ui.luckTimes.text);
        Assert.True(panel.rewardPanel.activeSelf);
        // The sector it stopped on (60° each) is the one paid.
        int sector = (int)Math.Round(panel.luck.eulerAngles.z / 60) % 6;
        JToken info = luck.GetInfo();
        int reward = (int)info["Reward"][sector];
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

        NewDay();
        Assert.Equal(5, luck.Times);
        Assert.Equal("5", ui.luckTimes.text);
        Assert.True(Host.ExceptionCount == 0, string.Join("\n", Host.Exceptions));
    }
}
