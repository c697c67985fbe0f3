/*
 * Restarts its ParticleSystem from the beginning whenever the object is enabled, stopping it first
 * if still playing, and stops it on disable, so a reused instance never carries on an old
 * emission.
 */
using UnityEngine;

public class stgParticleSpecialDespawnHandle : MonoBehaviour
{

    public float moveTime = 1.0f;

    float timerCount = 0;
    void Start()
    {
        timerCount = 0;
    }

    private void OnEnable()
    {
        timerCount = 0;

        if (gameObject.GetComponent<ParticleSystem>().isPlaying == true)
        {
            gameObject.GetComponent<ParticleSystem>().Stop();
        }

        gameObject.GetComponent<ParticleSystem>().Play();
    }

    private void OnDisable()
    {

        timerCount = 0;

        if (gameObject.GetComponent<ParticleSystem>().isPlaying == true)
        {
            gameObject.GetComponent<ParticleSystem>().Stop();
        }
    }
    void Update()
    {
    }

}
