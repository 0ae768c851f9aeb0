/*
 * Turns sound and background-music requests into PLAYSOUND and PLAYBG events that carry the clip
 * name, for whatever listens on this emitter.
 */
using UnityEngine;

public class MyUtilsMusicClass : EventBase
{

    public static class EventType
    {
        public static string PLAYSOUND = "PLAYSOUND";
        public static string PLAYBG = "PLAYBG";
    }

    public void PlaySound(string soundName)
    {
        Emit(EventType.PLAYSOUND, soundName);
    }
    public void PlayBg(string bgName)
    {
        Emit(EventType.PLAYBG, bgName);
    }
}
