using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Patients: they arrive at the flow's pace, walk the route from room to room and pass the doors.</summary>
public class PatientTests : GameTest
{
    const string Played = "{\"DataGuide\":{\"IsGuide\":false}}";
    const string DoorPath = "map/map(clone)/map/hs_men/men_01/men_01_";

    static PeopleCollision[] Patients() => GameObject.Find("BornPoint/peopleList").GetComponentsInChildren<PeopleCollision>();
    static string At(PeopleCollision p) => Game.DataManager.DataPeople.GetPeople(p.Id).GetRoute().name;
    static Animator Door(string side) => Find<Animator>(DoorPath + side);

    /// <summary>The scene's trigger firing: <paramref name="target"/>'s OnTriggerEnter with <paramref name="other"/>'s collider.</summary>
    static void Trigger(MonoBehaviour target, Component other)
    {
        target.GetType().GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(target, new object[] { other.GetComponent<BoxCollider>() });
        Run(0.2f);
    }

    /// <summary>A patient at a door: queued, the door opens for her, its animation sends her on, it closes.</summary>
    static void PassDoor(PeopleCollision p, string route, string side)
    {
        Trigger(p, GameObject.Find("RouteList/" + route).transform);
        Assert.True(Door(side).GetBool("isOpen"));
        Door(side).GetComponent<Door>().OnDoorWait();
        Run(0.5f);
        Assert.True(Door(side).GetBool("isClose"));
        Door(side).GetComponent<Door>().OnExitClose();
        Assert.True(Door(side).GetComponent<Door>().IsAnimStart());
    }

    PeopleCollision FirstPatient()
    {
        LaunchWithSave(Played);
        PassSeconds(10);
        return Assert.Single(Patients());
    }

    [Fact]
    public void Explore()
    {
        var p = FirstPatient();
        Assert.Equal("Enter", At(p));
        PassDoor(p, "Enter", "L");
        Assert.Equal("Nurse", At(p));
        Trigger(p, GameObject.Find("RouteList/Nurse").transform);
        Run(10);
        Assert.Equal("Ward", At(p));
        Trigger(p, GameObject.Find("RouteList/Ward").transform);
        Run(1);
        p.peopleAnim.OnSitEnd(); p.peopleAnim.OnLieEnd();
        Run(1);
        Assert.Equal("FetalMonitorRoom", At(p));
        foreach (var e in Host.Exceptions) System.Console.WriteLine(e);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
