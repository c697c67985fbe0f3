/*
 * Drives one pooled monster against the game manager's current hero. Start resets its attributes
 * and runs judgeHeroPos once a second; each tick it flees after a hit, closes in with DOTween
 * tweens, or attacks within minAtkDistance. reduceMonsterLife applies damage, fills the fury meter
 * and requests a flee. dead stops the timer and tweens, removes the monster from the manager's
 * list, despawns it through PoolBoss and can end the level. isFleeing, isFleedWait and
 * attrib.isTurning carry state between these calls.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

using DarkTonic.CoreGameKit;
using System;

public class monsterController : MonoBehaviour
{
    public idleHeroGameManager.monsterAttrib attrib;
    public Transform spawnTxtPos;

    /// <summary>
    /// Hero position sampled at the start of each tick; movement targets and range checks use this
    /// copy, not the live position.
    /// </summary>
    public Vector3 preHeroPos;
    public bool isReChashed;

    /// <summary>
    /// isFleeing is set by a hit and consumed by the next tick; isFleedWait then blocks approach
    /// and attack until resetFleedWait clears it one second later.
    /// </summary>
    public bool isFleedWait, isFleeing;
    /// <summary>
    /// Set on entering a trigger tagged frontEnd or backEnd; nothing in this class clears it.
    /// </summary>
    public bool isReachEnd;

    void Start()
    {
        resetMonsterStatus();

        // The check is started by method name, first after one second and then every second; dead
        // cancels it by the same name.
        InvokeRepeating("judgeHeroPos", 1.0f, 1.0f);
    }

    /// <summary>
    /// Restores life and speeds from their Max values and clears the action flags; the flee and end
    /// flags are left as they are.
    /// </summary>
    public void resetMonsterStatus()
    {
        attrib.currLife = attrib.MaxLife;
        attrib.currRunSpeed = attrib.MaxRunSpeed;
        attrib.currWalkSpeed = attrib.MaxWalkSpeed;

        isReChashed = false;

        attrib.isJumping = false;
        attrib.isMoving = false;
        attrib.isTurning = false;
    }



    void Update()
    {   
       
    }

    

    public void reduceMonsterLife( float damage)
    {
        attrib.currLife -= damage;

        // Unless fury is active, damage also fills the shared fury meter, capped at
        // baseFuryMaxValue; e.g. a meter at 95 of 100 hit for 10 ends at 100.
        if (idleHeroGameManager.Instance.isFuryStart == false)
        {
            idleHeroGameManager.Instance.currentFuryValue += damage;
            if (idleHeroGameManager.Instance.currentFuryValue > idleHeroGameManager.Instance.baseFuryMaxValue)
            {
                idleHeroGameManager.Instance.currentFuryValue = idleHeroGameManager.Instance.baseFuryMaxValue;
            }
        }

        // Every hit, even a lethal one, requests a flee; dead clears it again.
        isFleeing = true;

        // Clamping lets the exact zero test below detect death; e.g. 3 life minus 5 damage becomes
        // 0, not -2.
        if(attrib.currLife < 0.0f)
        {
            attrib.currLife = 0.0f;
        }

        if(attrib.currLife == 0.0f)
        {
            dead();
        }
        else if(idleHeroGameManager.Instance.currHero.attrib.currSpearNum <= 0)//自己的矛用完了
        {
            // A surviving monster ends the level as a loss once the hero has no spears left.
            idleHeroGameManager.Instance.showLevelResult(false);
        }

        idleHeroGameManager.Instance.uiController.refreshGameStatusUI();
    }

    public void spawnTxtEffect(float damage, float powerMultiNum)
    {
        // The damage number spawns 0.1 above spawnTxtPos, a multiplier above 1 picks the critical
        // prefab, and the value is shown with two decimals, e.g. 12.5 as 12.50.
        float offsetY = 0.1f;
     
        Vector3 pos = new Vector3(spawnTxtPos.position.x, spawnTxtPos.position.y + offsetY, spawnTxtPos.position.z);

        Transform tmpTrans = null;

        if(powerMultiNum > 1)
        {
            tmpTrans = PoolBoss.Spawn(idleHeroGameManager.Instance.monsterDmgCriticalTxtEffect, pos, idleHeroGameManager.Instance.monsterDmgCriticalTxtEffect.rotation);
        }
        else
        {
            tmpTrans = PoolBoss.Spawn(idleHeroGameManager.Instance.monsterDmgNormalTxtEffect, pos, idleHeroGameManager.Instance.monsterDmgCriticalTxtEffect.rotation);
        }

        tmpTrans.position = pos;

        tmpTrans.gameObject.GetComponent<TextMeshPro>().text = string.Format("{0:N2}", damage);
    }

    public void dead()
    {
        isFleeing = false;

        // Stopping the repeating check and the tweens before despawning keeps a pooled instance
        // from moving or attacking once it is reused.
        CancelInvoke("judgeHeroPos");

        transform.DOKill();

        GetComponent<Animator>().SetBool(attrib.runingBoolPar, false);
        GetComponent<Animator>().SetBool("isAttacking", false);
        GetComponent<Animator>().SetBool(attrib.closingAnimBoolPar, false);
        GetComponent<Animator>().SetBool("isDead", true);

        // Removal comes before judgeAllMonsterDeath is asked, and despawn happens whether or not
        // the level ends.
        idleHeroGameManager.Instance.currMonsterList.Remove(GetComponent<idleHuntMonsterController>());
        PoolBoss.Despawn(transform);

        if(idleHeroGameManager.Instance.judgeAllMonsterDeath() == true)
        {
            idleHeroGameManager.Instance.showLevelResult(true);
        }
    }

    public void judgeHeroPos()
    {
        preHeroPos = idleHeroGameManager.Instance.currHero.transform.position;

        // A hit makes the monster flee first; it closes in again once the flee wait is over. Each
        // new move first stops the running ones, so it starts where they left it; a stopped turn
        // never completes, so its turn ends here.
        if (isFleeing)
        {
            isFleeing = false;
            isFleedWait = true;
            transform.DOKill();
            attrib.isTurning = false;
            GetComponent<Animator>().SetBool(attrib.runingBoolPar, true);
            startFleeHero(attrib.currRunSpeed);
            // Ticks before isFleedWait clears do nothing, so the monster flees for about a second
            // before closing in or attacking again.
            Invoke("resetFleedWait", 1.0f);
        }
        else if (!isFleedWait)
        {
            // Within range it attacks on this tick, so at most one attack lands per second.
            if (Vector3.Distance(transform.position, preHeroPos) > attrib.minAtkDistance)
            {
                transform.DOKill();
                attrib.isTurning = false;
                GetComponent<Animator>().SetBool(attrib.closingAnimBoolPar, true);
                startMoveToHero(attrib.currWalkSpeed);
            }
            else
            {
                GetComponent<Animator>().SetBool("isAttacking", true);
                attackHero();
            }
        }
    }

    /// <summary>
    /// Runs when a flee tween or a swerving approach tween completes; a passive monster that is not
    /// fleeing and still beyond attack range also drops its run and approach animations.
    /// </summary>
    public void finishExtraAction()
    {
        if (attrib.isJumping == true)
        {
            attrib.isJumping = false;
            
            transform.DOBlendableLocalRotateBy(Vector3.zero, 0.6f, RotateMode.Fast).SetEase(Ease.Linear);
        }

        if (attrib.isTurning == true)
        {
            attrib.isTurning = false;
        }

        if (attrib.monsterType == ANIMALL_TYPE.PASSIVE && !isFleeing)
        {
            float dis = Vector3.Distance(transform.position, preHeroPos);
            if (dis > attrib.minAtkDistance)
            {
                GetComponent<Animator>().SetBool(attrib.closingAnimBoolPar, false);
                GetComponent<Animator>().SetBool(attrib.runingBoolPar, false);
            }

        }
    }

    public void resetFleedWait()
    {
        isFleedWait = false;
    }


    /// <summary>
    /// Speed is passed as the tween duration, which SetSpeedBased treats as units per second. The
    /// target keeps the hero's y, moves back along -z from the monster's own z, and gets a random x
    /// offset only when turning; e.g. turning with speed 2 and ratedis 0.75 targets 4.5 units back.
    /// </summary>
    public void startFleeHero(float speed)
    {
        if (attrib.isCanTurn)
        {
            // judgeHeroPos clears isTurning before calling, so from there a turning monster always
            // starts a new flee.
            if (!attrib.isTurning)
            {
                float ratedis = UnityEngine.Random.Range(0.5f, 1.0f);

                float offset = UnityEngine.Random.Range(-0.7f, 0.7f);

                Vector3 finalmoveTarget = new Vector3(preHeroPos.x + offset, preHeroPos.y, transform.position.z - 3.0f * speed * ratedis);

                transform.DOMove(finalmoveTarget, speed).SetSpeedBased().OnComplete(finishExtraAction);

                transform.DOLookAt(finalmoveTarget, 0.3f, AxisConstraint.Y);

                attrib.isTurning = true;
            }
        }
        else
        {
            float ratedis = UnityEngine.Random.Range(0.5f, 2.0f);

            Vector3 finalmoveTarget = new Vector3(preHeroPos.x, preHeroPos.y, transform.position.z - speed * ratedis);

            transform.DOMove(finalmoveTarget, speed).SetSpeedBased().OnComplete(finishExtraAction);

            transform.DOLookAt(finalmoveTarget, 0.5f, AxisConstraint.Y);
        }

    }

    public void startMoveToHero(float speed)
    {
        // Beyond 1.5 × minWalkDistance a turn-capable monster swerves forward along +z with a
        // random x offset; e.g. minWalkDistance 2 uses the swerve only beyond 3 units.
        if (attrib.isCanTurn && !attrib.isTurning && Vector3.Distance(transform.position, preHeroPos) > 1.5f * attrib.minWalkDistance)
        {
            float ratedis = UnityEngine.Random.Range(0.5f, 1.0f);

            float offset = UnityEngine.Random.Range(-0.7f, 0.7f);

            Vector3 finalmoveTarget = new Vector3(preHeroPos.x + offset, preHeroPos.y, transform.position.z + 3.0f * speed * ratedis);

            transform.DOMove(finalmoveTarget, speed).SetSpeedBased().OnComplete(finishExtraAction);

            transform.DOLookAt(finalmoveTarget, 0.3f, AxisConstraint.Y);

            attrib.isTurning = true;
        }
        else
        {
            // This straight move has no completion callback, so finishExtraAction does not run
            // when it ends.
            transform.DOMove(preHeroPos, speed).SetSpeedBased();

            transform.DOLookAt(preHeroPos, 0.5f, AxisConstraint.Y);
        }

    }

    public void attackHero()
    {
        float dis = Vector3.Distance(transform.position, preHeroPos);

        // Deals attrib.atk only while the hero is alive and the result menu is hidden, so no
        // damage lands once a result is shown.
        if (dis <= attrib.minAtkDistance)
        {
            if(idleHeroGameManager.Instance.currHero.attrib.currLife>0.0f && 
                idleHeroGameManager.Instance.uiController.resultMenu.activeSelf == false)
            {

                idleHeroGameManager.Instance.currHero.reduceHeroLife(attrib.atk);

                idleHeroGameManager.Instance.uiController.showScrach();
            }
            

        }
    }


    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag == "frontEnd" || c.gameObject.tag == "backEnd")
        {
            isReachEnd = true;
        }
    }


}
