/*
 * Slows enemies inside its trigger without stacking. Each enemy's slowBuffs lists the slows acting
 * on it, and only the largest one is taken off agent speed. Entering adds speedDown to the list
 * and lowers speed only by the amount it exceeds the old maximum. Leaving, or this turret's
 * destruction, removes the entry and gives the difference back.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceTurret : MonoBehaviour {
    public float speedDown = 1;
    public List<TdEnemy> enemies = new List<TdEnemy>();
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "enemy")
        {
            TdEnemy tdEnemy = col.GetComponent<TdEnemy>();
            enemies.Add(tdEnemy);
            // Example: buffs {1} and speedDown 3 lower speed by 2, so the total slow is 3.
            float maxValue = GameManager.getMax(tdEnemy.slowBuffs);
            if(speedDown > maxValue)
            {
                tdEnemy.agent.speed -= speedDown - maxValue;
            }
            tdEnemy.slowBuffs.Add(speedDown);
        }
    }


    void OnTriggerExit(Collider col)
    {
        if (col.tag == "enemy")
        {
            TdEnemy tdEnemy = col.GetComponent<TdEnemy>();
            enemies.Remove(tdEnemy);
            retriveEnemy(tdEnemy);
        }
    }



    void OnDestroy()
    {
        foreach (var item in enemies)
        {
            if (item == null) continue;
            retriveEnemy(item);
        }
    }

    void retriveEnemy(TdEnemy obj)
    {
        // Remove drops one equal value, so two turrets with the same speedDown each own an entry.
        // Example: removing 3 from {3, 1} leaves a maximum of 1 and restores 2.
        obj.slowBuffs.Remove(speedDown);
        float max = GameManager.getMax(obj.slowBuffs);
        if (speedDown > max)
        {
            obj.agent.speed += speedDown - max;
        }
    }
}
