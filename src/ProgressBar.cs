/*
 * Sizes a bar image's width to a fraction of a pixel span taken from the length array, clamping at
 * the full span, with the height fixed at 24.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	public int[] length;

    public Image image;

    public void SetFloat(float precent)
    {
        if (precent >= 1.0f)
        {
            var deltaValue = length[1] - length[0];
            if (image)
            {
                image.rectTransform.sizeDelta = new Vector2(deltaValue, 24);
            }
            
        }
        else
        {
            var deltaValue = length[1] - length[0];
            // Example: length {10, 210} at 0.25 gives 200 × 0.25 = 50 wide; 1.0 or more gives 200.
            var finalValue = deltaValue * precent;
            
            if(image)
            image.rectTransform.sizeDelta = new Vector2(finalValue, 24);
        }
      
    }

}
