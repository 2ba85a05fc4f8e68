// Stand-in for UnityEngine.AudioSource: nothing sounds. It keeps the clip and loop flag the code sets.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public void Play() { }
        public void Stop() { }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
