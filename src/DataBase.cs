using Newtonsoft.Json.Linq;
/// <summary>
/// 数据类基类 统一生命周期
/// </summary>
public abstract class DataBase : EventBase
{
    /// <summary>
    /// 数据初始化
    /// </summary>
    public abstract void InitData(JToken dataInfo);
    /// <summary>
    /// 启动刷新
    /// </summary>
    public abstract void InitRefresh();
    /// <summary>
    /// 跨日活动
    /// </summary>
    public abstract void OnDayChange();
    /// <summary>
    /// 每秒执行
    /// </summary>
    public abstract void AddTick(long tick);
}
