/*
 * Plays background music and one-shot sound effects through one AudioSource, with the music and
 * sound switches saved in UPlayerPrefs. Awake loads the switches, indexes every clip under Sound
 * by name, and registers the component as the static instance that the static API forwards to.
 * Awake must therefore run before any static call.
 */
using System.Collections.Generic;
using UnityEngine;

public class GDAudio : MonoBehaviour {

    public static bool MusicEnabled {
        get {
            return mono._musicEnabled;
        }
        set {
            // The setting is saved first. Enabling replays the remembered track from the start,
            // and disabling stops playback.
            mono.SetMusicEnabled (value);

            if (mono._musicEnabled) {
                mono._PlayMusic (string.Empty);
            } else {
                mono.StopMusic ();
            }
        }
    }
    public static bool SoundEnabled {
        get {
            return mono._soundEnabled;
        }
        set {
            mono.SetSoundEnabled (value);
        }
    }

    public static void PlayMusic (string name) {
        mono._PlayMusic (name);
    }
    /// <summary>
    /// An empty name plays the default button sound through Sound instead of a named clip.
    /// </summary>
    public static void PlaySound (string name = "") {
        if (name.Equals (string.Empty)) {
            Sound.instance.PlayButton (Sound.Button.Default);
        } else {
            mono._PlaySound (name);
        }
    }
    public static void PlaySound (AudioClip clip) {
        mono._PlaySound (clip);
    }

    AudioSource audioPlayer;

    bool _musicEnabled;
    bool _soundEnabled;

    /// <summary>
    /// Set in Awake. The static properties and methods all go through it.
    /// </summary>
    static GDAudio mono = null;
    string currentMusic = string.Empty;

    Dictionary<string, AudioClip> soundDict;

    void Awake () {
        audioPlayer = GetComponent<AudioSource> ();

        _musicEnabled = UPlayerPrefs.GetBool ("SYLARIO_MusicEnabled", true);
        _soundEnabled = UPlayerPrefs.GetBool ("SYLARIO_SoundEnabled", true);

        InitSounds ();

        mono = this;
    }

    void InitSounds () {
        var clips = GD.LoadAll<AudioClip> ("Sound");
        // Keyed by clip name. Two clips with the same name make Add throw.
        soundDict = new Dictionary<string, AudioClip> (clips.Length);
        for (var i = 0; i < clips.Length; i++) {
            var clip = clips[i];
            soundDict.Add (clip.name, clip);
        }
    }

    #region Music

    void SetMusicEnabled (bool enabled) {

        _musicEnabled = enabled;
        UPlayerPrefs.SetBool ("SYLARIO_MusicEnabled", enabled);
    }

    /// <summary>
    /// An empty name replays the current track. A new name is remembered even while music is off,
    /// so enabling music later plays it. Repeating the current name returns at once and does not
    /// restart the track.
    /// </summary>
    void _PlayMusic (string name = "") {
        if (!name.Equals (string.Empty)) {
            if (name.Equals (currentMusic)) {
                return;
            }
            currentMusic = name;
        }

        if (_musicEnabled) {
            // A missing clip leaves whatever was playing untouched.
            AudioClip aclip = GD.Load<AudioClip> ("Music/" + currentMusic);
            if (aclip) {
                audioPlayer.clip = aclip;
                audioPlayer.loop = true;
                audioPlayer.Play ();
            }
        }
    }

    void StopMusic () {
        audioPlayer.Stop ();
    }

    #endregion

    #region Sound

    void SetSoundEnabled (bool enabled) {

        _soundEnabled = enabled;
        UPlayerPrefs.SetBool ("SYLARIO_SoundEnabled", enabled);
    }

    /// <summary>
    /// Names not found among the loaded clips are ignored without error.
    /// </summary>
    void _PlaySound (string name) {
        if (_soundEnabled) {
            AudioClip aclip;
            if (soundDict.TryGetValue (name, out aclip)) {
                audioPlayer.PlayOneShot (aclip);
            }
        }
    }
    /// <summary>
    /// Plays the given clip directly, bypassing the name lookup.
    /// </summary>
    void _PlaySound (AudioClip clip) {
        if (_soundEnabled) {
            audioPlayer.PlayOneShot (clip);
        }
    }

    #endregion
}
