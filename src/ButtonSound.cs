/*
 * Holds an array of button audio clips and a Def/Gratz sound kind, with no playback code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class ButtonSound : MonoBehaviour
{
    public enum Type
    {
        Def,
        Gratz
    }

    public AudioClip[] audioClips;
}
