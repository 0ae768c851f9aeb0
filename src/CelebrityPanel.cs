/*
 * Shows or hides this panel by switching its GameObject's active state.
 */
using UnityEngine;

public class CelebrityPanel : MonoBehaviour
{
    public void Show(string id)
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
