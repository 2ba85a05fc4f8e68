// Stand-in for UnityEngine.AudioSource: nothing sounds. It keeps the clip and loop flag the code sets, and counts
// as playing from Play until Stop (or until the clip's length has run, when not looping) and while a one-shot lasts.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startedAt, oneShotsEnd = float.MinValue;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying =>
            (playing && clip != null && (loop || Time.time < startedAt + clip.length)) || Time.time < oneShotsEnd;

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length);
        }
    }
}
