/*
 * Takes damage off health and destroys the object once health reaches zero.
 */
using UnityEngine;

public class NPCStatus : MonoBehaviour
{
    public int health = 100;

    public void ApplyDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
