/*
 * Creates the shared utility services once, guarded by a flag, so repeated Init calls do nothing.
 */
using UnityEngine;

public class MyUtilsClass 
{
    public SystemClass Sys;
    public MyUtilsToolsClass Tools;
    public MyUtilsProjectClass Project;
    public MyUtilsMusicClass Music;
    public MyUtilsDataClass Data;
    public MyUtilsConfigClass Config;
    public MyUtilsColorClass Color;
    public MyUtilsCmpsClass Cmps;
    public GA_SDK GA_SDK;

    public bool IS_DEBUG // 调试模式
    {
        get
        {
            return MySys.isDebug;
        }
    }
    bool isinit;
    public void Init()
    {
        if (!isinit)
        {
            isinit = true;
            // Sys is built before LoadConfigs runs because config loading reads files through
            // Game.MyUtils.Sys.Res. This also means Init must run on the static Game.MyUtils
            // instance.
            Sys = new SystemClass();
            Tools = new MyUtilsToolsClass();
            Project = new MyUtilsProjectClass();
            Music = new MyUtilsMusicClass();
            Data = new MyUtilsDataClass();
            Config = new MyUtilsConfigClass();
            Color = new MyUtilsColorClass();
            Cmps = new MyUtilsCmpsClass();
            GA_SDK = new GA_SDK();
            GA_SDK.Init();
            this.Config.LoadConfigs();
        }
    }
}
