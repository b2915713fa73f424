/*
 * Controls a small dragon in the dragon boss fight. Each physics step during free movement, it
 * chooses its behaviour from its distance to the player. Beyond followRange it idles, between the
 * two ranges it chases, and inside attackRange it stops and starts one of two attack animations
 * every 5 seconds. Attack applies damage around attackPoint, and Disappear counts the kill toward
 * the dragon boss once. Position and damage are saved.
 */
using UnityEngine;
using UnityEngine.AI;

public class BabyDragonMob : MonoBehaviour, ISaveable
{
    [SerializeField]
    private Transform attackPoint;  
    
    private float AttackDelay = 0;
    private float attakRate = 5f;
    private float velocity = 3f;
    private Animator anim;

    private PlayerHealth playerHealth;

    private PlayerMovement player;
    private Vector3 playerPos;
    public float followRange;
    public float attackRange;

    private float distance;

    private NavMeshAgent nav;
    [SerializeField]
    private int damage;
    private bool isDead;
    [SerializeField]
    private AudioSource audioWalk;
    private AudioManager audioManager;
    // Start is called before the first frame update
    private void Start(){
        anim = GetComponent<Animator>();
        playerHealth = FindObjectOfType<PlayerHealth>();
        player = FindObjectOfType<PlayerMovement>();
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
    }

    private void FixedUpdate()
    {
        if(GameController.instance.state == GameState.FreeMove && !isDead){
            if(nav.enabled == false){
                nav.enabled = true;
            }
            handleUpdate();
        } else {
            // The speed stays 0 when the agent is re-enabled, so the mob stands still until
            // handleUpdate sets a speed.
            nav.speed = 0f;
            nav.enabled = false;
        }       
    }

    void handleUpdate()
    {
        distance = Vector3.Distance(playerHealth.transform.position, transform.position);

            // A distance exactly equal to followRange or attackRange matches none of the three
            // checks, which leaves the previous step's speed, sound and animation in place.
            if(distance > followRange){
                audioWalk.enabled = false;
                audioWalk.loop = false;
                nav.speed = 0f;
                anim.SetBool("running", false);
            }

            if(distance < followRange && distance > attackRange){
                audioWalk.enabled = true;
                audioWalk.loop = true;
                nav.speed = velocity;
                nav.SetDestination(player.transform.position);     
                anim.SetBool("running", true);
            }   

            if(distance < attackRange) {
                    audioWalk.loop = false;
                    nav.speed = 0f;
                    anim.SetBool("running", false); 
                    if(AttackDelay < Time.time){
                        // Random.Range(0, 2) gives 0 or 1, so each attack animation has an even
                        // chance.
                        if(Random.Range(0, 2) < 1){
                             anim.SetTrigger("basicAttack");
                        } else {
                            anim.SetTrigger("tailAttack");
                        }

                        AttackDelay = Time.time + attakRate;
                    }
            }
    }

    private void Attack()
    {
        // Detect player in delar circle and apply damage
        Collider[] hitPlayer = Physics.OverlapSphere(attackPoint.position, attackRange); 

        foreach(Collider player in hitPlayer)
        {
            if(player.transform.tag == "Player")
            {
                playerHealth.takeDamage(damage);
            }
            
        }           
    }

    private void Disappear(){
        // The isDead guard makes the boss counter drop only once per mob, and it also stops
        // FixedUpdate from running the behaviour again.
        if(!isDead){
            FindObjectOfType<DragonBoss>().dragonMobKilled();
            isDead = true;
            nav.enabled = false;
        }
        
    }

    private void OnCollisionEnter(Collision col) {
        if(col.transform.tag == "Player") {
            // Pushes the player one unit along world negative z, whatever side the contact came
            // from.
            player.transform.position += Vector3.back;
        }
    }

    [System.Serializable]
    private struct SaveData{
        /// <summary>
        /// Position is stored as three floats in x, y, z order.
        /// </summary>
        public float[] pos;
        public int damage;
    }


    public object CaptureState()
    {
        return new SaveData{
            pos = new float[]{transform.position.x, transform.position.y, transform.position.z},
            damage = damage
        };
    }

    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;

        transform.position = new Vector3(saveData.pos[0], saveData.pos[1], saveData.pos[2]);
        damage = saveData.damage;
    }
}
