/*
 * Drives the final boss fight. After isActivated is set, the next free-movement frame starts the
 * walk animation, shows the health bar and sets isMoving. From then on the boss chases the player
 * and, every 4.75 seconds, picks a melee combo, a dash or a ranged attack by distance. Attacks
 * here only fire animator triggers; the damage, sounds, beam and end of each attack come from the
 * private handlers below, and CheckPlayerHealth allows the next attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class DemonKingBoss : MonoBehaviour
{
    private Animator anim;
    public NavMeshAgent nav;
    private PlayerStats playerStats;  
    private PlayerHealth playerHealth;
    private DemonKingBossHealth demonKingBossHealth;
    public bool imDead;

    public bool isActivated;
    public bool isMoving;
    /// <summary>
    /// isAttacking stays true from choosing an attack until CheckPlayerHealth clears it, so no
    /// second attack begins in between even after the timer expires.
    /// </summary>
    private bool isAttacking;
    
    private int punchDamage = 25;
    private int tiredPunchDamage = 15;
    private int hookDamage = 35;
    private int instaKillHealth;

    private float distance;
    private int randomAtk;

    [SerializeField] private GameObject kamehameha;

    private float attackRate = 4.75f;
    private float timeToAttack;
    private float attackRange = 3f;
    [SerializeField] private Transform meleeAttackPoint; 
    private LayerMask playerLayer;

    private GameObject mainCamera;
    [SerializeField] private GameObject instaKillCamera;
    private AudioManager audioManager;
    [SerializeField]
    private AudioSource audioWalk;

    void Start()
    {
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        playerStats = FindObjectOfType<PlayerStats>();
        playerHealth = FindObjectOfType<PlayerHealth>();
        demonKingBossHealth = GetComponent<DemonKingBossHealth>();
        mainCamera = GameObject.FindGameObjectsWithTag("MainCamera")[0];
        playerLayer = LayerMask.GetMask("Player");
        audioManager = FindObjectOfType<AudioManager>();
        audioWalk.volume = PlayerPrefsController.GetEnemiesVolume();
    }

    void Update(){
        if(GameController.instance.state == GameState.FreeMove && !imDead){
            if(nav.enabled == false){
                nav.enabled = true;
            }
            HandleUpdate();
        } else {
            nav.enabled = false;
        }  
    }

    private void HandleUpdate()
    {
        if(isMoving){
            nav.SetDestination(playerStats.transform.position);

            // While the timer runs, the walk sound loops. Once it expires with no attack running,
            // distance picks the attack: under 10 gives melee, 10 to under 30 gives a dash, and 30
            // or more gives a ranged attack. At 18 units, for example, the boss speeds up to 8 and
            // dashes.
            if(!isAttacking && Time.time < timeToAttack){
                audioWalk.enabled = true;
                audioWalk.loop = true;
            } else if(!isAttacking && Time.time >= timeToAttack){
                isAttacking = true;
                distance = Vector3.Distance(playerStats.transform.position, transform.position);
                if(distance < 10){
                    audioWalk.enabled = false;
                    audioWalk.loop = false;
                    GenerateMeleeAttack();
                } else if(distance < 30){
                    nav.speed = 8f;
                    StartCoroutine(Dash());
                } else {
                    audioWalk.enabled = false;
                    audioWalk.loop = false;
                    GenerateDistanceAttack();
                }

                // The timer restarts when the attack is chosen, not when it ends, so a long attack
                // uses up part of the 4.75 seconds.
                timeToAttack = Time.time + attackRate;
            }
            
                
        } else if(isActivated){
            isActivated = false;
            anim.SetBool("StartMoving", true);
            // The finishing-move threshold is 15 percent of max health in integer math, so a max
            // health of 200 gives 15 * 200 / 100 = 30.
            instaKillHealth = 15 * playerStats.maxHealth / 100;
            demonKingBossHealth.healthBar.SetActive(true);
            isMoving = true;

        }
    }

    private void CheckPlayerHealth()
    {
        // Hides the boss's blood effect, then decides what comes next from the player's health and
        // lives.
        demonKingBossHealth.StopHit();

        // A living player at or below the threshold on the last life triggers the finishing camera
        // and animation and takes 999 damage, and isAttacking stays true. Otherwise, a living
        // player resets the speed to 4 and allows attacks. A player with no lives left makes the
        // boss sit and hides its bar. A player who died with lives left makes the boss creep at
        // 0.5 while attacks resume.
        if(playerHealth.currentHealth <= instaKillHealth && playerHealth.currentHealth > 0 && playerHealth.livesLeft == 1){
            mainCamera.SetActive(false);
            instaKillCamera.SetActive(true);
            anim.SetTrigger("InstaKill");
            playerHealth.takeDamage(999);
        } else if (playerHealth.currentHealth > 0){
            nav.speed = 4f;
            isAttacking = false;
        } else if(playerHealth.livesLeft == 0){
            nav.speed = 0f;
            anim.SetTrigger("Sit");
            demonKingBossHealth.healthBar.SetActive(false);
        } else {
            nav.speed = 0.5f;
            isAttacking = false;
        }
    }

    private void GenerateMeleeAttack()
    {
        nav.speed = 0f;
        // Integer Random.Range excludes the upper bound, so this gives 0 to 3 with equal chance,
        // one value per melee style.
        randomAtk = Random.Range(0, 4);
        if(randomAtk == 0){
            Punch();
        } else if(randomAtk == 1){
            TiredPunch();
        } else if(randomAtk == 2){
            Hook();
        } else if(randomAtk == 3){
            anim.SetTrigger("QuadPunch");
        }
    }



IEnumerator Dash(){
    audioWalk.enabled = true;
    audioWalk.loop = true;
    // The boss runs for 4 seconds at the speed of 8 set before the dash, then stops the walk sound
    // and picks melee or ranged with equal odds; both set the speed to 0.
    yield return new WaitForSeconds(4f);
    audioWalk.enabled = false;
    audioWalk.loop = false;
    randomAtk = Random.Range(0, 2);
    if(randomAtk == 0){
        GenerateMeleeAttack();
    } else if(randomAtk == 1){
        GenerateDistanceAttack();
    }
}

    private void GenerateDistanceAttack()
    {
        nav.speed = 0f;
        randomAtk = Random.Range(0, 2);

        if(randomAtk == 0)
        {
            anim.SetTrigger("Battlecry");
        } else if(randomAtk == 1){
            anim.SetBool("DistanceAttack", true);
        } 
    }

    private void Punch()
    {
        randomAtk = Random.Range(0, 2);

        if(randomAtk == 0)
        {
            anim.SetTrigger("LeftPunch");
        } else if(randomAtk == 1){
            anim.SetTrigger("RightPunch");
        }
    }

    private void TiredPunch()
    {
        randomAtk = Random.Range(0, 2);

        if(randomAtk == 0)
        {
            anim.SetTrigger("TiredLeftPunch");
        } else if(randomAtk == 1){
            anim.SetTrigger("TiredRightPunch");
        }
    }

    private void Hook()
    {
        randomAtk = Random.Range(0, 2);

        if(randomAtk == 0)
        {
            anim.SetTrigger("LeftHook");
        } else if(randomAtk == 1){
            anim.SetTrigger("RightHook");
        }
    }

    private void PunchAttack()
    {
        audioManager.Play("BossPunch");
        Attack(punchDamage);
    }

    private void TiredPunchAttack()
    {
        audioManager.Play("BossTiredHit");
        Attack(tiredPunchDamage);
    }

    private void HookAttack()
    {
        audioManager.Play("BossCut");
        Attack(hookDamage);
    }

    private void Battlecry()
    {
        audioManager.Play("GrowlBoss");
    }

    private void Attack(int damage)
    {
        // Only colliders on the Player layer within 3 units of the attack point count, and the
        // damage is dealt to the cached player health once per collider found.
        Collider[] playersHit = Physics.OverlapSphere(meleeAttackPoint.position, attackRange, playerLayer);

        foreach(Collider playerCollider in playersHit)
        {
            playerHealth.takeDamage(damage);
        }
    }

    private void StopDistanceAttack()
    {
        anim.SetTrigger("EndDistanceAttack");
        anim.SetBool("DistanceAttack", false);
    }
    IEnumerator Kamehameha()
    {
    kamehameha.SetActive(true);
    audioManager.Play("KameHameHa");
    // Integer Random.Range gives 2, 3 or 4 seconds of beam before the ranged attack ends.
    yield return new WaitForSeconds(Random.Range(2, 5));
    kamehameha.SetActive(false);
    StopDistanceAttack();

    }
}
