/*
 * Wraps Umeng analytics. Init starts it with the app key and an Android channel and ties logging
 * to the debug flag, while sign-in and sign-off use the player id. Venue and guide events get ids
 * built from a short prefix plus a zero-padded number.
 */
using System.Collections.Generic;
using UnityEngine;
using Umeng;
public class GA_SDK
{
    public void Init()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId(MySys.GA_AppId, "Android");
        Umeng.Analytics.SetLogEnabled(Game.MyUtils.IS_DEBUG);
    }
    public void SignIn()
    {
        Umeng.GA.ProfileSignIn(Game.DataManager.PlayId);
    }
    public void SignOff()
    {
        Umeng.GA.ProfileSignOff();
    }
    public void VenueStageLevel(string name, int level)
    {
        Dictionary<string, string> nameID = new Dictionary<string, string>
        {
            { "FetalMonitorRoom", "a" },
            { "Yoga", "b" },
            { "DeliveryRoom", "c" },
            { "Restaurant", "d" },
            { "PostpartumRepairRoom", "e" }
        };

        // A name outside the five keys throws KeyNotFoundException.
        string eventName = nameID[name];

        string eventId = "";
        // Pads the level to three digits: Yoga at level 7 gives b007, and at level 12 gives b012.
        if(level < 10)
        {
            eventId = eventName + "00" + level;
        }
        else
        {
            eventId = eventName + "0" + level;
        }
        Umeng.Analytics.Event(eventId);
    }
    public void VenueLock(string name)
    {
        Dictionary<string, string> nameID = new Dictionary<string, string>
        {
            { "FetalMonitorRoom", "s001" },
            { "Yoga", "s002" },
            { "DeliveryRoom", "s003" },
            { "Restaurant", "s004" },
            { "PostpartumRepairRoom", "s005" }
        };
        Umeng.Analytics.Event(nameID[name]);
    }
    public void NoviceGuide(int index)
    {
        string eventId = "";
        // Index 3 gives g003, and index 15 gives g015.
        if (index < 10)
        {
            eventId = "g00" + index;
        }
        else
        {
            eventId = "g0" + index;
        }
        Umeng.Analytics.Event(eventId);
    }

}
