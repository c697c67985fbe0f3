using UnityEngine;

/// <summary>
/// One hero model in an area. It stands at oriLocalPostion in its area's group; in a fight it hits
/// the monster its area aims at once for each shot.
/// </summary>
public class idleHuntHeroController : MonoBehaviour
{
    public Vector3 oriLocalPostion;
    public int belongedToAreaID;
    public GameObject currHeroAtkMonster;
    public Animator heroAnimatior;
    public GameObject noPutEffect;

    bool isShotDone = false;

    void Update()
    {
        transform.localPosition = oriLocalPostion;

        if (!idleHeroGameManager.Instance.isStartShot)
        {
            isShotDone = false;
            return;
        }

        if (isShotDone || !idleHeroGameManager.Instance.isGameStarted)
        {
            return;
        }
        isShotDone = true;

        if (currHeroAtkMonster == null || !currHeroAtkMonster.activeInHierarchy)
        {
            return;
        }

        foreach (gameSaveData.heroAreaAttribute heroArea in idleHeroGameManager.Instance.gameStutasData.gameData.heroAreaList)
        {
            if (heroArea.areaID == belongedToAreaID)
            {
                // The hero table's attack times the timing bar's multiplier; above 1 is critical.
                float damage = GameConfig.Instance.GetHeroConfig(heroArea).HeroAttack * idleHeroGameManager.Instance.currPowerMultiNum;
                monsterController monster = currHeroAtkMonster.GetComponent<monsterController>();
                monster.spawnTxtEffect(damage, idleHeroGameManager.Instance.currPowerMultiNum);
                monster.reduceMonsterLife(damage);
                break;
            }
        }
    }

    public void showNoPutEffect()
    {
        noPutEffect.SetActive(true);
    }

    public void finishNoPutEffect()
    {
        noPutEffect.SetActive(false);
    }

    public void victoryStart()
    {
        heroAnimatior.SetBool("isVictory", true);
    }

    public void victoryStop()
    {
        heroAnimatior.SetBool("isVictory", false);
    }
}
