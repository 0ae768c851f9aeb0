/*
 * A progress bar that follows 50 units above a world object. When its value reaches 1, it hides
 * itself and restarts the bar, and if Show supplied an amount it spawns a profit animation at that
 * object. Init sets the target object and an id that GetId returns.
 */
using static Game;
using UnityEngine;
using UnityEngine.UI;

public class RoundProgressbar : MonoBehaviour
{
    public Progressbar progressbar;
    GameObject posObj;
    string id;
    BigNumber num;

    void Start()
    {       
        progressbar.OnValueChanged.AddListener(this.OnValueChanged);
    }
    public void Init(GameObject posObj,string id)
    {
        this.posObj = posObj;        
        this.id = id;
    }
    public string GetId()
    {
        return id;
    }
    void Update()
    {
        Vector3 pos = Tools.WorldToUgui(posObj);
        pos.y += 50;
        GetComponent<RectTransform>().anchoredPosition = pos;
    }
    public void Show(BigNumber num)
    {
        this.num = num;
    }
    void OnValueChanged(float Value)
    {
        if(Value >= 1)
        {
            gameObject.SetActive(false);
            progressbar.StartValue();
            // num stays null until Show is called, so a bar that completes without Show only
            // resets.
            if(num != null)
            {
                ProfitAni ani = (ProfitAni)Cmps.LoadCmp("profitAni");
                ani.transform.SetParent(transform.parent.transform);
                          
                ani.Show(num,this.posObj);
            }
        }
    }
}
