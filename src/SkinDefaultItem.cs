/*
 * Theme tile variant that initializes exactly as the base tile does.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinDefaultItem : SkinBaseItem {

	
	public override void Initilize()
	{		
        base.Initilize();
	}
}
