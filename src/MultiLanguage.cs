/*
 * Serializable pairing of a UI Text with a string key, editable in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MultiLanguage
{
    public Text _Text;
    public String key;
}
