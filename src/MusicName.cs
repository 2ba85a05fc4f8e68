/*
 * Name of the background music clip, loaded from the Music resources folder.
 */
using UnityEngine;

public class MusicName {
    public const string Normal = "Word Garden_BGM";
}
