/*
 * Shows the word being dragged above the pan; an empty word hides the preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPreview : MonoBehaviour
{
    public Text wordText;

    public void SetWord(string word)
    {
        wordText.text = word;
        if (string.IsNullOrEmpty(word))
        {
            SetActive(false);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
