/*
 * Gathers unrelated helpers used across the game: millisecond timestamps, random id strings,
 * world-to-UI coordinate mapping, reflection lookups, duration formatting, DOTween camera moves,
 * same-day checks, weighted luck rolls, safe-area layout and guide component cleanup. Several look
 * up scene objects by name or path, so they depend on those objects existing in the scene.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Security.Cryptography;

public class MyUtilsToolsClass
{

	//返回unix时间戳
	public long GetTimeLikeJS()
    {
		//定义格林威治时间
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		//返回当前时间
		return (DateTime.UtcNow.Ticks - dateTime.Ticks) / 10000;
    }

	//生成随机字符串
	public string GetPlayId(int length, bool useNum = true, bool useLow = true, bool useUpp = true, bool useSpe = false, string custom = "")
    {
		// Seeds System.Random with four bytes from the cryptographic generator instead of the
		// clock.
		byte[] rndBuffer = new byte[4];

		RNGCryptoServiceProvider rngen = new RNGCryptoServiceProvider();

		rngen.GetBytes(rndBuffer);
		rngen.Dispose();

		System.Random rand = new System.Random(BitConverter.ToInt32(rndBuffer, 0));

		// Starts null, so a length of 0 returns null rather than an empty string.
		string result = null;

		string alphabet = custom;

		if (useNum == true) { alphabet += "0123456789"; }

		if (useLow == true) { alphabet += "abcdefghijklmnopqrstuvwxyz"; }

		if (useUpp == true) { alphabet += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }

		if (useSpe == true) { alphabet += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }

		// Each character is picked uniformly by index from the combined alphabet, custom
		// characters first; an empty alphabet makes Substring throw.
		for (int i = 0; i < length; i++)
			result += alphabet.Substring(rand.Next(0, alphabet.Length), 1);

		return result;
	}

	//世界坐标转换为UGUI坐标 转换到Canvas的子级才准
	public Vector2 WorldToUgui(GameObject posObj)
	{
		Camera uiCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
	    RectTransform parentRect = GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").GetComponent<RectTransform>();
		// Projects the object through the scene camera to screen space, then into TipsPanel's
		// local space through CameraUI.
		Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Game.m_Camera, posObj.transform.position);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPos, uiCamera, out localPos);
		return localPos;
	}

	//获取父类的属性
	public object GetProperty(string propertyName, object data)
	{
		Type t = data.GetType();
		object value;
		// Public fields are checked first, then public properties; a name matching neither leaves
		// GetProperty null and GetValue throws.
		if (t.GetField(propertyName) != null)
		{
			value = t.GetField(propertyName).GetValue(data);
		}
		else
		{
			value = t.GetProperty(propertyName).GetValue(data);
		}
		return value;
	}

	//转换秒数为时间格式字符串
	public String FormatIntToStringDate(long time)
	{
		// 90061 seconds give 1 day, 1 hour, 1 minute, 1 second, shown as 01天01时01分01秒; leading
		// zero units are omitted.
		long day = time / (24 * 3600);
		long hour = time / 3600 - day * 24;
		long min = time / 60 - day * 24 * 60 - hour * 60;
		long sec = time - day * 24 * 3600 - hour * 3600 - min * 60;
		if (day != 0)
		{
			return string.Format("{0:D2}天" + "{1:D2}时" + "{2:D2}分" + "{3:D2}秒", day, hour, min, sec);
		}
		if (hour != 0)
		{
			return string.Format("{0:D2}时" + "{1:D2}分" + "{2:D2}秒", hour, min, sec);
		}
		if (min != 0)
		{
			return string.Format("{0:D2}分" + "{1:D2}秒", min, sec);
		}
		return string.Format("{0:D2}秒", sec);
	}

	//相机动画
	public void MoveCamera(Vector3 scenePos, float fieldOfView, UnityAction call = null)
	{
		Camera m_Camera = Camera.main;
		Sequence seq = DOTween.Sequence();
		seq.Append(m_Camera.transform.DOMove(scenePos, 0.5f, false));
		seq.AppendInterval(1f);
		// The FOV tween is inserted at time 0, so it runs alongside the 0.5 s move; its completion
		// stores the new view and fires call.
		seq.Insert(0f, m_Camera.DOFieldOfView(fieldOfView, 0.5f).OnComplete(delegate ()
		{
			//如果不是指引模式 不是产婆模式 保存当前视野大小和相机位置
			if (!Game.m_Camera.GetComponent<GestureControl>().isMidwifery)
			{
				m_Camera.GetComponent<GestureControl>().fieldOfView = fieldOfView;
				m_Camera.GetComponent<GestureControl>().m_CameraOffset = m_Camera.transform.position;
			}
			if (call != null)
			{
				MySys.Call(call);
			}
		}));
	}

	//比较时间是否相同 yyyyMMdd
	public Boolean IsOneDay(DateTime t1,DateTime t2)
    {
		// Compares only calendar fields, ignoring time of day and DateTimeKind.
		return t1.Year == t2.Year && t1.Month == t2.Month  && t1.Day == t2.Day;
	}

	//获取运气ID
	public int GetRandomId()
    {
		//获取运气权重
		JArray jArray = (JArray)Game.DataManager.DataLuck.GetInfo()["TypeWeight"];
		//算出总权重
		int totalWeight = 0;
		// A total of 0 makes Range return 0 and the loop never matches, ending at the fallback 0.
		foreach (int token in jArray)
		{
			totalWeight += token;
		}
		//根据权重随机出值
		int randomVal = UnityEngine.Random.Range(0, totalWeight);
		int count = 0;

		// The roll runs from 0 to the total exclusive. Example: weights [2,3] roll 0–4; rolls 0–1
		// return 0 and rolls 2–4 return 1.
		for (int i = 0; i < jArray.Count; i++)
		{
			int val = (int)jArray[i];
			count += val;
			if (randomVal < count)
			{
				return i;
			}
		}
		//没有匹配就返回0
		return 0;
	}

	//UI安全区适配
	public void UIAdaptation()
	{
		RectTransform top = GameObject.Find("Canvas/ResourceBar").GetComponent<RectTransform>();
		RectTransform left = GameObject.Find("Canvas/otherPanel").GetComponent<RectTransform>();

		// On a 2436-pixel-high screen whose safe area ends at 2304, both tops move down by 132.
		Rect safeArea = Screen.safeArea;

		// The top edges of both bars are moved down by the inset above the safe area, and the x
		// offset is reset to 0.
		top.offsetMax = new Vector2(0, -(Screen.height - safeArea.yMax));
		left.offsetMax = new Vector2(0, -(Screen.height - safeArea.yMax));
	}

	//Guide克隆功能组件 
	public void GuideCloneCmp()
	{
		//Guide克隆功能组件
		CmpBase[] cmps =  GameObject.Find(MySys.CanvasNodePath).GetComponentsInChildren<CmpBase>();
		//Guide判断 如果是缓存则隐藏 如果不是缓存则销毁
		foreach (var cmp in cmps)
		{
			// Only active components are found, and each is looked up in the Cmps config by its
			// full type name.
			string key = cmp.GetType().FullName;
			if ((bool)Game.MyUtils.Config.Cmps[key]["iscache"])
			{
				cmp.gameObject.SetActive(false);
			}
			else
			{
				GameObject.Destroy(cmp.gameObject);
			}
		}

	}
}
