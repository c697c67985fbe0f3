/*
 * Returns its object to the PoolBoss pool moveTime seconds after each enable; OnEnable zeroes the
 * count, so each spawn from the pool lives the full moveTime.
 */
using UnityEngine;

using DarkTonic.CoreGameKit;

public class stgEffectCommonTimerPool : MonoBehaviour
{

    public float moveTime = 0.5f;
    float timerCount = 0;

    private void OnDisable()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        timerCount = 0;
    }

    void Update()
    {

        timerCount += Time.deltaTime;
        if (timerCount >= moveTime)
        {
            PoolBoss.Despawn(transform);
        }
    }
}
