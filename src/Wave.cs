/*
 * One spawn wave for EnemySpawn: the enemy prefab and how many.
 */
using UnityEngine;

[System.Serializable]
public class Wave {
    public GameObject enemyPrefab;
    public int count;
}
