/*
 * Melee attack: while the melee slot is selected and no punch animation is playing, a left click
 * or a held right button triggers left and right punches on a one-second cooldown. Each punch
 * counts toward a combo, and a count of three brings a cross punch with effects and a special
 * sound. ProcessAttack lands the hit by damaging each damageable collider near the attack point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMeleeAttack : MonoBehaviour
{
    private bool playerClass = false;
    [SerializeField] private Image weaponSelected;
    [SerializeField] private Sprite meleeAttackSprite;
    [SerializeField] private GameObject weapon;
    
    private float attackSpeed = 1f;
    [SerializeField] private Transform attackPoint;
    private float attackRange = 1f;
    [SerializeField] private LayerMask enemyLayer;
    public List<GameObject> packEffects = new List<GameObject>();
    private float cooldown;
    private int attackCombo = 0;
    
    private PlayerStats playerStats;
    private AudioManager audioManager;
    
    [SerializeField] private AudioSource audioVariable;

    public void Init()
    {
        playerStats = GetComponent<PlayerStats>();
        audioManager = FindObjectOfType<AudioManager>();
        // Only the Warrior class shows the weapon model.
        if (playerStats.playerClass.Equals("Warrior"))
        {
            playerClass = true;
        }
    }
    
    private void Update()
    {
        if (GameController.instance.state == GameState.FreeMove)
        {
            handleUpdate();
        }
    }
    
    public void handleUpdate()
    {
        AnimatorStateInfo attackState = playerStats.anim.GetCurrentAnimatorStateInfo(0);
        bool isLeftPlaying = attackState.IsName("LeftFist");
        bool isRightPlaying = attackState.IsName("RightFist");
        bool isCrossPlaying = attackState.IsName("CrossPunch");
        // All input is ignored during any of the three punch states, so no punch can be queued
        // while one plays.
        if (playerStats.weapons[0] && !isLeftPlaying && !isRightPlaying && !isCrossPlaying)
        {
            weaponSelected.sprite = meleeAttackSprite;
            weapon.SetActive(playerClass);
            
            // The combo check runs before this frame's punch is counted, so after three punches
            // the cross punch fires on the next press. In that same frame the count resets and, if
            // the cooldown has passed, a normal punch also triggers and sets the count to 1.
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetMouseButton(1))
            {
                ComboAttack();
            }
            if (Input.GetKeyDown(KeyCode.Mouse0) && Time.time > cooldown && !isCrossPlaying)
            {
                attackCombo++;
                playerStats.anim.SetTrigger("LeftFist");
                cooldown = Time.time + attackSpeed;
            }
            // The right button uses GetMouseButton, so holding it punches again each time the
            // cooldown ends.
            if (Input.GetMouseButton(1) && Time.time > cooldown && !isCrossPlaying)
            {
                attackCombo++;
                playerStats.anim.SetTrigger("RightFist");
                cooldown = Time.time + attackSpeed;
            }
        }
    }

    private void ProcessAttack()
    {
        // Every collider in a 1-unit sphere on the enemy layer is checked, so an enemy with
        // several such colliders takes damage once per collider.
        Collider[] hitEnemies = Physics.OverlapSphere(attackPoint.position, attackRange, enemyLayer);
        
        foreach (Collider enemy in hitEnemies)
        {
            IDamageable enemyDamageable = enemy.transform.GetComponent<IDamageable>();
            if (enemyDamageable == null)
            {
                continue;
            }
            
            audioVariable.clip = playerStats.audioMelee;
            audioVariable.Play();
            enemyDamageable.takeDamage(playerStats.meleeDamage);
        }
    }
    
    public void ComboAttack()
    {
        if (attackCombo == 3)
        {
            for (int i = 0; i < packEffects.Count; i++)
            {
                packEffects[i].SetActive(true);
            }
            playerStats.anim.SetTrigger("CrossPunch");
            audioManager.Play("PlayerSpecialHit");
            attackCombo = 0;
        }
    }
    
    private void StopEfect() 
    {
        for (int i = 0; i < packEffects.Count; i++)
        {
            packEffects[i].SetActive(false);
        }
    }
}
