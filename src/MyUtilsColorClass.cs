/*
 * Gives the button title colour: RGB 67, 84, 254 scaled to the 0–1 range.
 */
using UnityEngine;

public class MyUtilsColorClass
{
   public Color BtTitle()
   {
        return new Color(67/255f, 84 / 255f, 254 / 255f);
   }
    
}
