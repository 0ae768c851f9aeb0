using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Statistics, settings and sound, the HUD, the camera, the day change, save and analytics, the
/// Helper, the SDK demo menu; and the rules they rest on.
/// </summary>
public class HudTests : GameTest
{
    /// <summary>A returning player past the novice guide, with the money and save parts given.</summary>
    static string Played(string money = "100000", string more = "") =>
        "{\"DataGuide\":{\"IsGuide\":false,\"Index\":100},\"DataUser\":{\"Money\":" + money + "}" + more + "}";

    const string YogaOpen = ",\"DataMap\":{\"LockInfo\":{\"FetalMonitorRoom\":true,\"Yoga\":true,\"DeliveryRoom\":false,\"Restaurant\":false,\"PostpartumRepairRoom\":false}}";

    static JObject Save() => JObject.Parse(PlayerPrefs.GetString(MySys.DataKey));
    static GameUI UI => Find<GameUI>("CameraUI");
    static GestureControl Gesture => Camera.main.GetComponent<GestureControl>();
    static T Panel<T>(string name) where T : Component => GameObject.Find("Canvas/" + name + "(Clone)")?.GetComponent<T>();
    static Vector3 VenuePos(string key, string venue)
    {
        JToken p = Game.MyUtils.Config.BaseValue[key][venue]["pos"];
        return new Vector3((float)p["x"], (float)p["y"], (float)p["z"]);
    }
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");
    static StatisticsItem Row(ManagePanel panel, string venue) =>
        panel.statisticsPanel.content.Cast<Transform>().Select(t => t.GetComponent<StatisticsItem>())
            .Single(r => r.venueName.text == (string)Game.MyUtils.Config.BaseValue["venueName"][venue]);

