/*
 * Spawns the waves in array order at the scene object named "Start". Each wave creates count
 * enemies, enemyRate seconds apart. It then waits until the static EnemyCount falls to 0, plus
 * waveRate seconds, before the next wave. EnemyCount rises here and falls in TdEnemy.OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn : MonoBehaviour {
    public Wave[] waves;
    public float enemyRate = 1f;
    public float waveRate = 2f;
    private Coroutine coroutine;
    public static int EnemyCount = 0;
    private GameObject start;
    private void Awake()
    {
        start = GameObject.Find("Start");
    }
    void Start () {
        coroutine = StartCoroutine(SpawnEnemy());
    }
    private void Stop()
    {
        StopCoroutine(coroutine);
    }
    IEnumerator SpawnEnemy()
    {
        
        foreach (var item in waves)
        {
            for (int i = 0; i < item.count; i++)
            {
                Instantiate(item.enemyPrefab, start.transform.position, Quaternion.identity);
                EnemyCount++;
                yield return new WaitForSeconds(enemyRate);
            }
            // Checks once per frame; while EnemyCount stays above 0, the next wave does not start.
            while (EnemyCount>0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(waveRate);
        }
    }
}
