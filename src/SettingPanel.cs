/*
 * A settings panel with a single slider switch bound to the sound setting. Start subscribes to the
 * slider and sets its state from DataSetting.IsSound, and OnChange writes the state back.
 */
using DG.Tweening;
using static Game;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class SettingPanel : MonoBehaviour
{
    public SliderButton sliderButton;

    void Start()
    {
        sliderButton.OnChange.AddListener(this.OnChange);
        Refresh();
    }
    void Refresh()
    {
        if (DataManager.DataSetting.IsSound)
        {
            sliderButton.ChangeState(1);
        }
        else
        {
            sliderButton.ChangeState(0);
        }
    }
    void OnChange()
    {
        float val = sliderButton.value;
        // Only exact values 0 and 1 change the setting; any in-between slider value leaves it as
        // it was.
        if(0f.Equals(val)){
            DataManager.DataSetting.SetSound(false);
        }
        else if(1f.Equals(val))
        {
            DataManager.DataSetting.SetSound(true);
        }
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
