/*
 * When a Player-tagged collider first enters this trigger, it saves the player's coin count to
 * PlayerPrefs and stops the hearthsound source. On level 1 it also stores whether gun index 1 is
 * held and sets EndlessEnabled. It then reports completion to UIGame, and flag makes all of this
 * run only once.
 */
using UnityEngine;

public class PortalTrigger : MonoBehaviour {

    private int coins;
    public AudioSource hearthsound;
    UIGame uigame;
    private bool flag = true;
    void Start()
    {
        uigame = FindObjectOfType<UIGame>();
        hearthsound = GameObject.Find("hearth").GetComponent<AudioSource>();
    }

		// Update is called once per frame
		void Update () {
			
		}
		
		void OnTriggerEnter(Collider col)
		{
        if ((col.gameObject.tag.Equals("Player"))&&(flag))
			{
            coins = col.gameObject.GetComponent<CoinController>().coinCount;
            PlayerPrefs.SetInt("Coins", coins);
            hearthsound.Stop();
            if (MApplication.CurrentLevel==1)
            {
                if (col.gameObject.GetComponent<GunHanddle>().indexGun==1)
                {
                    PlayerPrefs.SetInt("HammerTake", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("HammerTake", 0);
                }
                PlayerPrefs.SetInt("EndlessEnabled", 1);
            }
			uigame.Complete(true,3);
            // Cleared after the first valid entry so that later entries cannot save again or
            // complete the level twice.
            flag = false;
			}

		}
}
