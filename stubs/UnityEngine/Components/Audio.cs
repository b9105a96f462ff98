// Stand-in for UnityEngine's AudioClip and AudioSource (no Unity here): play state only, no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        // True from Play until Stop or Pause (clips never end here).
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
