/*
 * A homing projectile: each frame it turns toward its target and moves forward at speed units per
 * second. On touching an "enemy" collider it deals damage, then leaves a short explosion effect
 * and destroys itself. Turret sets its target with SetTarget right after spawning it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public GameObject boomEffect;
    private Transform target;
    public float speed = 30f;    
    public int damage = 20;

    public void SetTarget (Transform _target)
    {
        target = _target;
    }
    void Update ()
    {
        // Once the target is destroyed, the bullet explodes where it is.
        if (target == null)
        {
            Die();
            return;
        }

        transform.LookAt(target.position);
        transform.Translate(Vector3.forward* speed * Time.deltaTime);
    }
    private void OnTriggerEnter(Collider _collider)
    {
        if(_collider.tag == "enemy")
        {
            _collider.GetComponent<TdEnemy>().TakeDamage(damage);
            Die();
        }
    }
    void Die()
    {
        GameObject objEffect = Instantiate(boomEffect, transform.position, transform.rotation);
        Destroy(objEffect, 0.2f);
        Destroy(gameObject);
    }
}
