/*
 * Writes a time value and one of three fixed activity labels onto two 3D text meshes.
 */
using UnityEngine;

public class IntervalTime : MonoBehaviour
{
    public enum DescType
    {
        Clean,
        PhysicalExercise,
        Operation
    }
    public TextMesh time;
    public TextMesh desc;

    public void Show(float time, DescType type)
    {
        // The "f1" format keeps one decimal, so 2.46 shows as "2.5". A type outside the three
        // cases leaves the label as it was.
        this.time.text = time.ToString("f1");
        switch (type)
        {
            case DescType.Clean:
                desc.text = "清 洁 中";
                break;
            case DescType.PhysicalExercise:
                desc.text = "锻 炼 中";
                break;
            case DescType.Operation:
                desc.text = "手 术 中";

                break;
        }
    }

}
