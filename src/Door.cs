/*
 * Wraps the door's Animator. SwitchAnim sets an animation bool and stores a callback, which
 * OnDoorWait invokes through MySys.Call. IsAnimStart returns true only when both isOpen and
 * isClose are false, meaning the door is idle.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Door : MonoBehaviour
{
    private Animator animator;
    private UnityAction call;
    private void Start()
    {
        animator = GetComponent<Animator>();
    }
    public void OnDoorWait()
    {
        if (call != null)
        {
            MySys.Call(call);
        }
    }
    public void DoorClose()
    {
        animator.SetBool("isClose", true);
    }
    /// <summary>
    /// Clearing both bools puts the animator back into the state IsAnimStart reports as idle.
    /// </summary>
    public void OnExitClose()
    {
        animator.SetBool("isOpen", false);
        animator.SetBool("isClose", false);
    }
    public void SwitchAnim(string animName, bool val, UnityAction eventCall)
    {
        animator.SetBool(animName, val);
        // The stored callback is not cleared after it runs, so a later OnDoorWait without a new
        // SwitchAnim calls it again.
        call = eventCall;
    }
    public bool IsAnimStart()
    {
        bool isOpen = animator.GetBool("isOpen");
        bool isClose = animator.GetBool("isClose");
        bool isIdle = false;
        if (isOpen == false && isClose == false)
        {
            isIdle = true;
        }
        return isIdle;
    }
}
