/*
 * Tracks one person's walk along a list of waypoint objects. route is the index of the current
 * waypoint, FinishNowAct decides whether to step forward, and wardId stays -1 until a ward is set.
 * SetRouteList must run before any route method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Game;

public class PeopleBase
{
    private string peopleId;
    private List<GameObject> routeList;
    private int route;
    private int wardId;

    public string PeopleId {
        get { return peopleId; }
    }
    public List<GameObject> RouteList {
        get { return routeList; }
    }
    public int Route {
        get { return route; }
    }

    public int WardId { get { return wardId; } }

    public PeopleBase() {
        peopleId = "p" + DateTime.Now.Ticks;
        route = 0;
        wardId = -1;
    }
    public void SetRouteList(List<GameObject> list) {
        routeList = list;
    }
    public GameObject GetRoute() {
        return routeList[route];
    }
    public void ExitRoute() {
        route = routeList.Count - 1;
    }
    public void SetRoute(int index) {
        route = index;
    }
    //判断是否继续向前走
    public bool FinishNowAct() {
        string name = DataManager.DataMap.GetNextName(routeList[route].name);
        bool willGO = false;
        if (name != null) { //自己就是Exit
            willGO = DataManager.DataMap.LockInfo[name];
        }
        // Enter, Nurse, Ward and Export always advance. Any other waypoint advances only when the
        // next one is unlocked in DataMap.LockInfo.
        if (!willGO && routeList[route].name != "Enter" && routeList[route].name != "Nurse" && routeList[route].name != "Ward" && routeList[route].name != "Export") {
            return false;
        }
        route++;
        // The index never passes the last waypoint, and ExitRoute jumps straight to it.
        if (route >= routeList.Count) {
            route = routeList.Count - 1;
        }
        return true;
    }
    public void SetWardId(int id) {
        wardId = id;
    }

}
