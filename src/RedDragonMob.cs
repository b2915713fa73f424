/*
 * A dragon enemy driven in FixedUpdate while the game is in FreeMove and it is not dead. It idles
 * beyond followRange and chases through its NavMeshAgent between followRange and attackRange.
 * Inside attackRange it stops and picks a basic or fire attack trigger every five seconds. Attack,
 * startFire and stopFire apply the hit and toggle the fire and its collider. Disappear reports the
 * death to the scene's DragonBoss once and stops the agent. Only position is saved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class RedDragonMob : MonoBehaviour, ISaveable
{
    [SerializeField] private Transform attackPoint;
    private float AttackDelay = 0f;
    private float attakRate = 5f;
    private Animator anim;
    private PlayerHealth playerHealth;
    private PlayerMovement player;
    private Vector3 playerPos;
    private float velocity = 3f;
    public float followRange;
    public float attackRange;
    private float distance;
    private UnityEngine.AI.NavMeshAgent nav;
    [SerializeField] private GameObject fire;
    [SerializeField] private GameObject collider;
    private bool isDead;

    void Start()
    {
        anim = GetComponent<Animator>();
        playerHealth = GameObject.FindObjectOfType<PlayerHealth>();
        player = GameObject.FindObjectOfType<PlayerMovement>();
        anim = GetComponent<Animator>();
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
        fire.SetActive(false);
        collider.SetActive(false);
    }

    void FixedUpdate()
    {
        if (GameController.instance.state == GameState.FreeMove && !isDead)
        {
            if (nav.enabled == false) {
                nav.enabled = true;
            }
            handleUpdate();
        }
        else
        {
            // Speed is zeroed before the agent is disabled; the chase branch sets it again.
            nav.speed = 0;
            nav.enabled = false;
        }
    }

    private void handleUpdate()
    {
        
        // Measured to the PlayerHealth object, while the chase destination uses PlayerMovement.
        distance = Vector3.Distance(playerHealth.transform.position, transform.position);
        // A distance exactly equal to either range matches none of the checks, so the previous
        // state carries over.
        if (distance > followRange)
        {
            nav.speed = 0;
            anim.SetBool("running", false);
        }
        if (distance < followRange && distance > attackRange)
        {
            nav.speed = velocity;
            nav.SetDestination(player.transform.position);
            anim.SetBool("running", true);
            
        }
        if (distance < attackRange)
        {
            nav.speed = 0;
            anim.SetBool("running", false);
            if (AttackDelay < Time.time)
            {
                // Values 0 to 4 with the upper bound excluded: four of five pick basicAttack, an
                // 80% chance.
                if (Random.Range(0,5) < 4) {
                    anim.SetTrigger("basicAttack");
                } else {
                    anim.SetTrigger("fireAttack");
                }
                
                AttackDelay = Time.time + attakRate;
            }
        }
    }

    private void Attack()
    {
        // Radius is attackRange around attackPoint; deals 35 per Player-tagged collider found.
        Collider[] hitPlayers = Physics.OverlapSphere(attackPoint.position, attackRange);

        foreach (Collider player in hitPlayers)
        {
            if (player.transform.tag == "Player") {
                playerHealth.takeDamage(35);
            }
        }
    }

    private void startFire() {
        fire.SetActive(true);
    }

    private IEnumerator stopFire() {
        // The fire's collider is on for 0.6 seconds, then the fire and its collider are both
        // turned off.
        collider.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        fire.SetActive(false);
        collider.SetActive(false);
    }

    private void Disappear() {
        // The guard makes repeated calls report the kill to DragonBoss only once.
        if (!isDead) {
            GameObject.FindObjectOfType<DragonBoss>().dragonMobKilled();
            isDead = true;
            nav.enabled = false;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if(col.transform.tag == "Player")
        {
            // Pushes the player one unit along world -Z.
            player.transform.position += Vector3.back;
        }
    }

    [System.Serializable]
    private struct SaveData
    {
        public float[] pos;
    }

    public object CaptureState()
    {
        var saveData = new SaveData()
        {
            pos = new float[] { transform.position.x, transform.position.y, transform.position.z },
        };

        return saveData;
    }
    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;

        transform.position = new Vector3(saveData.pos[0], saveData.pos[1], saveData.pos[2]);
    }
}
