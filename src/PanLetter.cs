/*
 * One letter tile of the pan. It shows its letter and, while LineDrawer has it in the dragged word,
 * its selected background.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanLetter : MonoBehaviour
{
    public Text letterText;
    public Image selectedImage;
    /// <summary>
    /// The tile's letter, upper-cased; LineDrawer appends it to the word being dragged.
    /// </summary>
    public string letter = string.Empty;

    public void SetLetter(string value)
    {
        letter = value;
        letterText.text = value;
        IsSelected(false);
    }

    public void IsSelected(bool selected)
    {
        selectedImage.enabled = selected;
    }
}
