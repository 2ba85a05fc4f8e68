/*
 * Adds no behaviour to NoviceGuide besides declaring a material array and a word list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyInGuide : NoviceGuide
{
    private Material[] highlightMaterial;

    List<Word> wordList = new List<Word>();

    private void OnDisable()
    {

    }

}
