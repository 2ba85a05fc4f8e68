/*
 * Theme tile variant that adds nothing to the base tile initialization.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkinCollectItem : SkinBaseItem {


	public override void Initilize()
	{
		base.Initilize();
	}
}
