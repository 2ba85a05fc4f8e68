/*
 * Positions and names a recycled list item by its index and passes it to the owning list's
 * callbacks. WarpContent must be set before Index or ReInit is used, since both read the owner's
 * layout method and callback delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[DisallowMultipleComponent]
public class UIWarpContentItem : MonoBehaviour
{
	private int index = 0;

	UIWarpContent warpContent;

    void OnDestroy()
    {
        warpContent = null;
    }
    
    public UIWarpContent WarpContent
	{
		set{
			warpContent = value;
		}
	}

    public void ReInit()
    {
        if (warpContent.onItemChange != null)
        {
            warpContent.onItemChange(gameObject, index);
        }
    }
    
    public int Index
	{
		get{
			return index;
		}
		set{
			index = value;
			transform.localPosition = warpContent.getLocalPositionByIndex(index);

            // Single-digit indexes get a leading zero, so index 7 gives the name "07" and 12 gives
            // "12".
            this.gameObject.name = index < 10 ? "0" + index : "" + index;
          
            // Negative indexes still move and rename the item but skip the initialize callback.
            if(warpContent.onInitializeItem != null && index >= 0)
			{
				warpContent.onInitializeItem(gameObject, index);
			}
		}
	}



    IEnumerator ChangeName()
    {
        yield return new WaitForSeconds(0.04f);
        transform.localPosition = warpContent.getLocalPositionByIndex(index);
        this.gameObject.name = index < 10 ? "0" + index : "" + index;
    }
}
