using DarkTonic.CoreGameKit;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hunter the monsters attack. Its attributes are the manager's heroAttrib; it throws spears
/// at the nearest monster and runs along its forward axis while a run button is held.
/// </summary>
public class heroController : MonoBehaviour
{
    public float currShotSpeed;
    public GameObject heldSpear;
    public Transform spearPrefab;
    public float lowBloodRate = 0.3f;

    int runDirection = 0;

    public idleHeroGameManager.heroAttrib attrib
    {
        get { return idleHeroGameManager.Instance.attrib; }
    }

    void Update()
    {
        if (runDirection != 0)
        {
            transform.position += transform.forward * (attrib.runSpeed * runDirection * Time.deltaTime);
        }
    }

    public void reduceHeroLife(float damage)
    {
        attrib.currLife -= damage;
        if (attrib.currLife < 0f)
        {
            attrib.currLife = 0f;
        }

        idleHeroGameManager.Instance.uiController.refreshGameStatusUI();

        if (attrib.currLife <= attrib.MaxLife * lowBloodRate)
        {
            idleHeroGameManager.Instance.uiController.lowBloodEffect.SetActive(true);
        }

        if (attrib.currLife == 0f)
        {
            idleHeroGameManager.Instance.showLevelResult(false);
        }
    }

    public void heroRecovery()
    {
        attrib.currLife = attrib.MaxLife;
        attrib.currSpearNum = attrib.MaxSpearNum;
    }

    public void showSpear()
    {
        if (attrib.currSpearNum > 0)
        {
            heldSpear.SetActive(true);
        }
    }

    public void shotSpear()
    {
        monsterController target = null;
        foreach (idleHuntMonsterController monster in idleHeroGameManager.Instance.currMonsterList)
        {
            if (target == null || Vector3.Distance(monster.transform.position, transform.position) < Vector3.Distance(target.transform.position, transform.position))
            {
                target = monster.GetComponent<monsterController>();
            }
        }

        if (attrib.currSpearNum <= 0 || target == null)
        {
            return;
        }

        attrib.currSpearNum--;
        heldSpear.SetActive(false);

        // The spear flies at currShotSpeed units per second to where the monster stood.
        Transform spear = PoolBoss.Spawn(spearPrefab, heldSpear.transform.position, heldSpear.transform.rotation);
        spear.DOMove(target.transform.position, currShotSpeed).SetSpeedBased().OnComplete(() =>
        {
            PoolBoss.Despawn(spear);
            if (target.gameObject.activeInHierarchy)
            {
                target.spawnTxtEffect(idleHeroGameManager.Instance.baseHeroAttack, 1);
                target.reduceMonsterLife(idleHeroGameManager.Instance.baseHeroAttack);
            }
        });
    }

    public void forwardStart()
    {
        runDirection = 1;
    }

    public void forwardStop()
    {
        runDirection = 0;
    }

    public void backwardStart()
    {
        runDirection = -1;
    }

    public void backwardStop()
    {
        runDirection = 0;
    }
}
