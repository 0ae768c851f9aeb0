/*
 * Shows one reception desk object for each gate entry whose level is above zero, refreshing on
 * gate level changes; a click opens the enter panel.
 */
using static Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Reception : ModelClick
{
    public List<GameObject> list;
    void Start()
    {
        base.Start();
        clickPos = new Vector3(24.28344f, 35.80746f, -26.83975f);
        exitPos = new Vector3(clickPos.x, clickPos.y + 3, clickPos.z);
        Refresh();
        BindData(DataManager.DataGate, DataGate.EventType.LEVEL_CHANGE, Refresh);
    }
    private void Refresh(object obj = null)
    {
        var Info = DataManager.DataGate.Info;
        for (int i = 0; i < list.Count; i++)
        {
            // Gate info is read at each list index, so it must hold at least list.Count entries.
            var item = Info[i];
            int level = item["level"];
            list[i].SetActive(level > 0);
        }
    }
    public NpcAnim GetNpcAnim(int index)
    {
        // The NPC is found by child name, so each desk object must contain npc_croupier_04.
        return list[index].transform.Find("npc_croupier_04").GetComponent<NpcAnim>();
    }
    protected override void LoadCmp(UnityAction call)
    {
        EnterPanel panel = (EnterPanel)MyUtils.Cmps.LoadCmp("EnterPanel");
        panel.Init(call);
    }
}
