/*
 * An enemy that walks by NavMeshAgent toward the scene object "Destination". Each frame it shows
 * hp as a fraction on its slider. It dies within 1 unit of the destination or at hp ≤ 0, spawning
 * an explosion and paying reward through BuildManager. Its destruction lowers
 * EnemySpawn.EnemyCount, which the spawner waits on between waves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class TdEnemy : MonoBehaviour {

    public float speed = 10f;
    public float hp = 150f;
    public float recover = 0f;
    private float totalHp;
    public GameObject explosionEffect;
    public Slider hpSlider;
    public NavMeshAgent agent;
    private GameObject destination;
    public int reward = 10;
    public List<float> slowBuffs = new List<float>();
    private List<int> temp = new List<int>();
    // Use this for initialization
    void Start () {
        // Starting hp kept so the slider shows hp/totalHp; for example 75/150 gives 0.5.
        totalHp = hp;
        destination = GameObject.Find("Destination");
        agent.SetDestination(destination.transform.position);
        agent.speed = speed;
        
    }
	
	// Update is called once per frame
	void Update () {
        hpSlider.value = hp / totalHp;
        // Reaching the destination also goes through Die, so it pays the reward too.
        if (Vector3.Distance(transform.position, destination.transform.position) < 1 || hp <= 0)
        {
            Die();
        }
	}
    public void TakeDamage(float damage)
    {
        // Hits are ignored once hp is at or below 0.
        if (hp <= 0) return;
        hp -= damage;
    }

	void Die()
    {
        GameObject effect = Instantiate(explosionEffect, transform.position, transform.rotation);
        Destroy(effect, 1);
        Destroy(gameObject);
        BuildManager.BuildInstance.ChangeMoney(reward);
    }

    private void OnDestroy()
    {
        // Runs on any destruction of this object, not only through Die.
        EnemySpawn.EnemyCount--;
    }
}
