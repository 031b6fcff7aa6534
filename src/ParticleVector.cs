using UnityEngine;

/// <summary>
/// Plays and stops a group of particle systems together.
/// </summary>
public class ParticleVector : MonoBehaviour
{
    public ParticleSystem[] particles = new ParticleSystem[0];

    public void Play()
    {
        foreach (ParticleSystem p in particles)
        {
            p.Play();
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem p in particles)
        {
            p.Stop();
        }
    }
}
