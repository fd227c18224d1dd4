/*
 * TurretData is the serializable record of one turret kind: its base and two upgrade prefabs and
 * their costs, read by BuildManager and MapCube. Turret keeps a list of "enemy" objects inside its
 * trigger. It turns its child named "Turret" to face the first one on the horizontal plane. It
 * fires a Bullet at that enemy every attackTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TurretType { Turret1, Turret2, Turret3, Turret4, Turret5, Turret6, Turret7, Turret8, Turret9, Turret10, Turret11, Turret12, Turret13 }
[System.Serializable]
public class TurretData
{
    public GameObject turretPrefab;
    public int buildCost;
    public GameObject turretFirstUpdatePrefab;
    public int firstUpdateCost;
    public GameObject turretSecondUpdatePrefab;
    public int secondUpdateCost;
    public TurretType type;
}
public class Turret : MonoBehaviour
{
    public Transform firePostion;
    public GameObject bulletPrefab;
    public float attackTime = 1f;
    public List<GameObject> enemies = new List<GameObject>();
    private Transform head;
    private float timer;
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "enemy")
        {
            enemies.Add(col.gameObject);
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "enemy")
        {
            enemies.Remove(col.gameObject);
        }
    }
    void Start()
    {
        // Starting at attackTime lets the first enemy in range be fired on at the next frame.
        timer = attackTime;
        // If no descendant is named "Turret", the search returns null and .transform throws.
        head = GameManager.FindHideChildGameObject(gameObject, "Turret").transform;
    }
    void Update()
    {
        timer += Time.deltaTime;
        // The timer keeps running with no enemies in range, so an entering enemy is shot at once
        // if attackTime has already passed.
        if (enemies.Count > 0 && timer > attackTime)
        {
            timer = 0f;
            Attack();
        }
        // Destroyed enemies stay in the list as null entries until Attack prunes them.
        if (enemies.Count > 0 && enemies[0] != null)
        {
            Vector3 target = enemies[0].transform.position;
            target.y = transform.position.y;
            head.LookAt(target);
        }
    }
    void Attack()
    {
        // Pruning runs only when the first entry is gone.
        if (enemies[0] == null)
        {
            UpdateEnemies();
        }
        if (enemies.Count > 0)
        {
            GameObject bulletGameObject = Instantiate(bulletPrefab, firePostion.position, Quaternion.Euler(0, 180, 0) * firePostion.rotation);
            bulletGameObject.GetComponent<Bullet>().SetTarget(enemies[0].transform);
        }
    }
    void UpdateEnemies()
    {
        List<int> removeItems = new List<int>();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] == null)
            {
                removeItems.Add(i);
            }
        }
        for (int i = 0; i < removeItems.Count; i++)
        {
            // Indices are gathered in ascending order, and each removal shifts later ones left by
            // one. Example: nulls at 1 and 3 give RemoveAt(1), then RemoveAt(2).
            enemies.RemoveAt(removeItems[i] - i);
        }
    }
}
