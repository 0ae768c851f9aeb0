/*
 * Loads every component listed in the Cmps config through LoadCmp, gives each the setup its
 * callers would give, runs a frame, then presses the close button of any CmpBase still active.
 * Init supplies that setup by matching the runtime type, with the object at BornPoint/0 as the
 * anchor for floating components. After the close, a GuidePanel must have advanced DataGuide.Index
 * by one, and other panels whose name lacks "Guide" must be gone or inactive. The host must have
 * logged no exceptions for any name.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Every component the Cmps config names opens through LoadCmp, and closes through its ✕.</summary>
public class PopupTests : GameTest
{
    /// <summary>What the component's callers do right after LoadCmp.</summary>
    static void Init(MonoBehaviour cmp)
    {
        // Anchor for the floating components below (profit, dialog, expression, money, progress
        // bar).
        GameObject patient = GameObject.Find("BornPoint/0");
        // A type with no case here, or a null result from LoadCmp, gets no setup and is only
        // loaded.
        switch (cmp)
        {
            case VenuePanel c: c.Init("FetalMonitorRoom", () => { }); break;
            case ManagePanel c: c.Init(1); break;
            case ExtensionPanel c: c.Show(); break;
            case BuffPanel c: c.Init(1); break;
            // The loss and rescue panels are each given a MidwiferyInfoPanel loaded through the
            // same LoadCmp, so these cases open a second component.
            case MidwiferyLossPanel c: c.Init(false, (MidwiferyInfoPanel)Game.MyUtils.Cmps.LoadCmp("MidwiferyInfoPanel")); break;
            case MidwiferyRescuePanel c: c.Init((MidwiferyInfoPanel)Game.MyUtils.Cmps.LoadCmp("MidwiferyInfoPanel")); break;
            case EnterPanel c: c.Init(() => { }); break;
            case WardPanel c: c.Show(() => { }); break;
            case WcPanel c: c.Show(() => { }); break;
            case OfflinePanel c: c.Init(600); break;
            case LivePanel c: c.Init(); break;
            case GarbageGuide c:
                // The garbage guide needs a live Garbage: a particle object is loaded and parented
                // under a spot in OtherRoute before its component is passed in.
                GameObject garbage = Game.MyUtils.Project.LoadParticle("laji");
                garbage.transform.SetParent(GameObject.Find("OtherRoute/GarbageSpot/spot (4)").transform);
                c.Init(garbage.GetComponent<Garbage>());
                break;
            case LiveGuide c: c.Init(Game.MyUtils.Project.LoadStars("Yoga").GetComponent<Stars>()); break;
            case OtherPanel c: c.Show("banner"); break;
            case TipsPanel c: c.Show("toast"); break;
            case ProfitAni c: c.Show(100, patient); break;
            case RoundProgressbar c: c.Init(patient, "ticket"); break;
            case Dialogbox c: c.Show("hello", patient); break;
            case Expression c: c.Show(true, patient); break;
            case VendingMoney c: c.Init(patient, 0, d => { }); break;
            case LiveMoney c: c.Init(patient, 0); break;
        }
    }

    [Fact]
    public void EachCmpsComponentOpensAndItsCloseButtonClosesIt()
    {
        Launch(3);
        var names = new List<string>();
        // Names are collected first, so the loop does not enumerate the config object while
        // components load.
        foreach (var entry in (JObject)Game.MyUtils.Config.Cmps) names.Add(entry.Key);

        foreach (string name in names)
        {
            MonoBehaviour cmp = Game.MyUtils.Cmps.LoadCmp(name);
            Init(cmp);
            Run(1);
            // The pattern match already rules out C# null and non-CmpBase results; the extra !=
            // null uses Unity's equality, so a component destroyed during its first second is
            // skipped.
            if (cmp is CmpBase panel && panel != null && panel.gameObject.activeSelf)
            {
                // Read before the tap so a guide's advance can be compared with it.
                int step = Game.DataManager.DataGuide.Index;
                panel.btQuit.onClick.Invoke();
                Run(2);
                // A guide's ✕ moves it to its next step; the overlay goes once its steps run out.
                if (panel is GuidePanel)
                    Assert.Equal(step + 1, Game.DataManager.DataGuide.Index);
                else if (!name.Contains("Guide"))
                    Assert.True(panel == null || !panel.gameObject.activeSelf, name + " stays open");
            }
            // Checked for every name, including components that closed themselves or are not
            // CmpBase, with all logged exceptions in the message.
            Assert.True(Host.ExceptionCount == 0, name + ": " + string.Join("\n", Host.Exceptions));
        }
    }
}
