/*
 * Keeps one TaskItem on screen for the current task. AddTask stores the task from Start or from
 * ON_ADD_TASK, and Update creates an item when a task exists but no item does.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Game;

public class TaskManager : DataManagerBase
{
    public TaskItem taskItem;

    TaskItem cmp;
    TaskBase task;

    void Start() 
    {
        AddTask(DataManager.DataTask.Task);

        BindData(DataManager.DataTask, DataTask.EventType.ON_ADD_TASK, AddTask);
    }

    void AddTask(object data)
    {
        // A null payload is ignored and the previous task is kept.
        if (data != null)
        {
            task = (TaskBase)data;
        }
    }


    private void Update()
    {
        // A destroyed Unity object compares equal to null, so after the item destroys itself, the
        // next frame creates a new one for the stored task.
        if(task!=null && cmp == null)
        {
            TaskItem item = Instantiate(taskItem);
            item.transform.SetParent(transform);
            item.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            item.Init(task);
            cmp = item;
        }
    }

}
