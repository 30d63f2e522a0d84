/*
 * Stores the name typed in an input field, or "Player" if it is empty, as the player's dialogue
 * name override and in PlayerPrefs under "Name".
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterNameButton : MonoBehaviour
{
    public InputField nameEnter;
    GameObject player;
    [HideInInspector]public string name;


    // Use this for initialization
    void Start()
    {
        // Found once at start; EnterPush relies on it.
        player = GameObject.FindGameObjectWithTag("Player");
    }
    public void EnterPush()
    {
        if (nameEnter.text.Length != 0)
        {
            name = nameEnter.text;
        }
        else
        {
            name = "Player";
        }
        player.GetComponent<PixelCrushers.DialogueSystem.OverrideActorName>().overrideName = name;
        PlayerPrefs.SetString("Name", name);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
