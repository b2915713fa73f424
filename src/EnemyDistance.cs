/*
 * A ranged enemy that acts only while the game is in FreeMove and it is alive, keeping distance
 * bands around the player. Between runningRange and shootingRange it faces the player and triggers
 * the MagicHeal animation every five seconds; inside runningRange it backs away. Its NavMeshAgent
 * is switched on or off with that condition. Shoot spawns an ArrowScript carrying dmg, and
 * CaptureState and RestoreState save damage, position and the dead flag.
 */
using UnityEngine;

public class EnemyDistance : MonoBehaviour, ISaveable
{
    [SerializeField] private AudioSource audioRun;
    [SerializeField] private Transform shootPoint;
    [SerializeField] private ArrowScript arrow;
    [SerializeField] private Animator anim;
    [SerializeField] private int dmg;
    [SerializeField] private GameObject efect;
    private PlayerMovement player;
    private Vector3 target;
    private Vector3 posEnemy;
    private Vector3 playerPos;
    private Rigidbody rb;
    private float distance;
    public float runningRange;
    public float shootingRange;
    private float velocity = 5f;
    /// <summary>
    /// Time after which the next shot may start; at 0 the first shot can fire at once.
    /// </summary>
    private float lastShot;
    private float shootRate = 5f;
    public bool imDead;

    /// <summary>AI variables.</summary>
    private UnityEngine.AI.NavMeshAgent nav;

    void Start()
    {
        player = GameObject.FindObjectOfType<PlayerMovement>();
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        audioRun.volume = PlayerPrefsController.GetEnemiesVolume();
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
    }

    void Update()
    {
        if (GameController.instance.state == GameState.FreeMove && !imDead)
        {
            if (nav.enabled == false) {
                nav.enabled = true;
            }
            HandleUpdate();
        }
        else 
        {
            nav.enabled = false;
        }
        
    }

    void HandleUpdate()
    {
        target = player.transform.position;

        // Distance is measured from a point stepped toward the player, not from the enemy itself;
        // with velocity 5 and deltaTime 0.02 the step is 0.1, so the measured distance is 0.1
        // shorter than the real one.
        posEnemy = Vector3.MoveTowards(rb.position, target, velocity * Time.deltaTime);

        distance = Vector3.Distance(target, posEnemy);

        AnimatorStateInfo animationState = anim.GetCurrentAnimatorStateInfo(0);
        bool animationShoot = animationState.IsName("AtackMelee");

        // Bands are strict: a distance exactly at either range matches no branch, and nothing
        // changes that frame.
        if (distance < shootingRange && distance > runningRange)
        {
            audioRun.enabled = false;
            audioRun.loop = false;
            anim.SetBool("running", false);
            StareAtPlayer();

            // Waits out the cooldown and skips while the AtackMelee state plays; with shootRate 5,
            // a shot at Time.time 12 blocks the next one until after 17.
            if (lastShot < Time.time && !animationShoot)
            {
                efect.SetActive(true);
                anim.SetTrigger("MagicHeal");
                lastShot = Time.time + shootRate;
            }
        }
        if (distance < runningRange)
        {
            anim.SetBool("running", true);

            //Ejecucion audio de la carrera
            audioRun.enabled = true;
            audioRun.loop = true;

            // Moves opposite to its current facing, which StareAtPlayer last set in the shooting
            // band, so it backs away without turning.
            transform.position -= transform.forward * velocity * Time.deltaTime;
        }
    }

    private void StareAtPlayer() {
          transform.LookAt(target);
    }

    void Shoot()
    {
        ArrowScript shot = Instantiate(arrow, shootPoint.position, Quaternion.identity);
        shot.damage = dmg;
        // Hides the effect that was switched on when the shot was triggered.
        efect.SetActive(false);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, runningRange);
        Gizmos.DrawWireSphere(transform.position, shootingRange);
    }

    [System.Serializable]
    private struct SaveData
    {
        public int dmg;
        public float[] pos;
        public bool dead;
    }

    public object CaptureState()
    {
        var saveData = new SaveData()
        {
            dmg = dmg,
            pos = new float[] { transform.position.x, transform.position.y, transform.position.z },
            dead = imDead,
        };

        return saveData;
    }
    public void RestoreState(object state)
    {
        // The cast throws if state is not this class's SaveData; pos must hold three values.
        var saveData = (SaveData)state;
        dmg = saveData.dmg;

        transform.position = new Vector3(saveData.pos[0], saveData.pos[1], saveData.pos[2]);

        imDead = saveData.dead;

    }
}
