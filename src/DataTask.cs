/*
 * Keeps one active task object and a main index into the task config. CheckTask starts the chain
 * at index 1 when the index is -1. Each task's ON_END handler then advances the index and builds
 * the next task through AddTask, so tasks run strictly one after another. A saved task is rebuilt
 * in InitData, and its handler is bound in InitRefresh.
 */
using System;
using UnityEngine;
using static Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class DataTask : DataBase
{
	public static class EventType
	{
		public static string ON_ADD_TASK = "ON_ADD_TASK";
	}

	private TaskBase task;
	public TaskBase Task
    {
		get
        {
			return task;
        }
    }

	private int mainIndex;
	public int MainIndex
    {
		get
        {
			return mainIndex;
        }
    }

	private JToken config;

	public override void InitData(JToken dataInfo)
	{
		// config must be set first, because GetTaskObject reads the task's Type through GetInfo.
		config = MyUtils.Config.Task;
		// A missing or JSON-null Task leaves no active task.
		task = dataInfo["Task"] == null || dataInfo["Task"].Type == JTokenType.Null ? null : GetTaskObject(dataInfo["Task"]);
		mainIndex = dataInfo["MainIndex"] == null ? -1 : (int)dataInfo["MainIndex"];
	}
	public override void InitRefresh()
    {
		if(task != null)
        {
			BindTaskObject(task);
            task.InitRefresh();
        }
    }
	public override void OnDayChange()
	{

	}

	/// <summary>
	/// The config is keyed by index as a string. Without an argument, the current mainIndex is
	/// used.
	/// </summary>
	public JToken GetInfo(string index = null)
	{
		if (index != null)
		{
			return config[index];
		}
		return config[mainIndex.ToString()];
	}

	public void AddTask(int index)
    {
		JToken info = GetInfo(index.ToString());
		// When GetInfo returns null, nothing changes. So after the last configured task, mainIndex
		// stays advanced and task stays null.
		if(info != null)
        {
			JObject taskData = new JObject();
			taskData.Add("NowVal", 0);
			taskData.Add("MaxVal", info["NeedNum"]);
			taskData.Add("Index", index);
			if (task != null)
            {
				// Removes the old task's handler so that its end event cannot start a second
				// chain.
				task.Off(TaskBase.EventType.ON_END, OnTaskEnd);
            }
			var newTask = GetTaskObject(taskData);
			task = newTask;
			BindTaskObject(newTask);
			newTask.InitRefresh();
			Emit(EventType.ON_ADD_TASK, newTask);
        }
    }

	private TaskBase GetTaskObject(JToken data)
    {
		TaskBase task;
		string index = (string)data["Index"];
		var info = GetInfo(index);
		int type = (int)info["Type"];
		// Type selects the TaskBase subclass. An unknown type logs an error and falls back to a
		// plain TaskBase.
		switch (type)
		{
			case 1:
				task = new VendingTask(data);
				break;
			case 2:
				task = new VenueLevelTask(data);
				break;
			case 3:
				task = new VenuePosTask(data);
				break;
			case 4:
				task = new OperationTask(data);
				break;
			case 5:
				task = new GateTask(data);
				break;
			case 6:
				task = new WardTask (data);
				break;
			case 7:
				task = new ExtensionTask(data);
				break;
			case 8:
				task = new PropagandaTask(data);
				break;
			case 9:
				task = new BuildTask(data);
				break;
			default:
				Debug.LogError("无法获取任务对象");
				task = new TaskBase(data);
				break;
		}
		return task;
	}

	private void BindTaskObject(TaskBase task)
    {
		task.On(TaskBase.EventType.ON_END, OnTaskEnd);
	}

	private void OnTaskEnd(object obj = null)
    {
		// The ended task's handler is removed, so a repeated end event from it does nothing.
		if(task != null)
        {
			task.Off(TaskBase.EventType.ON_END, OnTaskEnd);
			task = null;
			mainIndex++;
			AddTask(mainIndex);
		}
    }

	public void CheckTask()
    {
		// A value of -1 means no task was ever started.
		if (-1 == mainIndex)
		{
			mainIndex = 1;
			AddTask(mainIndex);
		}
	}

	public override void AddTick(long tick)
	{

	}

}
