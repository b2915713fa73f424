/*
 * Health for an enemy. takeDamage lowers currentHealth and mirrors it on a slider, playing hit
 * feedback while health stays above zero. At zero or below it marks the enemy dead once and sets
 * imDead on whichever of EnemyMelee, EnemyDistance or MonkeyBoss it also carries. It then starts
 * Die, which after four seconds grants givenXp, moves the body to GameController's deathPos and
 * freezes it. Saved state is max and current health, and RestoreState either re-kills or revives
 * the enemy from those.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour, IDamageable, ISaveable
{
    private Animator anim;
    [SerializeField] private GameObject healthBar;
    [SerializeField] private GameObject particleBloodEffect;
    [SerializeField] private Slider slider;
    [SerializeField] private int givenXp;
  
    [SerializeField] public int maxHealth = 100;
    public int currentHealth;
    private GameObject mainCamera;
    private PlayerLeveling playerLevel;
    private bool isDead;
    private AudioManager audioManager;

    void Start()
    {
        currentHealth = maxHealth;
        slider.maxValue = maxHealth;
        slider.value = currentHealth;
        anim = GetComponent<Animator>();
        playerLevel = GameObject.FindObjectOfType<PlayerLeveling>();
        // Needs at least one object tagged MainCamera; an empty result makes the index throw.
        mainCamera = GameObject.FindGameObjectsWithTag("MainCamera")[0];
        audioManager = GameObject.FindObjectOfType<AudioManager>();
    }

    void Update()
    {
        if (healthBar != null) {
            healthBar.transform.LookAt(mainCamera.transform);
        }
    }

    public void takeDamage(int dmg)
    {
        // Damage after death is ignored, so Die starts only once.
        if(!isDead)
        {
            // No clamping: 100 health hit for 130 drops to -30, which the else branch treats as
            // death.
            currentHealth -= dmg;
            CalculateHealth();
            if(currentHealth > 0)
            {
                audioManager.Play("enemyHit1");
                particleBloodEffect.SetActive(true);
                anim.SetTrigger("damage");
            }
            else
            {
                isDead = true;
                particleBloodEffect.SetActive(true);
                // Only the first matching component is flagged, checked in this order.
                if (TryGetComponent(out EnemyMelee enemyMelee))
                {
                    enemyMelee.imDead = true;
                }
                else if (TryGetComponent(out EnemyDistance enemyDistance))
                {
                    enemyDistance.imDead = true;
                }
                else if (TryGetComponent(out MonkeyBoss monkeyBoss))
                {
                    monkeyBoss.imDead = true;
                    // Also clears isMonkey on the scene's BossWall.
                    GameObject.FindObjectOfType<BossWall>().isMonkey = false;
                }
                StartCoroutine(Die());
            }
        }
    }

    public void CalculateHealth()
    {
        slider.value = currentHealth;
    }

    private IEnumerator Die()
    {
        //Shwoing the death animation
        audioManager.Play("deathSoundEnemy");
        anim.SetBool("running", false);
        anim.SetBool("death", true);

        healthBar.SetActive(false);

        yield return new WaitForSeconds(4);
        particleBloodEffect.SetActive(false);
        // XP is granted only after the four-second wait.
        playerLevel.getXp(givenXp);
        this.gameObject.transform.position = GameController.instance.deathPos.position;
        // Freezes all position and rotation axes so the moved body stays at deathPos.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
    }

    public void StopEfect() {
        particleBloodEffect.SetActive(false);
    }

    [System.Serializable]
    private struct SaveData
    {
        public int maxHealth;
        public int currentHealth;
    }

    public object CaptureState()
    {
        var saveData = new SaveData()
        {
            maxHealth = maxHealth,
            currentHealth = currentHealth
        };

        return saveData;
    }
    public void RestoreState(object state)
    {
        // The object is re-enabled before any state is applied.
        gameObject.SetActive(true);
        var saveData = (SaveData)state;
        this.maxHealth = saveData.maxHealth;
        this.currentHealth = saveData.currentHealth;
        CalculateHealth();
        // Zero or below re-kills it without the death animation or XP, and leaves the health bar
        // as it was.
        if(currentHealth <= 0)
        {
            //Kill this thing
            isDead = true;
            transform.position = GameController.instance.deathPos.position;
        }
        else if(isDead)
        {
            //Bring it back from its death
            isDead = false;
            // The movement components' imDead flags are not touched here; their own RestoreState
            // sets them.
            healthBar.SetActive(true);
            anim.SetBool("death", false);
            // Clears only the position freeze bits that Die set, keeping rotation frozen.
            GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePosition;
        }
        
    }
}
