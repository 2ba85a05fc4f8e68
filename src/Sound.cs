/*
 * The game's sound effects: buttons, in-game events and combo cheers, each clip found by its enum
 * name under Resources "Sound" and played once through the AudioSource beside this component. The
 * sound switch saved by GDAudio (SYLARIO_SoundEnabled) silences them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour
{
    public enum Button { Default }

    public enum Others
    {
        Butterfly_Automove, Butterfly_Fail, Butterfly_Level_Select, Butterfly_Lose, Butterfly_Map_Fall,
        Butterfly_Map_Gift, Butterfly_Map_Idle, Butterfly_Target_Splash, CoinWord, EnterGame, ExtraCollect,
        ExtraGet, GetCoin, LastWord, MainButton, Match, MultiHint, PanelClose, PanelShow, PassFriend,
        ProgressIncrease, Repeat, SignClaim, SpecificChangeCell, SpecificHint, Usehint, WheelStop,
        WinAddScore, WinPopup, missionconpleted
    }

    public enum Combo
    {
        Good_Music, Good_Sound, Great_Music, Great_Sound, Excellent_Music, Excellent_Sound,
        Amazing_Music, Amazing_Sound, Outstanding_Music, Outstanding_Sound, Unbelievable_Music, Unbelievable_Sound
    }

    /// <summary>
    /// Clips for the letters of a word being drawn: the n-th letter plays the n-th clip, the last
    /// one repeating for longer words.
    /// </summary>
    public AudioClip[] selectLetterClips;

    public static Sound instance;

    private AudioSource audioSource;
    private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayButton(Button type = Button.Default)
    {
        PlayClip("Button_" + type, 1f);
    }

    public void Play(Others type, float volume = 1f)
    {
        PlayClip(type.ToString(), volume);
    }

    public void Play(Combo type, float volume = 1f)
    {
        PlayClip(type.ToString(), volume);
    }

    public void PlaySelectLetter(int letterCount)
    {
        if (selectLetterClips == null || selectLetterClips.Length == 0 || letterCount <= 0)
        {
            return;
        }
        PlayClip(selectLetterClips[Mathf.Min(letterCount, selectLetterClips.Length) - 1], 1f);
    }

    private void PlayClip(string clipName, float volume)
    {
        AudioClip clip;
        if (!clips.TryGetValue(clipName, out clip))
        {
            clip = Resources.Load<AudioClip>("Sound/" + clipName);
            clips[clipName] = clip;
        }
        PlayClip(clip, volume);
    }

    private void PlayClip(AudioClip clip, float volume)
    {
        if (clip == null || !UPlayerPrefs.GetBool(SYLARIOSave.SoundEnabled, true))
        {
            return;
        }
        audioSource.PlayOneShot(clip, volume);
    }
}