    [Fact]
    public void TheStatisticsTabShowsRevenueFlowAndARowPerOpenVenueWhoseButtonGoesThere()
    {
        LaunchWithSave(Played("100000", YogaOpen + ",\"DataFetalMonitorRoom\":{\"Level\":3}"));
        Tap(UI.btAdimn);
        var panel = Panel<ManagePanel>("ManagePanel");
        var stats = panel.statisticsPanel;
        Assert.True(stats.gameObject.activeSelf);
        Assert.False(panel.buildPanel.gameObject.activeSelf);

        // One row per venue, shown for the open ones: level, total value, profit; Yoga earns most.
        var rows = stats.content.Cast<Transform>().Select(t => t.GetComponent<StatisticsItem>()).ToList();
        Assert.Equal(5, rows.Count);
        Assert.Equal(2, rows.Count(r => r.gameObject.activeSelf));
        StatisticsItem fetal = Row(panel, "FetalMonitorRoom"), yoga = Row(panel, "Yoga");
        Assert.Equal("3", fetal.level.text);
        Assert.Equal("1", yoga.level.text);
        Assert.True(yoga.absorbingGold.activeSelf);
        Assert.True(fetal.meager.activeSelf);
        Assert.False(fetal.absorbingGold.activeSelf || yoga.meager.activeSelf);

        // The venues' revenue is the rows' profits summed; ticket income, flow, capacity, waiting.
        BigNumber sum = Game.DataManager.GetData("FetalMonitorRoom").GetMinuteRevenue("FetalMonitorRoom").Clone()
            .Add(Game.DataManager.GetData("Yoga").GetMinuteRevenue("Yoga"));
        Assert.Equal(sum.ToString(2) + "/分钟", stats.venueProfit.text);
        Assert.Equal(Game.DataManager.GetData("Yoga").GetMinuteRevenue("Yoga").ToString(2), yoga.profit.text);
        Assert.Equal(Game.FormulaUtils.Custom().ToString(2) + "/分钟", stats.ticketProfit.text);
        Assert.Equal(Game.FormulaUtils.GetFirstflow() + "/分钟", stats.flow.text);
        Assert.Equal("3", stats.capacity.text); // 1 place in the monitor room, 2 in yoga
        Assert.Equal(Game.DataManager.DataGate.GetWaitNum().ToString(), stats.people.text);

        // The Yoga row's button: the panel closes and the camera goes to Yoga's exit view.
        Tap(yoga.btGoVenue);
        Assert.False(panel.gameObject.activeSelf);
        Vector3 exit = VenuePos("venuePos", "Yoga") + new Vector3(0, 3, 0);
        Near(exit, Camera.main.transform.position);
        Assert.Equal((float)Game.MyUtils.Config.BaseValue["venuePos"]["Yoga"]["fieldOfView"], Camera.main.fieldOfView);
        Near(exit, Gesture.m_CameraOffset);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void AVenuesTotalValueAddsThePricesOfItsLevelsAndTheRowsFollowLevelAndEarners()
    {
        LaunchWithSave(Played("100000", ",\"DataFetalMonitorRoom\":{\"Level\":3}"));
        var fetal = Game.DataManager.DataFetalMonitorRoom;
        JArray prices = (JArray)Game.MyUtils.Config.FetalMonitorRoom["info"];
        BigNumber Prices(int levels) => prices.Take(levels).Aggregate(new BigNumber(), (sum, row) => sum.Add((BigNumber)row["UpgradePrice"]));
        Assert.Equal(Prices(3).ToString(), fetal.GetTotalValue().ToString());

        Tap(UI.btAdimn);
        var panel = Panel<ManagePanel>("ManagePanel");
        StatisticsItem row = Row(panel, "FetalMonitorRoom");
        Assert.Equal("44", row.value.text);
        // A single open venue is the top earner and no row is marked meager; locked rows are hidden.
        Assert.True(row.absorbingGold.activeSelf);
        Assert.False(row.meager.activeSelf);
        Assert.False(Row(panel, "Yoga").gameObject.activeSelf);
        // Capacity 1 of the largest 3: under 0.6, no marker.
        Assert.False(panel.statisticsPanel.capacityNormal.activeSelf || panel.statisticsPanel.capacitySorry.activeSelf);

        // A level-up while the tab is open redraws the row: level, total, profit.
        fetal.LevelUp();
        Assert.Equal("4", row.level.text);
        Assert.Equal(Prices(4).ToString(2), row.value.text);
        Assert.Equal(fetal.GetMinuteRevenue("FetalMonitorRoom").ToString(2), row.profit.text);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheSettingsSwitchTurnsSoundOffMutingMusicAndEffectsAndTheSaveKeepsIt()
    {
        LaunchWithSave(Played());
        var sound = Find<SoundPanel>("SoundPanel");
        Assert.Same(sound.bgList.transform, sound.mainBg.transform.parent);
        // The first music asked for starts.
        Game.MyUtils.Music.PlayBg("mainBg");
        Assert.True(sound.mainBg.isPlaying);
        Tap(UI.btAdimn);
        var panel = Panel<ManagePanel>("ManagePanel");
        // While it shows, the HUD's other buttons have faded out.
        Assert.Equal(0, GameObject.Find("Canvas/otherPanel").GetComponent<CanvasGroup>().alpha);
        panel.toggleManger.list[3].isOn = true;
        Run(1);
        var settings = panel.settingPanel;
        Assert.True(settings.gameObject.activeSelf);
        Assert.False(panel.statisticsPanel.gameObject.activeSelf);
        Assert.Equal(1, settings.sliderButton.value);

        // A button pressed: its click plays from music/btClick.
        UI.btBuild.OnPointerDown(null);
        UI.btBuild.OnPointerUp(null);
        Run(0.1f);
        AudioSource click = sound.soundList.GetComponentsInChildren<AudioSource>().Single();
        Assert.Equal("btClick", click.clip.name);
        Assert.True(click.isPlaying);
        Assert.False(click.mute);

        // The switch slides to off: the setting goes off, the playing effect and the music mute.
        settings.sliderButton.OnPointerClick(null);
        Run(0.5f);
        Assert.Equal(0, settings.sliderButton.value);
        Assert.False(Game.DataManager.DataSetting.IsSound);
        Assert.True(click.mute);
        Assert.True(sound.mainBg.mute);
        // A switch stopped between its ends changes nothing.
        settings.sliderButton.value = 0.5f;
        settings.sliderButton.OnChange.Invoke();
        Assert.False(Game.DataManager.DataSetting.IsSound);
        Host.Pause(true);
        Assert.False((bool)Save()["DataSetting"]["IsSound"]);
        Assert.Equal(0, Host.ExceptionCount);

        // A returning player: sound stays off and the music starts muted.
        Launcher.Launch();
        Launcher.Run(2);
        Assert.False(Game.DataManager.DataSetting.IsSound);
        Assert.True(Find<SoundPanel>("SoundPanel").mainBg.mute);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void EffectsPlayOnlyWithSoundOnAtTheirVolumeAndGoBackToThePool()
    {
        LaunchWithSave(Played());
        var sound = Find<SoundPanel>("SoundPanel");
        AudioSource[] Playing() => sound.soundList.GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).ToArray();
        Game.MyUtils.Music.PlaySound("SpecialEffects");
        Game.MyUtils.Music.PlaySound("guide1");
        Run(0.1f);
        Assert.Equal(new[] { "SpecialEffects", "guide1" }, Playing().Select(a => a.clip.name));
        Assert.Equal(0.7f, Playing()[0].volume);
        Assert.Equal(1f, Playing()[1].volume);
        // After the clip's length (1 s) the sources stop and wait in the pool; the next reuses one.
        Run(1);
        Assert.Empty(Playing());
        Game.MyUtils.Music.PlaySound("btClose");
        Run(0.1f);
        Assert.Single(Playing());
        Assert.Equal(2, sound.soundList.GetComponentsInChildren<AudioSource>(true).Length);

        // Sound off: nothing more plays; on again: the music is heard.
        Game.DataManager.DataSetting.SetSound(false);
        Run(1);
        Game.MyUtils.Music.PlaySound("btClick");
        Run(0.1f);
        Assert.Empty(Playing());
        Assert.True(sound.mainBg.mute);
        Game.DataManager.DataSetting.SetSound(true);
        Assert.False(sound.mainBg.mute);
        // btClose was muted as it played; the pooled sources play heard again.
        Game.MyUtils.Music.PlaySound("guide1");
        Game.MyUtils.Music.PlaySound("guide2");
        Run(0.1f);
        Assert.Equal(2, Playing().Length);
        Assert.All(Playing(), a => Assert.False(a.mute));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheResourceBarAndTheHintsFollowMoneyAndToastsAndBannersShowTheirText()
    {
        // A notched screen, 60 cut at the bottom and 80 at the top: the bars move down 80.
        Screen.safeArea = new Rect(0, 60, Screen.width, Screen.height - 140);
        try { LaunchWithSave(Played("800")); }
        finally { Screen.safeArea = new Rect(0, 0, Screen.width, Screen.height); }
        var bar = Find<ResourceBar>("Canvas/ResourceBar");
        Assert.Equal(new Vector2(0, -80), bar.GetComponent<RectTransform>().offsetMax);
        Assert.Equal(new Vector2(0, -80), GameObject.Find("Canvas/otherPanel").GetComponent<RectTransform>().offsetMax);
        GameUI ui = UI;
        Assert.Equal("800", bar.moneyNum.text);
        Assert.Equal("0", bar.diamondsNum.text);
        Assert.Equal(Game.DataManager.DataMap.GetMinuteRevenue(true).ToString(2) + "/分钟", bar.speedNum.text);
        // 800 pays for propaganda (500) but not for Yoga (1000) or the extension.
        Assert.True(ui.propagateTips.activeSelf);
        Assert.False(ui.buildTips.activeSelf);
        Assert.False(ui.extensionTips.activeSelf);

        Game.DataManager.DataUser.AddMoney(200);
        Game.DataManager.DataUser.AddDiamonds(3);
        Assert.Equal("1K", bar.moneyNum.text);
        Assert.Equal("3", bar.diamondsNum.text);
        Assert.True(ui.buildTips.activeSelf);
        string speed = bar.speedNum.text;
        Game.DataManager.DataFetalMonitorRoom.LevelUp();
        Assert.NotEqual(speed, bar.speedNum.text);
        Assert.Equal(Game.DataManager.DataMap.GetMinuteRevenue(true).ToString(2) + "/分钟", bar.speedNum.text);

        // Spent: no hint is left.
        Game.DataManager.DataUser.SubMoney(1000);
        Assert.Equal("0", bar.moneyNum.text);
        Assert.False(ui.propagateTips.activeSelf || ui.buildTips.activeSelf || ui.extensionTips.activeSelf);

        // A toast rises and fades out in 2 s; a banner slides in, across and out in 1.5 s.
        Game.MyUtils.Project.LoadTips("toast");
        var banner = (OtherPanel)Game.MyUtils.Cmps.LoadCmp("OtherPanel");
        banner.Show("banner");
        var toast = Panel<TipsPanel>("TipsPanel");
        Assert.Equal("toast", toast.desc.text);
        Assert.Equal("banner", banner.desc.text);
        Run(1);
        Assert.True(toast != null && banner != null);
        Run(1.1f);
        Assert.True(toast == null && banner == null);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheMousePansAndZoomsTheCameraAndAMoveToAVenueIsWhereItCarriesOn()
    {
        LaunchWithSave(Played());
        GestureControl gesture = Gesture;
        Camera camera = Camera.main;
        gesture.useMouse = true;

        // Sent to a venue: its configured place and field of view, kept by the controller.
        Game.MyUtils.Project.GoToVenue("Yoga");
        Run(1);
        Vector3 yoga = VenuePos("venuePos", "Yoga");
        Near(yoga, camera.transform.position);
        Assert.Equal(15, camera.fieldOfView);
        Assert.Equal(15, gesture.fieldOfView);

        // The wheel zooms in from there (0.25 × 20 = 5 degrees) and the hints grow (3 - 10/10).
        Input.SetAxis("Mouse ScrollWheel", 0.25f);
        Run(0.1f);
        Assert.Equal(10, camera.fieldOfView);
        Assert.Equal(2, UI.tipsPanel.localScale.x, 3);

        // A drag of (50, 20) pixels moves the camera back along x and z by 0.002 × 10 per pixel.
        Input.SetMouse(new Vector3(100, 100, 0), true);
        Host.RunFrame(Launcher.FrameTime);
        Input.SetMouse(new Vector3(150, 120, 0), true);
        Host.RunFrame(Launcher.FrameTime);
        Input.SetMouse(new Vector3(150, 120, 0), false);
        Run(0.1f);
        Near(yoga - new Vector3(1, 0, 0.4f), camera.transform.position);
        Near(yoga - new Vector3(1, 0, 0.4f), gesture.m_CameraOffset);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ZoomStaysInItsLimitsTouchesPanAndPinchAndTheMinigameTakesTheCamera()
    {
        LaunchWithSave(Played());
        GestureControl gesture = Gesture;
        Camera camera = Camera.main;
        // The lock view of a venue to build (the other overload's table).
        Game.MyUtils.Project.GoToVenue("Yoga", 1);
        Run(1);
        Vector3 yoga = VenuePos("venueLockPos", "Yoga");
        Near(yoga, gesture.m_CameraOffset);
        Assert.Equal(20, gesture.fieldOfView);

        // Without useMouse the wheel does nothing; with it, the field of view holds at 5 and 40.
        Input.SetAxis("Mouse ScrollWheel", 5);
        Run(0.1f);
        Assert.Equal(20, camera.fieldOfView);
        gesture.useMouse = true;
        Input.SetAxis("Mouse ScrollWheel", 5);
        Run(0.1f);
        Assert.Equal(5, camera.fieldOfView);
        Input.SetAxis("Mouse ScrollWheel", -5);
        Run(0.1f);
        Assert.Equal(40, camera.fieldOfView);
        // Zoomed far out the hints keep their smallest scale.
        Assert.Equal(0.8f, UI.tipsPanel.localScale.x, 3);
        gesture.useMouse = false;

        // One finger pans by its movement; two fingers spreading from 80 to 100 apart zoom in by 1.
        Input.SetTouches(new Touch { deltaPosition = new Vector2(10, 0) });
        Host.RunFrame(Launcher.FrameTime);
        Near(yoga - new Vector3(0.002f * 40 * 10, 0, 0), gesture.m_CameraOffset);
        Input.SetTouches(new Touch { position = new Vector2(0, 0), deltaPosition = new Vector2(-10, 0) },
                         new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(10, 0) });
        Host.RunFrame(Launcher.FrameTime);
        Assert.Equal(39, camera.fieldOfView, 3);
        Input.SetTouches();

        // The delivery minigame holds the camera: no input moves it, and a scripted move leaves
        // the controller's values alone.
        gesture.isMidwifery = true;
        Vector3 offset = gesture.m_CameraOffset;
        Input.SetTouches(new Touch { deltaPosition = new Vector2(10, 0) });
        Run(0.1f);
        Input.SetTouches();
        Game.MyUtils.Tools.MoveCamera(VenuePos("venuePos", "DeliveryRoom"), 15);
        Run(1);
        Near(VenuePos("venuePos", "DeliveryRoom"), camera.transform.position);
        Near(offset, gesture.m_CameraOffset);
        Assert.Equal(39, gesture.fieldOfView, 3);
        Assert.Equal(0, Host.ExceptionCount);
    }

    /// <summary>A player whose last check was yesterday, with the luck spins used up and the sign-in as given.</summary>
    static string Yesterday(string signIn, string guide = "false") =>
        "{\"DataGuide\":{\"IsGuide\":" + guide + ",\"Index\":1},\"DataTimeRun\":{\"LastDate\":" + DateTime.Now.AddDays(-1).Day +
        "},\"DataLuck\":{\"IsLock\":true,\"Times\":0},\"DataSignIn\":" + signIn + "}";

    static string SignedIn(int day, DateTime time) =>
        "{\"Day\":" + day + ",\"IsGarbageGuide\":true,\"Time\":\"" + time.ToString("s") + "\"}";

    [Fact]
    public void ANewDayGivesTheLuckSpinsBackAndOffersTheSignIn()
    {
        LaunchWithSave(Yesterday(SignedIn(2, DateTime.Now.AddDays(-1))));
        Assert.Equal("0", UI.luckTimes.text);
        Assert.False(UI.luckTimes.transform.parent.gameObject.activeSelf);
        Assert.Null(Panel<SignInPanel>("SignInPanel"));

        // The clock checks the date every 5 s.
        Run(5);
        int limit = (int)Game.MyUtils.Config.BaseValue["Lucklimit"];
        Assert.Equal(limit, Game.DataManager.DataLuck.Times);
        Assert.Equal(limit.ToString(), UI.luckTimes.text);
        Assert.True(UI.luckTimes.transform.parent.gameObject.activeSelf);
        Assert.NotNull(Panel<SignInPanel>("SignInPanel"));
        Host.Quit();
        Assert.Equal(DateTime.Now.Day, (int)Save()["DataTimeRun"]["LastDate"]);
        Assert.Equal(limit, (int)Save()["DataLuck"]["Times"]);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheSignInIsOfferedOnlyAfterTheGuidesOncePerDayForSevenDays()
    {
        // Same day: nothing changes.
        LaunchWithSave(Yesterday(SignedIn(2, DateTime.Now.AddDays(-1))).Replace("\"LastDate\":" + DateTime.Now.AddDays(-1).Day, "\"LastDate\":" + DateTime.Now.Day));
        Run(6);
        Assert.Equal(0, Game.DataManager.DataLuck.Times);
        Assert.Null(Panel<SignInPanel>("SignInPanel"));

        // A new day, but: signed in already today; all seven days claimed; garbage guide not yet
        // done; the novice guide still running. The spins come back; no sign-in.
        foreach (string save in new[] {
            Yesterday(SignedIn(2, DateTime.Now)),
            Yesterday(SignedIn(7, DateTime.Now.AddDays(-1))),
            Yesterday("{\"Day\":2}"),
            Yesterday(SignedIn(2, DateTime.Now.AddDays(-1)), "true") })
        {
            LaunchWithSave(save);
            Run(6);
            Assert.Equal((int)Game.MyUtils.Config.BaseValue["Lucklimit"], Game.DataManager.DataLuck.Times);
            Assert.Null(Panel<SignInPanel>("SignInPanel"));
            Assert.Equal(0, Host.ExceptionCount);
        }

        // A save with no date: the first check is a day change.
        LaunchWithSave(Played());
        int changes = 0;
        Game.DataManager.DataTimeRun.On(DataTimeRun.EventType.DayChange, d => changes++);
        Run(11);
        Assert.Equal(1, changes);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void PauseAndQuitSaveAndTheAnalyticsHearSignInGuideStepsPauseResumeAndQuit()
    {
        Launch();
        string id = Game.DataManager.PlayId;
        Assert.Equal(new[] { "StartWithAppKeyAndChannelId(YOUR_GA_APP_ID, Android)", "SetLogEnabled(False)", "Event(s001)", $"ProfileSignIn({id})" },
            Umeng.Analytics.Calls);
        Umeng.Analytics.Calls.Clear();

        // The first guide step closed: reported as step 1.
        Tap(Panel<GuidePanel>("GuidePanel").btQuit);
        Assert.Equal(new[] { "Event(g001)" }, Umeng.Analytics.Calls);

        // To the background: saved and reported; back: reported, not saved again.
        Game.DataManager.DataUser.AddMoney(1234);
        Host.Pause(true);
        Assert.Equal(1, (int)Save()["Saveversion"]);
        Assert.Equal(Money.ToString(), ((BigNumber)Save()["DataUser"]["Money"]).ToString());
        Assert.Equal(2, (int)Save()["DataGuide"]["Index"]);
        Host.Pause(false);
        Assert.Equal(1, (int)Save()["Saveversion"]);
        Host.Quit();
        Assert.Equal(2, (int)Save()["Saveversion"]);
        Assert.Equal(new[] { "Event(g001)", "onPause()", "onResume()", "ProfileSignOff()", "onKillProcess()" }, Umeng.Analytics.Calls);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void HelperEncryptsWithAKeyAndKeepsTextFilesUnderData()
    {
        string secret = Helper.EncryptString("maternity 产房 42", "key");
        Assert.NotEqual("maternity 产房 42", secret);
        Assert.Equal("maternity 产房 42", Helper.DecryptString(secret, "key"));
        // A wrong key or a text that is no cipher gives the empty string.
        Assert.Equal("", Helper.DecryptString(secret, "other key"));
        Assert.Equal("", Helper.DecryptString("not base64!", "key"));

        // Files go to dataPath/DATA/, which has to exist.
        Assert.Null(Helper.ReadText("save.txt"));
        Assert.False(Helper.WriteText("save.txt", "text"));
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "DATA"));
        Assert.True(Helper.WriteText("save.txt", secret));
        Assert.Equal(secret, File.ReadAllText(Path.Combine(dataDir, "DATA", "save.txt")));
        Assert.Equal("maternity 产房 42", Helper.DecryptString(Helper.ReadText("save.txt"), "key"));
    }

    [Fact]
    public void TheSdkMenuLoadsItsDemoScenesByNameAndReportsAMissingOne()
    {
        Launch();
        new GameObject("Entry").AddComponent<Entry>();
        var errors = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(errors);
        try
        {
            // No click: nothing happens.
            Run(1);
            Assert.Equal("", errors.ToString());
            // "Push" asks for PushDemo, which is not in the build: reported, and scene 1 stays.
            GUI.Click("Push");
            Run(1);
            Assert.Contains("Scene 'PushDemo' couldn't be loaded", errors.ToString());
            Assert.Equal(1, Host.ActiveScene);
        }
        finally { Console.SetError(stderr); }

        // A demo scene in the build is loaded by its name.
        Host.RegisterScene(2, "SocialDemo", () => new GameObject("Social"));
        GUI.Click("Social");
        Run(1);
        Assert.Equal(2, Host.ActiveScene);
        Assert.NotNull(GameObject.Find("Social"));
        Assert.Null(GameObject.Find("ModelClick"));
        Assert.Equal(0, Host.ExceptionCount);
    }
}
