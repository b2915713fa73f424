/*
 * A boss that needs Init before Update runs, since Init fetches the Animator, NavMeshAgent and
 * other references Update uses. While the game is in FreeMove and it is alive, it wakes when the
 * player is within 60 units and goes dormant beyond 100. Awake, it chases outside attackRange and,
 * inside it, picks one of two attack triggers on a cooldown. While dormant its EnemyHealth is held
 * at full. AttackMace, AttackArm and AttackFoot apply fixed damage through OverlapSpheres on the
 * Player layer.
 */
using UnityEngine;

public class MonkeyBoss : MonoBehaviour
{
    private Animator anim;
    [SerializeField] private Transform attackPointMace;
    [SerializeField] private Transform attackPointArm;
    [SerializeField] private Transform attackPointFoot;
    [SerializeField] private GameObject healthBar;
    private LayerMask playerLayer;
    private PlayerHealth playerHealth;
    private PlayerMovement player;
    public float attackRange;
    private float distance;
    private float velocity = 7.75f;
    private float attackRate = 2.5f;
    /// <summary>
    /// First time after which an attack may start; wakeUp moves it six seconds ahead.
    /// </summary>
    private float timeToAttack= 2.5f;

    //AI variables.
    private UnityEngine.AI.NavMeshAgent nav;
    private EnemyHealth enemyHealth;

    public bool isActivated;
    public bool imDead;

    //Audiosource
    [SerializeField] private AudioSource audioWalk;

    private AudioManager audioManager;

    public void Init()
    {
        audioManager = GameObject.FindObjectOfType<AudioManager>();
        //Volume config
        audioWalk.volume = PlayerPrefsController.GetEnemiesVolume();

        healthBar.SetActive(false);
        anim = GetComponent<Animator>();
        playerHealth = GameObject.FindObjectOfType<PlayerHealth>();
        player = GameObject.FindObjectOfType<PlayerMovement>();
        anim = GetComponent<Animator>();
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        enemyHealth = GetComponent<EnemyHealth>();
        isActivated = false;
        playerLayer = LayerMask.GetMask("Player");
        nav.enabled = false;
    }

void Update()
    {
        if (GameController.instance.state == GameState.FreeMove && !imDead)
        {
            if(nav.enabled == false) {
                nav.enabled = true;
            }
            HandleUpdate();
        }
        else 
        {
            healthBar.SetActive(false);
            nav.enabled = false;
        }
        
    }

    void HandleUpdate()
    {
        distance = Vector3.Distance(player.transform.position, transform.position);

        if (isActivated)
        {
            if (distance > attackRange)
            {
                // The attack branch below turns the agent off, so chasing turns it back on; Update
                // also re-enables it each frame before this runs.
                nav.enabled = true;
                nav.speed = velocity;
                audioWalk.enabled = true;
                audioWalk.loop = true;
                nav.SetDestination(player.transform.position);
                anim.SetBool("running", true);
            }
            if (distance < attackRange)
            {
                nav.enabled = false;
                nav.speed = 0;
                audioWalk.enabled = false;
                audioWalk.loop = false;
                anim.SetBool("running", false);
                if (timeToAttack < Time.time)
                {
                    // Random.Range with ints excludes 4, giving 0 to 3, so 0 and 1 pick the whirl:
                    // an even split.
                    if (Random.Range(0, 4) < 2)
                    {
                        anim.SetTrigger("attackWhirl");

                    }
                    else
                    {
                        anim.SetTrigger("comboKick");
                    }
                    timeToAttack = Time.time + attackRate;
                }
            }
        }
        else {
            // A dormant boss is healed to full every frame, so damage taken while asleep does not
            // carry over.
            enemyHealth.currentHealth = enemyHealth.maxHealth;
            enemyHealth.CalculateHealth();
        }
        
    // The gap between 60 and 100 stops it flipping state when the player hovers near one
    // threshold; at 80 units it keeps whichever state it had.
    if (distance >= 100 && isActivated)
        {
            nav.enabled = false;
            nav.speed = 0;
            audioWalk.enabled = false;
            audioWalk.loop = false;
            isActivated = false;
            anim.SetBool("running", false);
            healthBar.SetActive(false);
        }else if (distance <= 60 && !isActivated)
        {
            wakeUp();
        }

    }

    public void wakeUp() {
        anim.SetBool("running", true);
        audioWalk.enabled = false;
        audioWalk.loop = false;
        isActivated = true;
        // Delays the first attack by six seconds after waking.
        timeToAttack = Time.time + 6;
        healthBar.SetActive(true);
        enemyHealth.currentHealth = enemyHealth.maxHealth;
        nav.enabled = true;
    }

    private void AttackMace()
    {
        // Radius is attackRange around the mace point, limited to the Player layer; deals 20 per
        // Player-tagged collider.
        Collider[] hitPlayers = Physics.OverlapSphere(attackPointMace.position, attackRange, playerLayer);

        foreach (Collider player in hitPlayers)
        {
            if (player.transform.tag == "Player") {
                audioManager.Play("MaceSoundMonke");
                playerHealth.takeDamage(20);
            }

        }
    }

    private void AttackArm()
    {
        // Same test around the arm point, for 10 damage.
        Collider[] hitPlayers = Physics.OverlapSphere(attackPointArm.position, attackRange, playerLayer);

        foreach (Collider player in hitPlayers)
        {
            if (player.transform.tag == "Player") {
                audioManager.Play("ArmHitMonke");
                playerHealth.takeDamage(10);
            }
        }
    }

    private void AttackFoot()
    {
        // Same test around the foot point, for 25 damage.
        Collider[] hitPlayers = Physics.OverlapSphere(attackPointFoot.position, attackRange, playerLayer);

        foreach (Collider player in hitPlayers)
        {
            if (player.transform.tag == "Player") {
                audioManager.Play("FootHitMonke");
                playerHealth.takeDamage(25);
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if(col.transform.tag == "Player")
        {
            // Pushes the player one unit along world -Z, whatever side the boss is on.
            player.transform.position += Vector3.back;
        }
    }
}
