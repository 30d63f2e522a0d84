/*
 * Takes damage off health, pushes any Rigidbody with the given force, and destroys the object once
 * health reaches zero.
 */
using UnityEngine;

public class EnemyStatus : MonoBehaviour
{
    public int health = 100;

    public void ApplyDamage(int damage, Vector3 force)
    {
        health -= damage;
        if (gameObject.rigidbody)
        {
            gameObject.rigidbody.AddForceAtPosition(force, transform.position);
        }
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
