/*
 * Plays a one-shot open or close clip on the attached AudioSource when OpenDoor or CloseDoor is
 * called, so those calls depend on Start having cached the source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BaseSoundController))]
public class DoorAudioPlayer : MonoBehaviour
{

    public AudioClip opendoor,closedoor;
    AudioSource audiosource;
    // Use this for initialization
    void Start()
    {

        if (!audiosource)
        {
            audiosource = GetComponent<AudioSource>();
        }
    }


    public void OpenDoor()
    {
        audiosource.PlayOneShot(opendoor);
    }

    public void CloseDoor()
    {
        audiosource.PlayOneShot(closedoor);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
