/*
 * Theme tile variant whose setup is exactly the base tile setup.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinBuyItem : SkinBaseItem {

	public override void Initilize()
	{
		base.Initilize();
	}
}
