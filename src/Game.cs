/*
 * Bootstraps the game from a persistent MonoBehaviour that exposes static shared services. Awake
 * builds the utilities and config before the data layer. Start signs in to analytics and stops the
 * data clock, which Update restarts once a camera is assigned; from then on it ticks every frame
 * and checks the date every five seconds. Update also turns clicks or single taps that do not move
 * into raycasts against 3D models. Data is saved on pause and on quit.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using Umeng;
public class Game : MonoBehaviour {
    public static MyUtilsClass MyUtils = new MyUtilsClass();
    public static FormulaUtilsClass FormulaUtils = new FormulaUtilsClass();
    public static DataManagerClass DataManager = new DataManagerClass();
    public static Camera m_Camera;
    public static MyUtilsToolsClass Tools => MyUtils.Tools;
    public static MyUtilsProjectClass Project => MyUtils.Project;
    public static MyUtilsCmpsClass Cmps => MyUtils.Cmps;
    public static MyUtilsConfigClass Config => MyUtils.Config;
    void Awake()
    {
        Application.targetFrameRate = 30;
        // Must come before DataManager.Init and anything that reads Game.Config, since it creates
        // the config objects and loads every table.
        MyUtils.Init();
        if (MyUtils.IS_DEBUG)
        {
            // Debug launches wipe all PlayerPrefs before data is initialised.
            PlayerPrefs.DeleteAll();
        }
        DataManager.Init();
        DontDestroyOnLoad(this.gameObject);
   
    }

    void Start()
    {
        Game.MyUtils.GA_SDK.SignIn();
        // 先数据暂停
        DataManager.DataTimeRun.Stop();
    }

    Vector3 movePos;
    readonly float checkTime = 5f;
    float nowCheckTime;
    void Update()
    {
        if (m_Camera != null)
        {
            // This is called on every frame while a camera is set, not just once.
            DataManager.DataTimeRun.Start();
        }

        if (DataManager.DataTimeRun.Run)
        {
            DataManager.DataTimeRun.RunTick();
            nowCheckTime += Time.deltaTime ;
            // Time only accumulates while the clock runs. At 30 frames per second this fires about
            // every 150 frames, and any time past 5 seconds is dropped when the timer resets.
            if (nowCheckTime >= checkTime)
            {
                nowCheckTime = 0;
                DataManager.DataTimeRun.CheckDate();
            } 
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        ModelClick();
    }
    void ModelClick()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        if (m_Camera == null) { return; }
        if (Input.touchCount != 0)
        {
            // 如果 点击的是UI， 则无视
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        // PC
        if (m_Camera.GetComponent<GestureControl>().useMouse)
        {
            if (Input.GetMouseButtonDown(0))
            {
                movePos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // 可能是点击事件
                if (movePos == Input.mousePosition)
                {
                    OnModelClick();
                }
            }
        }
        // 手机
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                movePos = Input.mousePosition;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // A double tap has tapCount 2 and is ignored. The start and end positions are
                // compared through Input.mousePosition.
                if (Input.GetTouch(0).tapCount == 1 && movePos == Input.mousePosition)
                {
                    OnModelClick();
                }
            }
        }
    }

    void OnModelClick()
    {
        // Casts the ray from Camera.main, not m_Camera. The first hit with a ModelClick component
        // wins, then the stars layer, then the Garbage layer.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction, Color.red);
        RaycastHit hit;
        if ( Physics.Raycast(ray, out hit))
        {
            ModelClick modelclick = hit.transform.GetComponent<ModelClick>();
            if (modelclick != null)
            {
                modelclick.OnModelClick();
                return;
            }
  
            if (hit.transform.gameObject.layer== LayerMask.NameToLayer("stars") )
            {
                hit.transform.GetComponent<Stars>().AddStars();
                return;
            }
            if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Garbage"))
            {
                hit.transform.GetComponent<Garbage>().OnClick();
                return;
            }
        }
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DataManager.SaveToLocal();
        }
    }
    void OnApplicationQuit()
    {
        DataManager.SaveToLocal();
        Game.MyUtils.GA_SDK.SignOff();
    }
}
