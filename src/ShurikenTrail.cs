/*
 * Plays its particle systems and trail for a given time: Play starts them and arms a timer, and
 * Update counts it down each frame, then stops the particles and hides the trail.
 */
using UnityEngine;

public class ShurikenTrail : MonoBehaviour 
{
	public ParticleSystem[] particles;
	public SM_trailFadeCharp trail;
	float timer = 0;
	
	public void Play(Attack target,float time)
	{
		// Shortened by one smoothed frame, e.g. time 1 at 0.02 gives 0.98; the trail's stayTime
		// loses two frames.
		timer = time - Time.smoothDeltaTime;
		for(int i = 0; i < particles.Length; i++)
		{
			ParticleSystem particle = particles[i];
			if(particle != null)
			{
				particle.Play();
			}
		}
		trail.stayTime = time - Time.smoothDeltaTime* 2;
	}
	
	void Update () 
	{
		if(timer>0)
		{
			timer -= Time.deltaTime;
			if(timer<=0)
			{
				for(int i = 0; i < particles.Length; i++)
				{
					ParticleSystem particle = particles[i];
					if(particle != null)
					{
						particle.Stop();
					}
				}
				trail.gameObject.SetActive(false);
			}
		}
	}
}
