// Plain stand-in for the engine (UnityEngine): AudioSource and AudioClip, state only; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public float volume = 1f;
        public bool loop;

        // Playing from Play until Stop or Pause (clips have no length here).
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        // A one-shot leaves the source's own clip and state as they are.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
