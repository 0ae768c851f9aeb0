/*
 * Drives the tutorial around a single patient object. When DataGuide.IsGuide is set, Start places
 * the camera and patient, records their offset, loads GuidePanel and registers a new person. If a
 * later step is stored, Refresh resumes from a checkpoint; outside the guide the patient is
 * destroyed. GUIDE_CHANGE restarts pathfinding on the movement steps (indices 3, 5, 7 and 9).
 * Update then polls the patient's state for the current step, calls NextGuide when it is met, and
 * makes the camera follow. `other` is shown only outside the guide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Game;

public class Guide : MonoBehaviour
{
    public PeopleCollision people;
    public VenueEnd FetalmonitorRoomEnd;
    public BuildWard buildWard;

    public GameObject other;

    private Vector3 offset;

    void Start()
    {
        if (Game.DataManager.DataGuide.IsGuide)
        {
            Game.m_Camera.transform.position = new Vector3(16.6f, 36.57351f, -31.21f);
            Game.m_Camera.GetComponent<GestureControl>().fieldOfView = 10;
            Game.m_Camera.GetComponent<GestureControl>().m_CameraOffset = Game.m_Camera.transform.position;

            people.transform.position = new Vector3(-5, 0, -10);
            // Update keeps the camera at this offset from the patient, lerping by deltaTime × 5
            // each frame.
            offset = people.transform.position - Game.m_Camera.transform.position;

            MyUtils.Cmps.LoadCmp("GuidePanel");
            string Id = Game.DataManager.DataPeople.AddPople();
            GameObject go = GameObject.Find("BornPoint/0");
            people.Init(Id, go);
            people.StopPathfinding(false);
            // Index 1 starts fresh. Later indices resume through Refresh.
            if (Game.DataManager.DataGuide.Index > 1)
                Refresh();
        }
        else
        {
            Destroy(people.gameObject);
        }
        other.SetActive(!Game.DataManager.DataGuide.IsGuide);

        Game.DataManager.DataGuide.On(DataGuide.EventType.GUIDE_CHANGE, GUIDE_CHANGE);
    }

    /// <summary>
    /// Maps a stored index to the checkpoint that starts its range. E.g. index 5 sets guide 4,
    /// places the patient at (1, 0, -5) on route 1, and stops pathfinding 0.3 s later.
    /// </summary>
    void Refresh()
    {
        int index = Game.DataManager.DataGuide.Index;
        // Hidden while repositioned so no jump is seen, then re-shown at the end.
        people.gameObject.SetActive(false);
        if (index <= 3)
        {
            people.OpenPathfinding();
            Game.DataManager.DataGuide.SetGuide(3);
            isRun = true;
        }
        else if (index <= 6)
        {
            Game.DataManager.DataGuide.SetGuide(4);
            people.Guide1();
            people.transform.position = new Vector3(1, 0, -5);
            Game.DataManager.DataPeople.GetPeople(people.Id).SetRoute(1);

            StartCoroutine(DelayStopToNurse());

            IEnumerator DelayStopToNurse()
            {
                yield return new WaitForSeconds(0.3f);
                people.StopPathfinding(false);
            }
        }
        else if (index <= 8)
        {
            Game.DataManager.DataGuide.SetGuide(6);
            people.Guide2();
            people.transform.position = new Vector3(-2, 0, -3);
            Game.DataManager.DataPeople.GetPeople(people.Id).SetRoute(2);

            StartCoroutine(DelayStopToWard());

            IEnumerator DelayStopToWard()
            {
                yield return new WaitForSeconds(0.3f);
                people.StopPathfinding(false);
            }
        }
        else if (index <= 9)
        {
            Game.DataManager.DataGuide.SetGuide(9);
            people.Guide3();
            people.transform.position = new Vector3(-6, 0, 0.7f);
            Game.DataManager.DataPeople.GetPeople(people.Id).SetRoute(3);
            people.peopleAnim.SetWearSickClothes();
            people.SetSickbed(0);
            isRun = true;
        }
        else if (index <= 12)
        {
            // From index 10 on, the patient is no longer needed. The guide index is set after a
            // 0.3 s delay.
            StartCoroutine(DelaySetGuide());

            IEnumerator DelaySetGuide()
            {
                yield return new WaitForSeconds(0.3f);
                Game.DataManager.DataGuide.SetGuide(11);
            }
            Destroy(people.gameObject);
        }
        else
        {
            Game.DataManager.DataGuide.SetGuide(13);
            Game.DataManager.DataGuide.NextGuide();
            Destroy(people.gameObject);
            Game.m_Camera.transform.position = new Vector3(23.50029f, 36.57351f, -28.00029f);
        }
        if (people.gameObject != null)
            people.gameObject.SetActive(true);
    }

    void GUIDE_CHANGE(object data = null)
    {
        // Runs on every guide change, so `other` reappears as soon as the guide ends.
        other.SetActive(!Game.DataManager.DataGuide.IsGuide);
        if (Game.DataManager.DataGuide.IsGuide)
        {
            switch (Game.DataManager.DataGuide.Index)
            {
                case 3:
                case 5:
                case 7:
                case 9:
                    people.OpenPathfinding();
                    isRun = true;
                    break;
                default: break;
            }
        }
    }

    private float time;

    private bool isRun;

    void Update()
    {
        if (Game.DataManager.DataGuide.IsGuide)
        {
            int index = Game.DataManager.DataGuide.Index;
            if (isRun)
            {
                // Each step waits for its own state. Step 3 needs the patient at the nurse, step 5
                // in the ward, and step 7 the chuan object shown (advancing after 0.5 s). Step 9
                // accumulates time while IsFetalmonitorRoomOK holds.
                if (people.IsNurse && index == 3)
                {
                    isRun = false;
                    people.StopPathfinding(false);

                    Game.DataManager.DataGuide.NextGuide();
                }
                else if (people.IsWard && index == 5)
                {
                    isRun = false;
                    people.StopPathfinding(false);
                    Game.DataManager.DataGuide.NextGuide();
                }
                else if (people.peopleAnim.chuan.gameObject.activeSelf && index == 7)
                {
                    isRun = false;
                    StartCoroutine(DelayNextGuide());

                    IEnumerator DelayNextGuide()
                    {
                        yield return new WaitForSeconds(0.5f);
                        people.StopPathfinding(false);
                        Game.DataManager.DataGuide.NextGuide();
                    }
                }
                else if (people.IsFetalmonitorRoomOK && index == 9)
                {
                    time += Time.deltaTime;
                }

                // Only step 9 adds to time, so this fires once 2 seconds of monitoring have
                // accumulated. It sends the patient back, frees the ward seat and used count, and
                // destroys the patient.
                if (time >= 2)
                {
                    time = 0;
                    isRun = false;
                    people.StopPathfinding(false);

                    Game.DataManager.DataGuide.NextGuide();

                    people.GoBackWard();
                    PeopleBase peopleBase = DataManager.DataPeople.GetPeople(people.Id);

                    Game.DataManager.DataWard.SubUsedNum();
                    buildWard.RemoveSeat(peopleBase.WardId);

                    Destroy(people.gameObject);
                }
            }

            // While index ≤ 9 and the patient is outside the fetal monitor room, the camera
            // follows. Otherwise GoToVenue is called every frame.
            if (index <= 9 && !people.IsFetalmonitorRoom)
            {
                Game.m_Camera.transform.position = Vector3.Lerp(Game.m_Camera.transform.position, people.transform.position - offset, Time.deltaTime * 5);
                Game.m_Camera.GetComponent<GestureControl>().m_CameraOffset = Game.m_Camera.transform.position;
            }
            else
            {
                Game.MyUtils.Project.GoToVenue(MySys.VenueName.FetalMonitorRoom, false);
            }
        }
    }
}
