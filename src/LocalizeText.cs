/*
 * On Start, fills the sibling Text with the localized string for languageKey and turns backslash-n
 * sequences into line breaks; when Value differs from -1000, Value fills the {0} placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {

	public const int invalidateValue = -1000;

    public string languageKey;


    public int Value = invalidateValue;

	void Start () 
	{
		if (Value != invalidateValue)
		{
			if (languageKey != null)
			{
				GetComponent<Text>().text = string.Format(Language.Get (languageKey).Replace("\\n", "\n"), Value);
			}
		}
		else
		{
			if (languageKey != null)
			{
				GetComponent<Text>().text = Language.Get(languageKey).Replace("\\n", "\n");
			}
		}
	
	}

}
