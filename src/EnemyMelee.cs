/*
 * A melee enemy driven in FixedUpdate while the game is in FreeMove and it is alive. Beyond
 * followRange it stands still; between followRange and attackRange it faces the player and chases
 * through its NavMeshAgent. Inside attackRange it stops and fires the attack trigger at most once
 * every five seconds. While its Animator is in the damage state it is held still regardless of
 * range. Attack deals the hit by checking an OverlapSphere around attackPoint for Player-tagged
 * colliders. Only position and the dead flag are saved.
 */
using UnityEngine;

public class EnemyMelee : MonoBehaviour, ISaveable
{
    [SerializeField] private AudioSource audioRun;
    [SerializeField] private Transform attackPoint;
    /// <summary>
    /// Time after which the next attack trigger may fire; it starts at 0, so the first one is
    /// immediate.
    /// </summary>
    private float AttackDelay = 0f;
    private float attakRate = 5f;
    private Animator anim;
    private PlayerHealth playerHealth;
    private PlayerMovement player;
    public float followRange;
    public float attackRange;
    private Vector3 playerPos;
    private float velocity = 8.5f;
    private float distance;
    public bool imDead;

    /// <summary>AI variables.</summary>
    private UnityEngine.AI.NavMeshAgent nav;

    private AudioManager audioManager;

    void Start()
    {
        anim = GetComponent<Animator>();
        playerHealth = GameObject.FindObjectOfType<PlayerHealth>();
        player = GameObject.FindObjectOfType<PlayerMovement>();
        anim = GetComponent<Animator>();
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        audioManager = GameObject.FindObjectOfType<AudioManager>();
    }

    void FixedUpdate()
    {
        if (GameController.instance.state == GameState.FreeMove && !imDead)
        {
            if(nav.enabled == false) {
                nav.enabled = true;
            }
            handleUpdate();
        }
        else {
            nav.enabled = false;
        }
    }

    private void handleUpdate()
    {
        distance = Vector3.Distance(player.transform.position, transform.position);
        // A distance exactly equal to either range matches none of the three checks, leaving speed
        // and animation as they were.
        if (distance > followRange)
        {
            nav.speed = 0;
            nav.angularSpeed = 0;
            anim.SetBool("running", false);
        }
        if (distance < followRange && distance > attackRange)
        {
            StareAtPlayer();
            nav.enabled = true;
            nav.speed = velocity;
            nav.SetDestination(player.transform.position);
            anim.SetBool("running", true);
            audioRun.enabled = true;
            audioRun.loop = true;
        }
        if (distance < attackRange)
        {
            nav.speed = 0;
            anim.SetBool("running", false);
            audioRun.enabled = false;
            audioRun.loop = false;
            // With attakRate 5, a trigger at Time.time 10 blocks the next until after 15.
            if (AttackDelay < Time.time)
            {
                anim.SetTrigger("attack");
                AttackDelay = Time.time + attakRate;
            }
        }

        AnimatorStateInfo animationState = anim.GetCurrentAnimatorStateInfo(0);
        bool animationHit = animationState.IsName("damage");
        // Checked after the range branches, so it overrides any chase speed set this step.
        if(animationHit)
        {
            nav.angularSpeed = 0;
            nav.speed = 0;
            audioRun.enabled = false;
            audioRun.loop = false;
        }
        
    }

    private void StareAtPlayer() {
        // Aims at the player's x and z with y set to 0, turning around the up axis.
        playerPos = new Vector3(player.transform.position.x, 0f, player.transform.position.z);
        transform.LookAt(playerPos, Vector3.up);
    }

    private void Attack()
    {
        //Ejecucion del audio de ataque
        

        Collider[] hitPlayers = Physics.OverlapSphere(attackPoint.position, attackRange);

        // Uses attackRange as the sphere radius around attackPoint and deals a fixed 15 once per
        // Player-tagged collider found. The damage goes to the PlayerHealth found at Start, not to
        // the collider's own object.
        foreach (Collider player in hitPlayers)
        {
            if (player.transform.tag == "Player") {
                audioManager.Play("EnemiePunch");
                playerHealth.takeDamage(15);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, followRange);
        Gizmos.DrawWireSphere(transform.position, attackRange);
        Gizmos.DrawWireSphere(attackPoint.position, 0.5f);
    }

    [System.Serializable]
    private struct SaveData
    {
        public float[] pos;
        public bool dead;
    }

    public object CaptureState()
    {
        var saveData = new SaveData()
        {
            pos = new float[] { transform.position.x, transform.position.y, transform.position.z },
            dead = imDead,
        };

        return saveData;
    }
    public void RestoreState(object state)
    {
        // The cast throws if state is not this class's SaveData; pos must hold three values.
        var saveData = (SaveData)state;
        transform.position = new Vector3(saveData.pos[0], saveData.pos[1], saveData.pos[2]);

        imDead = saveData.dead;
        
    }
}
