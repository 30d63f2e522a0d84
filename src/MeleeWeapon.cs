/*
 * Swings a melee weapon and resolves each swing with a short raycast. Attack and StopAttack only
 * raise or clear a flag. Update turns that flag into randomly chosen attack animations, at most
 * one every half second. HitTracker does the actual hit test and picks sound, effect and damage
 * from the tag of the collider struck. The Animation component plays the draw clip on enable, and
 * NormalState returns it to "walk".
 */
using UnityEngine;



public class MeleeWeapon : MonoBehaviour {
    
    
    
    public Transform firePoint;
    public int woodDamage;
    public int enemyDamage;
    public AnimationClip[] attackAnimation;
    public AnimationClip showClip;
    /// <summary>
    /// Index of the attack clip picked on the last swing.
    /// </summary>
    private int rndAnim =0;
    /// <summary>
    /// Seconds left before another swing may start; Update counts it down.
    /// </summary>
    private float Timeout =0;
    /// <summary>
    /// While true, Update keeps starting new swings whenever the cooldown has run out.
    /// </summary>
    private bool attackFlag;
    private AudioSource audiosource;
    public AudioClips audio;
    public Effects effects;
    
    [System.Serializable]
    public class AudioClips
    {
        public AudioClip woodhit, metalhit, emptyhit, bodyhit;
    }
    
    [System.Serializable]
    public class Effects
    {
        public GameObject woodimpact, sparks, bloodSplat;
    }
    
    void Start() {
        audiosource = GetComponent<AudioSource>();
    }
    
    public void Attack()
    {
        attackFlag = true;
    }
    
    public void StopAttack()
    {
        attackFlag = false;
    }
    
    
    
    void Update() {
        // Cooldown stays at or below zero until the next swing, so holding attack swings again as
        // soon as it expires.
        if (Timeout > 0) Timeout -= Time.deltaTime;
        if (Timeout <= 0 & attackFlag) {
            Timeout = 0.5f;
            // The integer overload excludes the upper bound, so every index falls within the clip
            // array.
            rndAnim = Random.Range(0, attackAnimation.Length);
            animation.Play(attackAnimation[rndAnim].name);
        }
    }
    
    
    
    public void HitTracker() {
        Vector3 forward = firePoint.TransformDirection(Vector3.forward);
        RaycastHit hit;
        // Only colliders within 4 units of the fire point along its forward axis count as hits.
        if(Physics.Raycast(firePoint.position, forward, out hit, 4f))
        {
            if (hit.rigidbody)
            {
                // Any struck rigidbody is pushed along the swing direction at the contact point,
                // whatever its tag.
                hit.rigidbody.AddForceAtPosition(forward * 4000, hit.point);
            }

            if (hit.collider.gameObject.tag.Equals("Wood"))
            {
            	audiosource.PlayOneShot (audio.woodhit);
                Instantiate(effects.woodimpact, hit.point, hit.transform.rotation* new Quaternion(0f,180f,0f,0f));
                // Only wood objects that carry DesEnviroment take damage; others just get the
                // sound and impact effect.
                if (hit.collider.gameObject.GetComponent<DesEnviroment>()){
            	    hit.collider.gameObject.GetComponent<DesEnviroment>().Damage(woodDamage);
                }
            
            }else if (hit.collider.gameObject.tag.Equals("Enemy")){
            	audiosource.PlayOneShot (audio.bodyhit);
                Instantiate(effects.bloodSplat, hit.point, hit.transform.rotation* new Quaternion(0f,180f,0f,0f));
            	hit.collider.gameObject.GetComponent<EnemyStatus>().ApplyDamage(enemyDamage,forward*200f);
                
            }else if (hit.collider.tag.Equals("hit_head")){
                audiosource.PlayOneShot (audio.bodyhit);
                Instantiate(effects.bloodSplat, hit.point, hit.transform.rotation* new Quaternion(0f,180f,0f,0f));
                // Head colliders look up EnemyStatus on a parent and deal a fixed 1000 damage with
                // three times the body-hit push.
                hit.collider.gameObject.GetComponentInParent<EnemyStatus>().ApplyDamage(1000,forward*600f);

            }else if (hit.collider.tag.Equals("Checker"))
            {
            	audiosource.PlayOneShot (audio.emptyhit);
            }
            else if (hit.collider.tag.Equals("NPC"))
            {
                audiosource.PlayOneShot(audio.bodyhit);
                Instantiate(effects.bloodSplat, hit.point, hit.transform.rotation * new Quaternion(0f, 180f, 0f, 0f));
                hit.collider.gameObject.GetComponent<NPCStatus>().ApplyDamage(20);
           
            }else{
            	audiosource.PlayOneShot (audio.metalhit);
            	Instantiate(effects.sparks, hit.point, Quaternion.identity);
             }
        }
        else
        {
            // A miss still plays the empty swing sound.
            audiosource.PlayOneShot (audio.emptyhit);
        }
        
    }
    
    public void NormalState() {
        animation.Play("walk");
    }
    
    void OnEnable() {
        animation.Play(showClip.name);
    }
}
