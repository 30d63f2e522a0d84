using UnityEngine;

public class GunHanddle : MonoBehaviour
{
    // The weapon in hand; 1 is the hammer.
    public int indexGun;
}
