/*
 * Holds global game settings as static fields: display name, save key, version, debug flag, canvas
 * path and config folder, plus names for config tables, venues, panel tabs and buffs. Its Call
 * overloads run a callback at once with zero to four object arguments by wrapping it in a one-off
 * UnityEvent.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MySys
{
	//游戏名字
	public static string GameName = "测试";

	//保存key
	public static string DataKey = "maternity hotels";

	//版本
	public static string Version = "0.099";

	//debug 模式
	public static bool isDebug = false;

	//canvasPath
	public static string CanvasNodePath = "Canvas";

	public static string GA_AppId = "YOUR_GA_APP_ID";

	//游戏配置
	public static class Config
	{
		//各种数值保存的地址
		public static string BasePath = "config/";

		//各种数值的名字相关的
		public static ConfigNamesList ConfigNames = new ConfigNamesList();
	}

	//当前游戏的配置
	public class ConfigNamesList
	{
		/// <summary>
		/// Every field's value is identical to its field name.
		/// </summary>
		public string BaseValue = "BaseValue";

		public string Cmps = "Cmps";


		public string Gate = "Gate";
		public string Sickbed = "Sickbed";
		public string FetalMonitorRoom = "FetalMonitorRoom";
		public string Text = "Text";
		public string Build = "Build";
		public string Yoga = "Yoga";
		public string DeliveryRoom = "DeliveryRoom";
		public string WC = "WC";
		public string Live = "Live";
		public string Propaganda = "Propaganda";
		public string Restaurant = "Restaurant";
		public string PostpartumRepairRoom = "PostpartumRepairRoom";
		public string Extension = "Extension";
		public string Task = "Task";

		public string Guide = "Guide";

		public string SignIn = "SignIn";

		public string ExtensionGuide = "ExtensionGuide";

		public string VenueGuide = "VenueGuide";
	}


	//场馆名字 与配置和 LockInfo 的 key 相同
	public static class VenueName
	{
		public const string FetalMonitorRoom = "FetalMonitorRoom";
		public const string PostpartumRepairRoom = "PostpartumRepairRoom";
		public const string Restaurant = "Restaurant";
	}

	//ManagePanel.Init 的页签 从1开始 1 是建造
	public enum OpenType
	{
		Map = 1
	}

	//DataBuff.GetBuff 的 id 2 是无痛分娩 服务时间减半
	public enum BuffType
	{
		Baoxiaosu = 2
	}

	//回调部分
	private class EventCall1 : UnityEvent<object> { }

	private class EventCall2 : UnityEvent<object, object> { }

	private class EventCall3 : UnityEvent<object, object, object> { }

	private class EventCall4 : UnityEvent<object, object, object, object> { }

	/// <summary>
	/// Builds a fresh UnityEvent, adds the callback as its only listener and invokes it, so call
	/// runs once, synchronously, before Call returns; the event is then dropped.
	/// </summary>
	public static void Call(UnityAction call)
	{
		UnityEvent unityEvent = new UnityEvent();
		unityEvent.AddListener(call);
		unityEvent.Invoke();
	}

	/// <summary>
	/// Same one-shot pattern through EventCall1; the overloads below pass two to four arguments the
	/// same way through EventCall2 to EventCall4.
	/// </summary>
	public static void Call(UnityAction<object> call, object A)
	{
		EventCall1 unityEvent = new EventCall1();
		unityEvent.AddListener(call);
		unityEvent.Invoke(A);
	}

	public static void Call(UnityAction<object, object> call, object A, object B)
	{
		EventCall2 unityEvent = new EventCall2();
		unityEvent.AddListener(call);
		unityEvent.Invoke(A, B);
	}

	public static void Call(UnityAction<object, object, object> call, object A, object B, object C)
	{
		EventCall3 unityEvent = new EventCall3();
		unityEvent.AddListener(call);
		unityEvent.Invoke(A, B, C);
	}

	public static void Call(UnityAction<object, object, object, object> call, object A, object B, object C, object D)
	{
		EventCall4 unityEvent = new EventCall4();
		unityEvent.AddListener(call);
		unityEvent.Invoke(A, B, C, D);
	}


}
