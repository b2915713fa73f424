/*
 * Player health: tracks current health against PlayerStats.maxHealth, shows it on a UI slider,
 * rolls a random damage change on each hit, and ignores hits during a timed invincibility window.
 * On death it spends one of the remaining lives, then either revives the player at full health or
 * shows the lose screen. Init must run first, since it fetches PlayerStats and the AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour, IDamageable, ISaveable
{
    [SerializeField] private GameObject hud;
    [SerializeField] private GameObject lose;
    [SerializeField] public Slider slider;
    [SerializeField] public int currentHealth;
    /// <summary>
    /// Speed from before death, which sets it to zero; it is put back on revive.
    /// </summary>
    private float realSpeed;
    /// <summary>
    /// Seconds of invincibility left. Update counts it down, and hits land only once it is zero or
    /// less.
    /// </summary>
    private float invincibleAmt = 0f;
    public List<GameObject> packEffects = new List<GameObject>();
    private bool dying = false;
    public int livesLeft = 2;

    private PlayerStats playerStats;
    private AudioManager audioManager;

    public void Init()
    {
        playerStats = GetComponent<PlayerStats>();
        
        currentHealth = playerStats.maxHealth;
        realSpeed = playerStats.speed;
        slider.maxValue = playerStats.maxHealth;
        setHealth(playerStats.maxHealth);
        
        audioManager = FindObjectOfType<AudioManager>();
    }
    
    private void Update()
    {
        if (invincibleAmt > 0)
        {
            invincibleAmt -= Time.deltaTime;
        }
    }
    
    /// <summary>
    /// A positive delay starts the window later through a coroutine; otherwise it starts at once.
    /// Each call replaces any time left rather than adding to it.
    /// </summary>
    public void Invincible(float delay, float invincibleLength)
    {
        if(delay > 0f)
        {
            StartCoroutine(StartInvincible(delay, invincibleLength));
        }
        else
        {
            invincibleAmt = invincibleLength;
        }
    }
    private IEnumerator StartInvincible(float dly, float invsLength)
    {
        yield return new WaitForSeconds(dly);
        invincibleAmt = invsLength;
    }

    public void takeDamage(int damage)
    {
        // Random.Range on ints leaves out the upper bound, so chance runs from 0 to 100. 0-14
        // halves the damage, 15-39 multiplies it by 1.5, and the rest leave it as is. Example with
        // 7: halving gives 7 - 3 = 4, and the boost gives 10.
        int chance = Random.Range(0, 101);
        if (chance >= 0 && chance < 15) //Probabilidade de dar esquiva.
        {
            damage = damage - (int) (damage * 0.5f);
        } 
        else if (chance >= 15 && chance < 40) //Probabilidade de dar critico.
        {
            damage = (int) (damage * 1.5f);
        }
       
        if (invincibleAmt <= 0f)
        {
            currentHealth -= damage;
            setHealth(currentHealth);

            // While dying, damage still lowers health, but no reaction plays and no second death
            // starts.
            if (!dying)
            {
                if (currentHealth > 0)
                {
                    audioManager.Play("PlayerDamage");
                    playerStats.anim.SetTrigger("TakeDamage");
                    packEffects[0].SetActive(true);
                }
                else
                {
                    dying = true;
                    playerStats.speed = 0f;
                    playerStats.anim.SetTrigger("Dying");
                    StartCoroutine(Die());
                }
            }
        }
    }

    private void StophitEffect()
    {
        for (int i = 0; i < packEffects.Count; i++)
        {
            packEffects[i].SetActive(false);
        }
    }

    public void setHealth(int health)
    {
        slider.value = health;
    }

    private IEnumerator Die()
    {
        // Lives start at 2, so the first death revives the player and the second ends the game.
        livesLeft--;
        GameController.instance.state = GameState.Dead;

        // The game state stays Dead for these 2 seconds, which halts the movement and attack
        // updates that run only in FreeMove.
        yield return new WaitForSeconds(2f);

        if (livesLeft > 0)
        {
            packEffects[1].SetActive(true);
            playerStats.anim.SetBool("DayingDown", false);
            playerStats.speed = realSpeed;
            currentHealth = playerStats.maxHealth;
            GameController.instance.state = GameState.FreeMove;
            setHealth(currentHealth);
            dying = false;
        }
        else
        {
            StophitEffect();
            playerStats.anim.SetBool("DayingDown", true);
            hud.SetActive(false);
            lose.SetActive(true);
            Cursor.lockState = CursorLockMode.None;
            GameController.instance.state = GameState.Dead;
        }
    }

    /// <summary>
    /// Only current health is saved; max health comes from PlayerStats.
    /// </summary>
    public object CaptureState()
    {
        return new SaveData()
        {
            currentHealth = currentHealth
        };
    }

    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;
        currentHealth = saveData.currentHealth;
        setHealth(currentHealth);
    }

    [System.Serializable]
    private struct SaveData
    {
        public int currentHealth;
    }
}
