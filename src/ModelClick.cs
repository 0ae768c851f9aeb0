/*
 * Base for clickable scene models. OnModelClick moves the camera to clickPos, then asks the
 * subclass to load its UI through LoadCmp, passing a callback that moves the camera to exitPos.
 * Both moves use fieldOfView and are skipped when isMoveCamera is false. When the return move
 * happens depends on when the subclass invokes the callback.
 */
using DG.Tweening;
using UnityEngine;

public abstract class ModelClick : DataManagerBase
{
    /// <summary>
    /// 是否拥有镜头移动功能
    /// </summary>
    protected bool isMoveCamera = true;

    protected float fieldOfView = 10f;

    protected Vector3 clickPos;

    protected Vector3 exitPos;

    protected Camera m_Camera;

    protected abstract void LoadCmp(UnityEngine.Events.UnityAction call);
    protected virtual void Start()
    {
        m_Camera = Camera.main;
    }

    public void OnModelClick()
    {
        if (isMoveCamera)
        {
            Game.MyUtils.Tools.MoveCamera(clickPos, fieldOfView);
        }

        LoadCmp(() => 
        {
            if (isMoveCamera)
            {
                Game.MyUtils.Tools.MoveCamera(exitPos, fieldOfView);
            }
        });
    }
}
