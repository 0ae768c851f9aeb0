/*
 * Loading screen: loads build index 1 in the background with activation held back, fills the
 * progress bar by elapsed time, and lets the scene activate once the bar reaches 1. The icon
 * slides along with the bar's value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{

    public Progressbar progress;
    public RectTransform icon;
    public Image loading;

    private AsyncOperation async;

    // Use this for initialization
    private void Start()
    {
        progress.OnValueChanged.AddListener(OnValueChanged);
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        async = SceneManager.LoadSceneAsync(1);
        // Keeps the loaded scene from activating until OnValueChanged sees the bar full.
        async.allowSceneActivation = false;
        yield return null;
    }

    // Update is called once per frame
    private void Update()
    {
        // Scrolls the loading texture diagonally by 0.1 units per second.
        loading.material.mainTextureOffset += new Vector2(-1, -1) * (Time.deltaTime / 10);
        // The bar fills at one unit per second of elapsed time, about one second to full,
        // independent of the load's own progress.
        progress.Value += Time.deltaTime;
    }

    private void OnValueChanged(float value)
    {
        if (value >= 1)
        {
            async.allowSceneActivation = true;
        }

        float w = progress.GetComponent<RectTransform>().rect.width - icon.rect.width;
        Vector3 pos = icon.localPosition;
        // Example with bar width 500 and icon width 46: w is 454, so value 0 gives x -227, 0.5
        // gives 0 and 1 gives 227.
        float x = value * w - 227;

        icon.localPosition = new Vector3(x, pos.y, pos.z);
    }

    /// <summary>
    /// Runs in the editor's gizmo pass too, so the icon also follows the bar while editing.
    /// </summary>
    private void OnDrawGizmos()
    {
        float w = progress.GetComponent<RectTransform>().rect.width - icon.rect.width;
        Vector3 pos = icon.localPosition;
        float x = progress.Value * w - 227;
        icon.localPosition = new Vector3(x, pos.y, pos.z);
    }
}
