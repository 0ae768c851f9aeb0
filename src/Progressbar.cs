/*
 * Mirrors Value onto the Progress image's fill amount and raises OnValueChanged with it every
 * frame in play mode. It does the same on each gizmo draw in the editor, so the inspector value
 * previews in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 进度条API
/// </summary>
[RequireComponent(typeof(Image))]
public class Progressbar : MonoBehaviour
{
    /// <summary>
    /// 进度条
    /// </summary>
    public Image Progress;
    /// <summary>
    /// 进度条间隔 范围为（0-1）
    /// </summary>
    [Range(0, 1)]
    public float Value;

    [Serializable]
    public class Event : UnityEngine.Events.UnityEvent<float> { }
    public Event OnValueChanged;

    private void Awake()
    {
        // Any value set in the inspector is discarded when play starts.
        Value = 0;
    }

    void OnDrawGizmos()
    {
        Progress.fillAmount = Value;

        OnValueChanged.Invoke(Value);
    }

    void Update()
    {
        Progress.fillAmount = Value;

        OnValueChanged.Invoke(Value);
    }

    /// <summary>
    /// 重置进度
    /// </summary>
    public void StartValue()
    {
        Value = 0;
    }
}
