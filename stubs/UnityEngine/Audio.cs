// Stand-in for Unity's AudioSource and AudioClip (see README): playback state over simulated time, no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float m_length;
		public AudioClip(string name, float length) { this.name = name; m_length = length; }
		public float length { get { return m_length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		public bool loop, playOnAwake = true;
		bool m_playing;
		float m_startTime, m_pausedAt, m_oneShotEnd;
		AudioClip m_oneShot;

		float Elapsed { get { return m_playing ? Time.time - m_startTime : m_pausedAt; } }
		float Length { get { return clip == null ? 0f : clip.length; } }

		// Playing from Play() until the clip's length has passed (or for ever when looping).
		public bool isPlaying { get { return enabled && gameObject.activeInHierarchy && (m_playing && (loop || Elapsed < Length) || oneShotPlaying != null); } }
		// The clip of the last PlayOneShot while it lasts (the host prints it).
		public AudioClip oneShotPlaying { get { return m_oneShot != null && Time.time < m_oneShotEnd ? m_oneShot : null; } }
		public float time
		{
			get { float e = Elapsed; return Length > 0f && loop ? e % Length : Mathf.Min(e, Length); }
			set { if (m_playing) m_startTime = Time.time - value; else m_pausedAt = value; }
		}

		public void Play() { m_playing = true; m_startTime = Time.time; m_pausedAt = 0f; }
		public void Stop() { m_playing = false; m_pausedAt = 0f; }
		public void Pause() { if (m_playing) { m_pausedAt = Elapsed; m_playing = false; } }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) { m_oneShot = clip; m_oneShotEnd = Time.time + clip.length; } }

		internal override void EngineAwake() { if (playOnAwake && clip != null && enabled) Play(); }
	}
}
