// Stand-in for Unity's audio (AudioSource, AudioClip): there is no sound device, so playing a clip writes a log line.
namespace UnityEngine
{
    // Unity's clips come from assets; here the host makes them with a name.
    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public void Play()
        {
            if (m_Clip == null) return;
            Debug.Log("Play " + m_Clip.name + " volume " + m_Volume);
        }

        // Nothing is sounding, so there is nothing to stop.
        public void Stop() { }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            Debug.Log("PlayOneShot " + clip.name + " volume " + m_Volume);
        }
    }
}
