using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Sits beside monsterController on each monster. Every spawn starts fresh from the monster
/// table's row for enemyType; the monster then walks from oriBurnPos toward the hero.
/// </summary>
public class idleHuntMonsterController : MonoBehaviour
{
    public ENEMY_TYPE enemyType;
    public Vector3 oriBurnPos;
    public GameObject boosCrown;
    public NavMeshAgent navMeshAgent;
    public bool isBoss;

    bool isSpawnedBefore = false;

    /// <summary>
    /// The life that monsterController's hits take. Setting it sets the maximum too, so a boss's
    /// doubled health holds when monsterController restores life on its first Start.
    /// </summary>
    public float currentHealth
    {
        get { return GetComponent<monsterController>().attrib.currLife; }
        set { GetComponent<monsterController>().attrib.MaxLife = GetComponent<monsterController>().attrib.currLife = value; }
    }

    void OnEnable()
    {
        MonsterConfig config = GameConfig.Instance.MonsterConfigs.Find(o => o.EnemyType == enemyType);
        GetComponent<monsterController>().resetMonsterStatus();
        currentHealth = config.StartHealth;
        navMeshAgent.speed = config.OriSpeed;
        transform.localScale = Vector3.one * config.OriScale;
        boosCrown.SetActive(false);
        isBoss = false;

        // monsterController polls from its Start, which runs once; a pooled copy spawned again
        // polls from here, and stops while it waits in the pool.
        if (isSpawnedBefore)
        {
            GetComponent<monsterController>().InvokeRepeating("judgeHeroPos", 1.0f, 1.0f);
        }
        isSpawnedBefore = true;
    }

    void OnDisable()
    {
        GetComponent<monsterController>().CancelInvoke("judgeHeroPos");
    }

    public void startMoveToBarrior()
    {
        transform.position = oriBurnPos;
        navMeshAgent.SetDestination(idleHeroGameManager.Instance.currHero.transform.position);
    }
}
