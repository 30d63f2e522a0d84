using UnityEngine;

public class CubeGenerator : MonoBehaviour
{
    // The endless mode's rooms so far.
    public int currentRooms;
}
