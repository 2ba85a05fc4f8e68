/*
 * ScriptableObject base that carries a word data version; the daily word library extends it.
 */
using System;
using UnityEngine;

[Serializable]
public class WordLib : ScriptableObject
{

    public int wordVersion;

	

}
