/*
 * Places a collectible star at a random spot inside a room. When collected, it adds to that room's
 * live count and flies a star effect to the live broadcast star counter.
 */
using UnityEngine;

public class Stars : MonoBehaviour
{
    public void Show(GameObject parent)
    {
        gameObject.SetActive(true);
        transform.parent = parent.transform;
        float minX;
        float minY;
        float maxX;
        float maxY;
        // Each room name maps to a local x and z rectangle. A parent with any other name gets all
        // zeros, so the star sits at the parent's origin.
        switch (parent.name)
        {
            case "FetalMonitorRoom":
                minX = 0.1116f;
                minY = -0.0406f;
                maxX = 0.0491f;
                maxY = -0.1511f;
                break;
            case "Yoga":
                minX = -0.0347f;
                minY = -0.0429f;
                maxX = -0.13f;
                maxY = -0.08f;
                break;
            case "DeliveryRoom":
                minX = 0.098f;
                minY = -0.2813f;
                maxX = 0.0317f;
                maxY = -0.3775f;
                break;
            case "Restaurant":
                minX = -0.0806f;
                minY = -0.309f;
                maxX = -0.1428f;
                maxY = -0.4257f;
                break;
            case "PostpartumRepairRoom":
                minX = -0.1361f;
                minY = -0.1719f;
                maxX = -0.2112f;
                maxY = -0.2191f;
                break;
            default:
                minX = 0;
                minY = 0;
                maxX = 0;
                maxY = 0;
                break;
        }
        // Random.Range accepts its bounds in either order, so a min above max still yields a value
        // between them. The star floats 0.02 above the parent.
        float x = UnityEngine.Random.Range(minX, maxX);
        float y = UnityEngine.Random.Range(minY, maxY);
        transform.localPosition = new Vector3(x, 0.02f, y);
    }

    public void AddStars()
    {
        // The count is keyed by the parent's name, so Show must have parented the star first.
        // Destroy only takes effect after this frame, so gameObject is still usable by StarsFly
        // below.
        Game.DataManager.DataLive.AddNum(transform.parent.name);
        Destroy(gameObject);
        GameObject starsFly = Game.MyUtils.Project.LoadParticle("feixing");
        starsFly.transform.SetParent(GameObject.Find(MySys.CanvasNodePath).transform.Find("TipsPanel").transform);
        starsFly.GetComponent<StarsFly>().Show(gameObject);
    }
}
