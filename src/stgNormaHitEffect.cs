/*
 * Gives a pooled hit effect a fixed lifetime: each enable restarts the timer and either drifts a
 * hit text by (0, 0.5, -1) over moveTime or restarts its particle system. Once moveTime has
 * passed, Update despawns it through PoolBoss.
 */
using DarkTonic.CoreGameKit;
using UnityEngine;

using DG.Tweening;

public class stgNormaHitEffect : MonoBehaviour
{
    public float moveTime = 1.0f;

    float timerCount = 0;

    public bool isHitTxt = true;
    public bool isParticle;

    int dotweenID;

    void Start()
    {
        timerCount = 0;
    }

    private void OnDisable()
    {
    }

    private void OnEnable()
    {
        timerCount = 0;

        if (isHitTxt == true)
        {
            transform.DOBlendableMoveBy(new Vector3(0, 0.5f, -1.0f), moveTime).SetEase(Ease.Linear);
        }
        else
        {
            if (isParticle == true)
            {
                // Stopping a playing system first makes Play start the effect from the beginning.
                if (gameObject.GetComponent<ParticleSystem>().isPlaying == true)
                {
                    gameObject.GetComponent<ParticleSystem>().Stop();
                }

                gameObject.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    public void onFinishedDGAction()
    {
        PoolBoss.Despawn(transform);
    }

    void Update()
    {
        timerCount += Time.deltaTime;

        if (timerCount > moveTime)
        {
            if (isHitTxt == true)
            {
                //取消已经存在的正在操作的tween效果
                transform.DOKill();
            }
            // For hit text the tween is killed first, so a reused instance does not resume a
            // half-finished drift.
            PoolBoss.Despawn(transform);
        }
    }
}
