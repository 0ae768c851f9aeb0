/*
 * Lists the names of the data systems that DataManagerClass.Init looks up on itself by name and
 * registers into its DataList, in this order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据的信息
/// </summary>
public class DataInfo
{
    /// <summary>
    /// 数据的名称
    /// </summary>
    protected List<string> DataNames;

    /// <summary>
    /// 构造方法
    /// </summary>
    public DataInfo()
    {
        // Each string must match a field name on DataManagerClass. It is also the key under which
        // that system's section is saved and loaded.
        List<string> tempList = new List<string>();
        tempList.Add("DataUser");
        tempList.Add("DataTimeRun");
        tempList.Add("DataSetting");
        tempList.Add("DataMap");
        tempList.Add("DataPeople");
        tempList.Add("DataGate");
        tempList.Add("DataWard");

        tempList.Add("DataFetalMonitorRoom");
        tempList.Add("DataYoga");
        tempList.Add("DataExtension");
        tempList.Add("DataDeliveryRoom");
        tempList.Add("DataWC");
        tempList.Add("DataLive");
        tempList.Add("DataPropaganda");

        tempList.Add("DataVending");
        tempList.Add("DataRestaurant");
        tempList.Add("DataPostpartumRepairRoom");
        tempList.Add("DataGarbage");

        tempList.Add("DataTask");
        tempList.Add("DataBuff");

        tempList.Add("DataGuide");
        tempList.Add("DataSignIn");

        tempList.Add("DataLuck");

        DataNames = tempList;
    }
}
