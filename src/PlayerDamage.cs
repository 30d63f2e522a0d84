/*
 * Tracks player health and its feedback: the HP display, a tinted overlay material and a heartbeat
 * whose pitch follows health. Damage, falling below y = -50 and pickups change health. Dead swaps
 * the player for a replacement object, saves the endless-mode score and shows the lose screen four
 * seconds later.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour {
    
    public int health=100;
    private UIGame uigame;  
    public GameObject blood;
    float green = 1f;
    float blue = 1f;
    GameObject noise;
    public AudioSource hearthAudio;
    float pitch;
    /// <summary>
    /// Alpha of the overlay tint; RedNoise raises it and nothing here lowers it again.
    /// </summary>
    float color = 0;
    bool hideFlag = false;
    private bool lifeFlag = true;
    public GameObject deadReplacement;
    [HideInInspector]
    public bool dead;
    
    void Start (){
       uigame = FindObjectOfType<UIGame>();
       noise = GameObject.FindGameObjectWithTag("Noise");
    }
    
    void Update(){
        

        
        uigame.SetHP(health);
        noise.GetComponent<MeshRenderer>().material.color = new Color(1f, green, blue, color);
        if (health > 30){
            // Pitch rises as health drops: 100 health gives 0.8, 40 gives 2.0; at 30 or below the
            // last pitch is kept.
            pitch = (100f/health) * 0.8f;
            if (!dead){
                hearthAudio.pitch = pitch;   
            }
        }
        if (transform.position.y <= -50){
            // Dead deactivates this object, so Update stops after the first call here.
            Dead();   
        }
    }
    
    public void Damage(int damage){
        health-=damage;
        // lifeFlag lets a fatal hit trigger Dead only once, even if more damage arrives.
        if (health <= 0 && !dead && lifeFlag) {
            Dead();   
            lifeFlag = false;
        }
        Instantiate(blood, transform.position, transform.rotation);    
    }
    
    void OnTriggerEnter(Collider col){
        // A box is consumed only when health is below 100; the heal is capped, so 90 becomes 100.
        if (col.gameObject.tag.Equals("healthBox") && health < 100){
            health+=20;
            if (health > 100){
                health=100;   
            }
            Destroy(col.gameObject);    
        }
    } 
    
    public void RedNoise(){
        green = 0;
        blue = 0;
        color = 0.5f;
        hideFlag = true;
    }
    public void NormalNoise(){
        green = 1;
        blue = 1;
        hideFlag = false;
    }
    
    public void Dead(){
       uigame.SetHP(0f);
       Instantiate(deadReplacement, transform.position, deadReplacement.transform.rotation);
       EndlessModeSaver();
       Invoke("Lose",4f);
       gameObject.active = false;
       
    }
    
    void Lose(){
        hearthAudio.Stop();
        uigame.Complete(false, 0);
        
    }
    
    void EndlessModeSaver(){
        // On level 33 the room count reached is stored as the high score if it beats the saved
        // one, which reads as 0 when absent.
        if (MApplication.CurrentLevel == 33){
            int current = GameObject.Find("Generator").GetComponent<CubeGenerator>().currentRooms;
            if (current > PlayerPrefs.GetInt("HighScore")){
                PlayerPrefs.SetInt("HighScore", current);
            }
        }
        
    }
}
