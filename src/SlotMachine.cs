/*
 * A clickable slot machine. A nearby player with coins pays one coin to Pull, which plays the
 * handle animation. GetRoll then starts a spin, and Update rerolls every window's sprite each 0.1
 * seconds for a random number of ticks. If all windows match when the spin ends, Win picks a prize
 * by sprite index; otherwise Lose plays a sound. Update also swaps child shaders by player
 * distance.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;

public class SlotMachine : MonoBehaviour {
	
	
	public Sprite[] sprites;
	public GameObject[] slotWindows;
	public GameObject prizeGiverPoint;
	
	private float Timer;
	private int rand1;
	private int rand2;
	private int rand3;
	private int tick;
	private int rollCount;
	/// <summary>
	/// playableFlag is true while the reels spin. pullFlag is true from Pull until GetRoll. Either
	/// one blocks a new click.
	/// </summary>
	private bool playableFlag = false;
	private bool pullFlag = false;
	
	[System.Serializable]
	public class AudioClips
	{
		public AudioClip handleSound;
		public AudioClip	rollSound;
		public AudioClip	winSound;
		public AudioClip	loseSound;
	}
	
	[System.Serializable]
	public class Staff
	{
		public GameObject healthpack, electricity, portalButton, goldDeath, coin;
	}
	
	public AudioClips audio;
	
	public Staff winStaff;
	
	private AudioSource audiosource;
	private Animation animation;
	/// <summary>
	/// Holds the sprite indices of the current reroll only, in window order.
	/// </summary>
	private List<int> results = new List<int>();

	private GameObject player;
	private float distance;
	private MeshRenderer[] renderers;	
	
	public Shader toon;
	public Shader specular;
	

	// Use this for initialization
	void Start () {
		audiosource = GetComponent<AudioSource>();
		animation = GetComponent<Animation>();
		player = GameObject.FindGameObjectWithTag("Player");
	}   
		
	
		public void Pull()
		{
			animation.Play("pool");
			pullFlag = true;
		}
		
		public void PullSound()
		{
			audiosource.PlayOneShot(audio.handleSound);
		}
		
		public void GetRoll()
		{ 
			if( playableFlag == false )
			{ 
				// The integer Random.Range excludes its maximum, so a spin lasts 20 to 49 ticks,
				// about 2 to 5 seconds.
				rollCount = Random.Range(20, 50);
				pullFlag = false;
				playableFlag = true;
			}	  
		}
		
		void OnMouseUp()
		{
			distance = Vector3.Distance(player.transform.position, gameObject.transform.position); 
			// A click is accepted only within 11 units, with at least one coin, and while the
			// machine is neither pulling nor spinning.
			if( distance < 11 && player.GetComponent<CoinController>().coinCount != 0 && playableFlag == false  && pullFlag == false  ) 
			{
				player.GetComponent<CoinController>().DeleteCoin(1); 
				Pull();			  
			}
		}
		
	
	// Update is called once per frame
	void Update () {
			
		
			distance = Vector3.Distance(player.transform.position, gameObject.transform.position);   
			
			// Between 10 and 15 units the shader ends as toon. Under 10, toon is set first and
			// then overwritten with specular. At 15 or more it is specular.
			if( distance < 15 )
			{
				renderers = GetComponentsInChildren<MeshRenderer>();
			
				foreach( MeshRenderer mesh in renderers)
				{
					mesh.material.shader = toon;
				}
				
				if( distance < 10)
				{
					renderers = GetComponentsInChildren<MeshRenderer>();
				
					foreach( MeshRenderer mesh in renderers)
					{
						mesh.material.shader = specular;
					}
				}
				
			}
			
			else
			{
				renderers = GetComponentsInChildren<MeshRenderer>();
				
				foreach( MeshRenderer mesh in renderers)
				{
					mesh.material.shader = specular;
				}
			}
	
	
	
	
		if( playableFlag == true )
		{
			// While spinning, the reels reroll about every 0.1 seconds until the tick count
			// reaches rollCount.
			if( Timer > 0) Timer -= Time.deltaTime;
			  
			if( Timer <= 0)
			{
				audiosource.PlayOneShot(audio.rollSound);
				
				for(int w = 0; w <= slotWindows.Length-1; w++)
				{
					rand1 = Random.Range(0, sprites.Length);
						
					results.Add(rand1);
					
					slotWindows[w].GetComponentInChildren<SpriteRenderer>().sprite = sprites[rand1];
					
					slotWindows[w].GetComponent<Animation>().Play("show");
				
				}
				 
				tick = tick+1;
				
				if( tick >= rollCount)
				{
					
					// Compares adjacent entries. i reaches results.Count only if every entry
					// equals the one before it. For [2,2,2], i becomes 3 and the result is a win.
					// For [2,2,1], the scan stops at i=2 and the result is a loss. A single window
					// always wins.
					int i = 1;
					while (i <= results.Count - 1)
					  {
					  	if(results[i] == results[i-1]){ i++; }
					  	
					  	else{ break; }
					  }
				
						if(i >= results.Count ) 
						{
							
							Win(results[0]);	
							
						}
				
						else
						{
							Lose();	
						
						}
						tick = 0;
						playableFlag = false; 
	
				}
				
				// Cleared after every tick, so the final check sees only the last roll.
				results.Clear();
				
				Timer = 0.1f; 
			}
		}
	}
	
	
	private void Win ( int i )
	{
		audiosource.PlayOneShot(audio.winSound);
		
		// The matched sprite index selects the prize. An index above 3 gives only the win sound.
		switch(i)
		{ 
				
			case 0:
				StartCoroutine(HealthThrow());
					break;
			
			case 1:
				StartCoroutine(Damage());
					break;
			
			case 2:
				GameObject button = (GameObject)Instantiate(winStaff.portalButton, prizeGiverPoint.transform.position, new Quaternion());
						// Horizontal speeds range from -15 to 14, with a fixed upward speed of 20.
						int randx = Random.Range(-15, 15);
						int randz = Random.Range(-15, 15);
						
						button.rigidbody.velocity = new Vector3(randx, 20, randz);
					break;

			case 3:
				// Outside level 33, the win sound loops and coins spray endlessly. Disabling the
				// component stops Update, but the coroutine keeps running.
				if (MApplication.CurrentLevel!=33)
                {
                winStaff.goldDeath.active = true;
    							audiosource.clip = audio.winSound;
    							audiosource.loop = true;
    							audiosource.Play();
    
                      StartCoroutine (CoinThrow());
    							
    							enabled = false;
                }
                else
                {
                    player.GetComponent<CoinController>().AddCoin(5);
                }
					break;
		}
	}
	
	private IEnumerator HealthThrow()
	{
		// The bound is drawn again on every check, so the number of packs varies.
		for( int n = 0; n <= Random.Range(1, 5); n++)
		{
			GameObject healthpack = (GameObject)Instantiate(winStaff.healthpack, prizeGiverPoint.transform.position, new Quaternion());
						int randx = Random.Range(-15, 15);
						int randz = Random.Range(-15, 15);
						
						healthpack.rigidbody.velocity = new Vector3(randx, 20, randz);
						
		yield return new WaitForSeconds(0.5f);
		}
	}
	
	private IEnumerator Damage()
	{
		winStaff.electricity.active = true;
			
			for( int n = 0; n <= Random.Range(1, 5); n++)
			{
				// Each pass deals 5 damage and pushes the player up and back.
				player.GetComponent<PlayerDamage>().Damage(5);
				player.GetComponent<CharacterMotor>().SetVelocity(new Vector3(0, 5, -5));
				
				
				
				yield return new WaitForSeconds(0.5f);
			}
			
	}
	
	private IEnumerator CoinThrow()
	{ 
		// Runs as long as any Player-tagged object exists. Each coin is destroyed after one
		// second.
		while( GameObject.FindGameObjectsWithTag("Player").Length != 0)
		{
						
							GameObject coin = (GameObject)Instantiate(winStaff.coin, prizeGiverPoint.transform.position, new Quaternion());
							
							int randx = Random.Range(-15, 15);
							int randz = Random.Range(-15, 15);
							
							coin.rigidbody.velocity = new Vector3(randx, 20, randz);
			
							Destroy(coin, 1);
			 				
			 				
			 				yield return new WaitForSeconds(0.01f);
		}
	}
	
	 
	 
	private void Lose ()
	{ 
		
		// The coin was already spent in OnMouseUp, so a loss only plays a sound.
		audiosource.PlayOneShot(audio.loseSound);
		
	}
	
	
}
