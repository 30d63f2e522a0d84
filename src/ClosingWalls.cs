/*
 * When an object tagged Player enters this trigger, the trigger scales itself to 15 by 15
 * horizontally and activates every object in walls; when the Player leaves, it shrinks back to 9
 * by 9 and deactivates them.
 */
using UnityEngine;

public class ClosingWalls : MonoBehaviour
{

    public GameObject[] walls;

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {

        if (col.gameObject.tag.Equals("Player"))
        {
            gameObject.transform.localScale = new Vector3(15f, 10f, 15f);
            foreach (GameObject w in walls)
            {
                w.active = true;
            }
        }
    }

    void OnTriggerExit(Collider col)
    {

        if (col.gameObject.tag.Equals("Player"))
        {
            gameObject.transform.localScale = new Vector3(9f, 10f, 9f);
            foreach (GameObject w in walls)
            {
                w.active = false;
            }
        }


    }
}
