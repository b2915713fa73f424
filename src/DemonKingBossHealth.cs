/*
 * Holds the final boss's health and its bar. Damage counts only while the boss is moving and not
 * dead. A hit that leaves health above zero plays hurt feedback, and reaching zero or below runs
 * the death sequence, which marks the boss dead, grants experience and shows the victory screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DemonKingBossHealth : MonoBehaviour, IDamageable
{
    [SerializeField] public int maxHealth = 100;
    [SerializeField] private int givenXp;
    public int currentHealth;
    [SerializeField] public GameObject healthBar;
    [SerializeField] private Slider slider;
    [SerializeField] private GameObject particleBloodEffect;
    [SerializeField] private GameObject victory;
    private Animator anim;
    private PlayerLeveling playerLevel;
    private AudioManager audioManager;
    private DemonKingBoss demonKingBoss;
    private MusicTrigger musicManager;

    // Start is called before the first frame update
    void Start()
    {
       currentHealth = maxHealth;
       slider.maxValue = maxHealth;
       slider.value = currentHealth;
       anim = GetComponent<Animator>();
       playerLevel = FindObjectOfType<PlayerLeveling>();
       audioManager = FindObjectOfType<AudioManager>();
       demonKingBoss = GetComponent<DemonKingBoss>();
       musicManager = FindObjectOfType<MusicTrigger>();
    }



    public void takeDamage(int dmg)
    {
        if(demonKingBoss.isMoving && !demonKingBoss.imDead){
            currentHealth -= dmg;
            slider.value = currentHealth;
            if(currentHealth > 0){
                audioManager.Play("BossHurt");
                particleBloodEffect.SetActive(true);
                // The hit reaction is skipped while the walk state plays, so hits taken during a
                // chase do not interrupt it.
                if(!anim.GetCurrentAnimatorStateInfo(0).IsName("Walk")){
                anim.SetTrigger("Hit");
                }
            } else {
                particleBloodEffect.SetActive(true);
                StartCoroutine(Die());
            }
        }
       
    }

    public void StopHit(){
        particleBloodEffect.SetActive(false);
    }

    IEnumerator Die(){
        musicManager.DesactiveMusic();
        // Setting imDead at once blocks further damage here and stops the boss logic, so the
        // sequence starts only once.
        demonKingBoss.imDead = true;
        demonKingBoss.nav.speed = 0f;
        anim.SetTrigger("Dying");
        audioManager.Play("BossDead");
       
        // After 4 seconds the bar and blood are hidden and experience is granted. Two seconds
        // later the victory screen appears, the cursor is unlocked and the game state becomes
        // Dead.
        yield return new WaitForSeconds(4f);

        healthBar.SetActive(false);
        particleBloodEffect.SetActive(false);
        playerLevel.getXp(givenXp);

        yield return new WaitForSeconds(2f);
        victory.SetActive(true);

        Cursor.lockState = CursorLockMode.None;
        GameController.instance.state = GameState.Dead;

        
    }
}
