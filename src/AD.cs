public class AD
{
    public void Load(UnityEngine.Events.UnityAction<object> call)
    {
        // Nothing sets this false, so the callback always receives success.
        bool isSuccess = true;

        Game.DataManager.DataUser.AddADNum(); // 记录
                
        // Invoked only after the count is recorded.
        MySys.Call(call, isSuccess);
    }
}
