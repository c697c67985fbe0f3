/*
 * Deactivates its object moveTime seconds after each enable; OnEnable zeroes the count, so a
 * reused object gets the full time again.
 */
using UnityEngine;

public class stgEffectCommonTimer : MonoBehaviour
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
            gameObject.SetActive(false);
        }
    }
}
