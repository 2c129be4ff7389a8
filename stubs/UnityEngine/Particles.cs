// Stand-in for Unity's particle components (see README): settings and play state only, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f;
		public bool loop = true, playOnAwake = true;
		bool m_playing, m_paused;
		float m_startTime, m_pausedAt;
		public bool isPlaying { get { return m_playing && !m_paused && (loop || Time.time - m_startTime < duration + startLifetime); } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (m_paused) { m_startTime = Time.time - m_pausedAt; m_paused = false; }
			else if (!isPlaying) m_startTime = Time.time;
			m_playing = true;
			if (withChildren) foreach (Transform c in transform) foreach (ParticleSystem p in c.GetComponents<ParticleSystem>()) p.Play(true);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			if (m_playing && !m_paused) { m_pausedAt = Time.time - m_startTime; m_paused = true; }
			if (withChildren) foreach (Transform c in transform) foreach (ParticleSystem p in c.GetComponents<ParticleSystem>()) p.Pause(true);
		}
		/// <summary>
		/// Stop only clears this system's own flags, while Unity's Stop() also stops child systems
		/// by default.
		/// </summary>
		public void Stop() { m_playing = false; m_paused = false; }
		internal override void EngineAwake() { if (playOnAwake) Play(false); }
	}

	public class ParticleEmitter : Behaviour
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
	}
	public class MeshParticleEmitter : ParticleEmitter { }

	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true;
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public float sizeGrow;
	}

	public class ParticleRenderer : Renderer { }
}
