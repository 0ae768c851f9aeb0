/*
 * Groups a save-data helper (Data) and a resource cache (Res).
 */
using UnityEngine;

public class SystemClass
{
    public SysData Data = new SysData();
    public SysRes Res = new SysRes();
}
