// The host's part of the start, what Unity does on launch and no more: the two scenes as short
// tables of the objects the scripts look up or that carry a script (all below them is
// placeholder), a fresh process (the game's statics anew), scene 0 loaded, frames run.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Launcher
{
    public const float FrameTime = 1f / 30;

    /// <summary>Starts the game as a new launch: a clean engine, the game's statics anew, scene 0 loaded.</summary>
    public static void Launch()
    {
        Host.Reset();
        Umeng.Analytics.Calls.Clear();
        // A new process: the game's statics as their initializers set them.
        Game.MyUtils = new MyUtilsClass();
        Game.FormulaUtils = new FormulaUtilsClass();
        Game.DataManager = new DataManagerClass();
        Game.m_Camera = null;
        SingletonManger.Instance = null;
        RegisterLayers();
        Host.RegisterScene(0, "Loader", Scene0);
        Host.RegisterScene(1, "Game", Scene1);
        Host.LoadScene(0);
    }

    /// <summary>Runs frames at the game's 30 per second, as fast as they go.</summary>
    public static void Run(float seconds) => Host.Run(seconds, FrameTime);

    /// <summary>Runs frames at the game's 30 per second in real time, so the game's clock (wall time) keeps pace, until the game quits.</summary>
    public static void RunRealTime(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 1; frame * FrameTime <= seconds + 1e-4f && !Application.quitRequested; frame++)
        {
            Host.RunFrame(FrameTime);
            double wait = frame * FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
    }

    /// <summary>Scene 0, the loader: Game (kept on load) and StartUI, which loads scene 1 once its bar fills.</summary>
    static void Scene0()
    {
        Add("Game", typeof(Game));
        Add("Game/MidwiferyCamera", typeof(Camera));
        Add("UmengAndroidLifeCycleCallBack", typeof(UmengAndroidLifeCycleCallBack));
        Add("StartUI", typeof(StartUI));
    }

    /// <summary>
    /// Scene 1, the game. A list field's count is what the scripts index (seats, beds, desks,
    /// machines: the configs' largest); an object field given a path refers to that scene object,
    /// or, with no such object, to that prefab (the templates scripts instantiate).
    /// </summary>
    static void Scene1()
    {
        Add("Main Camera", typeof(Camera), typeof(GestureControl)).tag = "MainCamera";
        Add("EventSystem", typeof(EventSystem));
        Add("SingletonManger", typeof(SingletonManger));
        Add("SoundPanel/bgList/mainBg", typeof(AudioSource));
        Add("SoundPanel", typeof(SoundPanel));

        // The HUD: GameUI on the UI camera; popups go under Canvas.
        Add("CameraUI/Canvas", typeof(Canvas));
        Add("CameraUI/Canvas/TipsPanel", typeof(CanvasGroup));
        Add("CameraUI/Canvas/otherPanel", typeof(CanvasGroup));
        Add("CameraUI/Canvas/otherPanel/row/btExtension", typeof(ButtonMove));
        Add("CameraUI/Canvas/otherPanel/row/btLuck/times/luckTimes", typeof(Text));
        Add("CameraUI", """{"GameUI.tipsPanel": "Canvas/TipsPanel", "GameUI.otherPanel": "Canvas/otherPanel", "GameUI.btExtension": "Canvas/otherPanel/row/btExtension", "GameUI.btLuck": "Canvas/otherPanel/row/btLuck", "GameUI.luckTimes": "Canvas/otherPanel/row/btLuck/times/luckTimes"}""", typeof(Camera), typeof(GameUI));
        Add("CameraUI/Canvas/ResourceBar", typeof(ResourceBar));
        Add("CameraUI/Canvas/otherPanel/Live", typeof(ButtonMove), typeof(Live));
        Add("CameraUI/Canvas/otherPanel/TaskManager", """{"TaskManager.taskItem": "prefab/UI/TaskItem"}""", typeof(TaskManager));
        Add("CameraUI/Canvas/otherPanel/BuffManger", """{"BuffManger.buffItem": "prefab/UI/BuffItem", "BuffManger.timeItem": "prefab/UI/BuffTimeItem"}""", typeof(BuffManger));
        // Where the fly effects land.
        Add("CameraUI/Canvas/ResourceBar/row/money/icon");
        Add("CameraUI/Canvas/ResourceBar/row/diamonds/icon");
        Add("CameraUI/Canvas/otherPanel/Live/live broadcast_stars");

        // The rooms, each with its seats (SeatUp) as first child; the reception's desks are the gates.
        Add("ModelClick/Reception", """{"Reception.list": 3}""", typeof(Reception));
        Add("ModelClick/Ward/SeatUp", """{"SeatUp.positionArrays": 48}""", typeof(SeatUp));
        Add("ModelClick/Ward", """{"BuildWard.sickbed": 10, "BuildWard.VipList": 18}""", typeof(BuildWard));
        Add("ModelClick/WardVip", typeof(WardVip));
        Add("ModelClick/WC/SeatUp", """{"SeatUp.positionArrays": 4}""", typeof(SeatUp));
        Add("ModelClick/WC", typeof(BuildWC));
        Add("ModelClick/FetalMonitorRoom/SeatUp", """{"SeatUp.positionArrays": 4}""", typeof(SeatUp));
        Add("ModelClick/FetalMonitorRoom", """{"BuildFetalMonitorRoom.list": 4}""", typeof(BuildFetalMonitorRoom));
        Add("ModelClick/Yoga/SeatUp", """{"SeatUp.positionArrays": 10}""", typeof(SeatUp));
        Add("ModelClick/Yoga", """{"BuildYoga.list": 10, "BuildYoga.list1": 10}""", typeof(BuildYoga));
        Add("ModelClick/DeliveryRoom/SeatUp", """{"SeatUp.positionArrays": 4}""", typeof(SeatUp));
        Add("ModelClick/DeliveryRoom", """{"BuildDeliveryRoom.list": 4, "BuildDeliveryRoom.list1": 4}""", typeof(BuildDeliveryRoom));
        Add("ModelClick/Restaurant/SeatUp", """{"SeatUp.positionArrays": 6}""", typeof(SeatUp));
        Add("ModelClick/Restaurant", """{"BuildRestaurant.list": 6}""", typeof(BuildRestaurant));
        Add("ModelClick/PostpartumRepairRoom/SeatUp", """{"SeatUp.positionArrays": 6}""", typeof(SeatUp));
        Add("ModelClick/PostpartumRepairRoom", """{"BuildPostpartumRepairRoom.list": 6}""", typeof(BuildPostpartumRepairRoom));
        Add("ModelClick/BuildOther/model").SetActive(false);
        Add("ModelClick/BuildOther", typeof(BuildOther));

        // The visitors' route: the BoxColliders under RouteList in PeopleBase's order (Enter, Nurse,
        // Ward, the Department order, Export), each a trigger by tag with its queue script, whose
        // queue (QueueUp: the queue size and the largest capacity) is its first child.
        Add("RouteList/Enter/QueueUp", """{"QueueUp.positionArrays": 5}""", typeof(QueueUp));
        Add("RouteList/Enter", typeof(BoxCollider), typeof(Enter)).tag = "enter";
        Add("RouteList/Nurse", """{"QueueUp.positionArrays": 5}""", typeof(BoxCollider), typeof(Nurse)).tag = "nurse";
        for (int i = 0; i < 3; i++) Add("RouteList/Nurse/" + i, typeof(QueueUp));
        Add("RouteList/Ward/QueueUp", """{"QueueUp.positionArrays": 5}""", typeof(QueueUp));
        Add("RouteList/Ward", typeof(BoxCollider), typeof(Ward)).tag = "ward";
        Add("RouteList/FetalMonitorRoom/QueueUp", """{"QueueUp.positionArrays": 7}""", typeof(QueueUp));
        Add("RouteList/FetalMonitorRoom", typeof(BoxCollider), typeof(FetalMonitorRoom)).tag = "fetalmonitorRoom";
        Add("RouteList/Yoga/QueueUp", """{"QueueUp.positionArrays": 13}""", typeof(QueueUp));
        Add("RouteList/Yoga", typeof(BoxCollider), typeof(Yoga)).tag = "yoga";
        Add("RouteList/DeliveryRoom/QueueUp", """{"QueueUp.positionArrays": 7}""", typeof(QueueUp));
        Add("RouteList/DeliveryRoom", typeof(BoxCollider), typeof(DeliveryRoom)).tag = "deliveryRoom";
        Add("RouteList/Restaurant/QueueUp", """{"QueueUp.positionArrays": 9}""", typeof(QueueUp));
        Add("RouteList/Restaurant", typeof(BoxCollider), typeof(Restaurant)).tag = "restaurant";
        Add("RouteList/PostpartumRepairRoom/QueueUp", """{"QueueUp.positionArrays": 9}""", typeof(QueueUp));
        Add("RouteList/PostpartumRepairRoom", typeof(BoxCollider), typeof(PostpartumRepairRoom)).tag = "postpartumRepairRoom";
        Add("RouteList/Export/QueueUp", typeof(QueueUp));
        Add("RouteList/Export", typeof(BoxCollider), typeof(Export)).tag = "export";

        // The other routes: the WC detour, the rooms' ends (each on the layer its room gives the
        // leavers), the garbage spots.
        Add("OtherRoute/WC/QueueUp", """{"QueueUp.positionArrays": 6}""", typeof(QueueUp));
        Add("OtherRoute/WC", typeof(WC)).tag = "WC";
        foreach (string end in new[] { "GoBackWard", "ExportEnd", "WcEnd", "FetalMonitorRoomEnd", "YogaEnd", "DeliveryRoomEnd", "RestaurantEnd", "PostpartumRepairRoomEnd" })
            Add("OtherRoute/" + end, typeof(VenueEnd)).layer = LayerMask.NameToLayer(end);
        Add("OtherRoute/GarbageSpot/spot");
        for (int i = 1; i < 6; i++) Add($"OtherRoute/GarbageSpot/spot ({i})");

        // The visitors: spawn points, the pooled template, the guides' patients (inactive until Init).
        Add("BornPoint/0");
        Add("BornPoint/people", """{"PeopleCollision.nav": "BornPoint/people", "Animator.isZuo": "zuo", "Animator.isTang": "tang"}""", typeof(NavMeshAgent), typeof(PeopleCollision)).SetActive(false);
        Add("BornPoint/peopleList/deliveryRoomGuide", """{"PeopleCollision.nav": "BornPoint/peopleList/deliveryRoomGuide", "Animator.isZuo": "zuo", "Animator.isTang": "tang"}""", typeof(NavMeshAgent), typeof(PeopleCollision));
        Add("BornPoint", """{"BornPoint.pointList": 2}""", typeof(BornPoint));
        Add("Guide/people", """{"PeopleCollision.nav": "Guide/people", "Animator.isZuo": "zuo", "Animator.isTang": "tang"}""", typeof(NavMeshAgent), typeof(PeopleCollision)).SetActive(false);
        Add("Guide", """{"Guide.buildWard": "ModelClick/Ward", "Guide.FetalmonitorRoomEnd": "OtherRoute/FetalMonitorRoomEnd"}""", typeof(Guide));

        // The map: the rooms that hold stars, the doors, a stage per extension level.
        foreach (string room in new[] { "FetalMonitorRoom", "Yoga", "DeliveryRoom", "Restaurant", "PostpartumRepairRoom" })
            Add("map/map(clone)/" + room);
        Add("map/map(clone)/map/hs_men/men_01/men_01_L", typeof(Animator), typeof(Door));
        Add("map/map(clone)/map/hs_men/men_01/men_01_L1", typeof(Animator), typeof(Door));
        Add("map", """{"Map.yoga": "ModelClick/Yoga", "Map.deliveryRoom": "ModelClick/DeliveryRoom", "Map.repairRoom": "ModelClick/PostpartumRepairRoom", "Map.mapList": 3, "Map.FetalMonitorRoomList": 3, "Map.yogaList": 3, "Map.deliveryRoomList": 3, "Map.restaurantList": 3, "Map.postpartumRepairList": 3, "Map.waedVipList": 3, "Map.yogaTimeList": [{}, {}, {}], "Map.deliveryRoomTimeList": [{}, {}, {}], "Map.postpartumRepairTimeList": [{}, {}, {}], "Map.timeRotation": [{}, {}, {}]}""", typeof(Map), typeof(MapDExtension));
        Add("Vending", """{"Vending.list": 3}""", typeof(Vending));
        Add("ViewerList", """{"ViewerList.zhiboList": 10}""", typeof(ViewerList));
        for (int i = 0; i < 3; i++) Add("ViewerList/" + i, typeof(Animator));
        for (int i = 0; i < 5; i++) Add("Midwifery/DeliveryRoom/row/" + i, typeof(Animator));
    }

    /// <summary>
    /// The project's layers, by number (what Unity's tag manager holds). VenueEnd sends those on
    /// 18 and 19 back to the ward: the two ways back.
    /// </summary>
    static void RegisterLayers()
    {
        string[] names = { "stars", "Garbage", "WcEnd", "FetalMonitorRoomEnd", "YogaEnd", "DeliveryRoomEnd", "RestaurantEnd", "PostpartumRepairRoomEnd" };
        for (int i = 0; i < names.Length; i++) LayerMask.Layers[8 + i] = names[i];
        LayerMask.Layers[18] = "GoBackWard";
        LayerMask.Layers[19] = "ExportEnd";
    }

    /// <summary>Creates the object at <paramref name="path"/> (and the ones above it) with these components.</summary>
    static GameObject Add(string path, params Type[] components) => Add(path, null, components);

    /// <summary>As Add, with <paramref name="data"/>: the counts or values of list fields the asset holds, the paths of what object fields refer to.</summary>
    static GameObject Add(string path, string data, params Type[] components)
    {
        GameObject go = null;
        Transform parent = null;
        foreach (string part in path.Split('/'))
        {
            Transform found = null;
            if (parent == null)
            {
                GameObject root = GameObject.Find(part);
                found = root != null && root.transform.parent == null ? root.transform : null;
            }
            else
            {
                foreach (Transform child in parent)
                    if (child.name == part) found = child;
            }
            if (found == null)
            {
                found = new GameObject(part).transform;
                found.SetParent(parent, false);
            }
            parent = found;
            go = found.gameObject;
        }
        if (data != null) Host.SetAssetData(go, data);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
