/*
 * A delivery-room venue that names itself and takes its config table in InitRefresh, and raises
 * DeliveryCompleted with no data when a delivery finishes.
 */
using Newtonsoft.Json.Linq;
using static Game;

public class DataDeliveryRoom : VenueBase
{
    public static class EType
    {
        public static string DeliveryCompleted = "DeliveryCompleted";
    }


    public override void InitRefresh() {
        VenueName = "DeliveryRoom";
        base.InitRefresh();
        config = MyUtils.Config.DeliveryRoom;
    }

    public void Delivery() {
        Emit(EType.DeliveryCompleted);
    }
}
