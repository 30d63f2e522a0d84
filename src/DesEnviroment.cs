using UnityEngine;

/// <summary>
/// Destructible scenery, such as a wooden crate.
/// </summary>
public class DesEnviroment : MonoBehaviour
{
    public int health = 100;

    public void Damage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
