/*
 * Builds a legacy Unity particle system at runtime. Start adds an emitter, animator and renderer
 * to this object. InitParticles then sets particle sizes, growth, a yellow fade-in-fade-out colour
 * ramp and the material set in the inspector.
 */
using UnityEngine;

public class PowergridParticles : MonoBehaviour {
	
	public Material ParticleMaterial;
	
	private ParticleEmitter m_particleEmitter;
	private ParticleAnimator m_particleAnimator;
	private ParticleRenderer m_particleRenderer;
	
	// Use this for initialization
	void Start () {
		
		// Create Emitter
		m_particleEmitter = (ParticleEmitter)gameObject.AddComponent("MeshParticleEmitter");
		
		// Create Animator
		m_particleAnimator = gameObject.AddComponent<ParticleAnimator>();	
		
		// Create Renderer
		m_particleRenderer = gameObject.AddComponent<ParticleRenderer>();
		
		// Must follow the three AddComponent calls, since InitParticles writes to each component.
		InitParticles();
	}
	
	private void InitParticles()
	{
		
		m_particleEmitter.minSize = 0.08f;
		m_particleEmitter.maxSize = 0.18f;
		
		m_particleAnimator.sizeGrow = 0.8f;
		m_particleAnimator.doesAnimateColor = true;
		
		Color[] colorAnimation = m_particleAnimator.colorAnimation;
		// Alpha climbs from about 0.04 to 1 at the middle key and back, fading each particle in
		// and out.
		colorAnimation[0] = new Color(1,1,0,0.039215688f);
		colorAnimation[1] = new Color(1,1,0,0.7058824f);
		colorAnimation[2] = new Color(1,1,0,1);
		colorAnimation[3] = new Color(1,1,0,0.7058824f);
		colorAnimation[4] = new Color(1,1,0,0.039215688f);
		m_particleAnimator.colorAnimation = colorAnimation;
		
		m_particleRenderer.material = ParticleMaterial;	
		
	}	
}
