/*
 * Shows a text bubble above a world object. Show sets the text and the initial position; Update
 * then keeps the bubble 40 units above that object and destroys it once two seconds have passed
 * since it became active.
 */
using DG.Tweening;
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class Dialogbox : MonoBehaviour
{
    public Text desc;
    float time;
    GameObject posObj;
    
    public void Show(string desc,GameObject posObj)
    {
        this.desc.text = desc;
        this.posObj = posObj;
        GetComponent<RectTransform>().anchoredPosition = Tools.WorldToUgui(posObj);
        gameObject.SetActive(true);
    }    
    void Update()
    {        
        time += Time.deltaTime;
        if(time >= 2)
        {
            Destroy(gameObject);
        }
        Vector2 pos = Tools.WorldToUgui(posObj);
        pos.y += 40;
        GetComponent<RectTransform>().anchoredPosition = pos;
    }   
}
