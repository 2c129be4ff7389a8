// Stand-in for Unity's particle components (see README): settings and play state only, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f, playbackSpeed = 1f;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public Color startColor = Color.white;
		bool m_playing, m_paused;
		float m_startTime, m_pausedAt;
		public bool isPlaying { get { return m_playing && !m_paused && (loop || Time.time - m_startTime < duration + startLifetime); } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !isPlaying && !m_paused; } }
		public float time { get { return m_paused ? m_pausedAt : m_playing ? Time.time - m_startTime : 0f; } }
		public int particleCount { get { return 0; } }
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
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_playing = false; m_paused = false;
			if (withChildren) foreach (Transform c in transform) foreach (ParticleSystem p in c.GetComponents<ParticleSystem>()) p.Stop(true);
		}
		public void Clear() { }
		public void Emit(int count) { }
		internal override void EngineAwake() { if (playOnAwake) Play(false); }
	}

	public class ParticleEmitter : Behaviour
	{
		public bool emit = true, useWorldSpace = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 localVelocity, worldVelocity, rndVelocity;
		public int particleCount { get { return 0; } }
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	public class MeshParticleEmitter : ParticleEmitter { public Mesh mesh; }
	public class EllipsoidParticleEmitter : ParticleEmitter { public Vector3 ellipsoid = Vector3.one; }

	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true, autodestruct;
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public float sizeGrow, damping = 1f;
		public Vector3 force, rndForce, localRotationAxis, worldRotationAxis;
	}

	public class ParticleRenderer : Renderer
	{
		public float lengthScale = 2f, velocityScale, maxParticleSize = 0.25f;
	}
}
