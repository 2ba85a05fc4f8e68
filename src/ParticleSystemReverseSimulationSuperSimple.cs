/*
 * Plays the particle systems under this object backwards: each frame the first system is cleared
 * and every system is re-simulated to a slightly earlier time, counting down from startTime.
 * OnEnable gathers the systems once and restarts that countdown.
 */
using UnityEngine;

public class ParticleSystemReverseSimulationSuperSimple : MonoBehaviour
{

    ParticleSystem[] particleSystems;
    float[] simulationTimes;

    public float startTime = 2.0f;

    public float simulationSpeedScale = 1.0f;


    void Initialize()
    {
        // Only children active at first enable are collected, and the list is not refreshed later;
        // index 0 is the one seeded and cleared.
        particleSystems = GetComponentsInChildren<ParticleSystem>(false);
        // Initialize simulation times
        simulationTimes = new float[particleSystems.Length];
    }

    void OnEnable()
    {
        if (particleSystems == null)
        {
            Initialize();
        }

        // Reset all Particle Systems simulation times
        for (int i = 0; i < simulationTimes.Length; i++)
        {
            simulationTimes[i] = 0.0f;
        }

        // Seed particle systems
        particleSystems[0].Simulate(startTime, true, false, true);
    }

    void Update()
    {
        // Stop first Particle System
        particleSystems[0].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        // Go through all of the Particle Systems backwards
        for (int i = particleSystems.Length - 1; i >= 0; i--)
        {
            bool previousSetting = particleSystems[i].useAutoRandomSeed;
            // Turning off the automatic seed keeps each re-simulation on the same random sequence,
            // so the particles match between frames.
            particleSystems[i].useAutoRandomSeed = false;
            particleSystems[i].Play(false);
            float simDelta = particleSystems[i].main.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            simulationTimes[i] -= simDelta * particleSystems[i].main.simulationSpeed * simulationSpeedScale;
            // Calculate local simulation time
            float localSimulationTime = startTime + simulationTimes[i];
            particleSystems[i].Simulate(localSimulationTime, false, false, true);
            // Restore the previous seed setting
            particleSystems[i].useAutoRandomSeed = previousSetting;
            if (localSimulationTime < 0.0f)
            {
                particleSystems[i].Play(false);
                particleSystems[i].Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
