/*
 * Makes the child Toggles act as one single-select group. Awake turns on only the first toggle,
 * colours each "Text" child and subscribes to changes. Any change recolours all toggles and raises
 * OnToggleChanged with each index that is on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleManger : MonoBehaviour
{

    public Toggle[] list;
    public bool interactable = true;
    public Event OnToggleChanged;
    public Color SelectColor = Color.white;
    public Color UncheckedColor = Color.white;
    private void Awake()
    {
        // Collected once, so toggles added later are not managed.
        list = GetComponentsInChildren<Toggle>();
        for (int i = 0; i < list.Length; i++)
        {
            Toggle tog = list[i];
            if (i > 0)
                tog.isOn = false;
            else
                tog.isOn = true;
            tog.onValueChanged.AddListener(OnValueChanged);

            Transform tran = tog.transform.Find("Text");
            if (tran != null)
            {
                tran.GetComponent<Text>().color = tog.isOn ? SelectColor : UncheckedColor;
            }
        }
    }

    private void Update()
    {
        foreach (var item in list)
        {
            // Re-applied every frame, so setting one toggle's interactable directly is
            // overwritten.
            item.interactable = interactable;
        }
    }

    public void ToggleChanged(int index)
    {
        for (int i = 0; i < list.Length; i++)
        {
            list[i].isOn = i == index;
        }
        // Invoked explicitly so listeners run even when the chosen toggle was already on and
        // setting isOn raised no event.
        list[index].onValueChanged.Invoke(list[index].isOn);
    }

    void OnValueChanged(bool value)
    {
        for (int i = 0; i < list.Length; i++)
        {
            Toggle tog = list[i];
            Transform tran = tog.transform.Find("Text");
            if (tran != null)
            {
                tran.GetComponent<Text>().color = tog.isOn ? SelectColor : UncheckedColor;
            }
            if (tog.isOn)
            {
                OnToggleChanged.Invoke(i);
            }
        }
    }

    [System.Serializable]
    public class Event : UnityEvent<int> { }
}
