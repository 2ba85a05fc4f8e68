/*
 * Runs every object in objects through the inherited adjustBottom, passing true from ShowAd and
 * false from RemoveAd so both calls act on the same set; ShowAd always returns true.
 */
using UnityEngine;

public class AdjustPlaceScene : AdjustUI
{
    public GameObject[] objects;
    
    public GameObject ComboEffect;

    public RectTransform wordRegion;

    public Transform bonusRegion;

    public Transform tipRegion;
    
    public override bool ShowAd()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            adjustBottom(objects[i], true);
        }
        return true;
    }

    public override void RemoveAd()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            adjustBottom(objects[i], false);
        } 
    }
    
}
