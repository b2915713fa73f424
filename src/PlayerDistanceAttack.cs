/*
 * Ranged attack for the player. Init builds a pool of projectile instances from the class prefab.
 * While the ranged slot is selected, handleUpdate turns the body toward the cursor, swaps to the
 * aim camera and triggers the shooting animation. Attack launches the next pooled projectile from
 * the attack point. Archers get ten projectiles and a visible weapon model; other classes reuse
 * one projectile that is moved and fired again on each shot. Init must run before Update, since
 * handleUpdate reads playerStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDistanceAttack : MonoBehaviour
{
    private bool playerClass = false;
    [SerializeField] private Image weaponSelected;
    [SerializeField] private Sprite distanceAttackSprite;
    [SerializeField] private GameObject weapon;

    [SerializeField] private GameObject mainCamera;
    [SerializeField] private GameObject playerCamera;
    [SerializeField] private GameObject aimCamera;
    [SerializeField] private GameObject aimReticle;
    [SerializeField] private GameObject playerBody;
  

    [SerializeField] private Transform attackPoint;
    [SerializeField] private GameObject[] attackPrefab;
    /// <summary>
    /// Index of the pooled projectile Attack fires next; it stays 0 when the pool holds one.
    /// </summary>
    private int nextPrefab = 0;
    /// <summary>
    /// Time.time after which another left click may start a shot.
    /// </summary>
    private float nextAttackTime = 0f;

    private PlayerStats playerStats;

    [SerializeField] private AudioSource audioVariable;

    public void Init()
    {
        playerStats = GetComponent<PlayerStats>();
        
        audioVariable.volume = PlayerPrefsController.GetPlayerVolume();

        if (playerStats.playerClass.Equals("Archer"))
        {
            playerClass = true;
            attackPrefab = new GameObject[10];

            for (int i = 0; i < attackPrefab.Length; i++)
            {
                // Instances are parked far behind the scene, 10 units apart: z = -900, -910, and
                // so on down to -990.
                attackPrefab[i] = Instantiate(playerStats.distanceAttackPrefab, new Vector3(0, 0, -900 - i*10), Quaternion.identity);
            }
        }
        else
        {
            attackPrefab = new GameObject[1];
            attackPrefab[0] = Instantiate(playerStats.distanceAttackPrefab, new Vector3(0, 0, -900), Quaternion.identity);
        }
    }
    
    private void Update()
    {
        // Ranged input is read only while the game is in free movement; every other state freezes
        // it.
        if (GameController.instance.state == GameState.FreeMove)
        {
            handleUpdate();
        }
    }

    public void handleUpdate()
    {
        // The second weapon slot is the ranged one; the scroll wheel in PlayerMovement leaves
        // exactly one slot true.
        if (playerStats.weapons[1])
        {
            weaponSelected.sprite = distanceAttackSprite;
            weapon.SetActive(playerClass);

            if (Input.GetMouseButtonDown(0))
            {
                AnimatorStateInfo distanceAttack = playerStats.anim.GetCurrentAnimatorStateInfo(0);
                bool isPlaying = distanceAttack.IsName("Shooting");
                // Example: with fireRate 0.5, a shot at Time.time 3.0 blocks the next one until
                // after 3.5; clicks while the Shooting state plays are also ignored.
                if (Time.time > nextAttackTime && !isPlaying)
                {
                    nextAttackTime = Time.time + playerStats.fireRate;
                    Vector3 mousePosition = Input.mousePosition;
                    // The body's world z is used as the depth for the screen-to-world conversion,
                    // and subtracting the body position gives the direction it turns to face.
                    Vector3 mousePos = (Camera.main.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, playerBody.transform.position.z))) - playerBody.transform.position;
                    playerBody.transform.rotation = Quaternion.LookRotation(mousePos, Vector3.up);
                    playerStats.anim.SetTrigger("Shooting");
                }
            }

            if (Input.GetMouseButton(1))
            {
                // Setup runs only on the first held frame, which is spotted by the aim camera
                // still being inactive.
                if (!aimCamera.activeInHierarchy)
                {
                    audioVariable.clip = playerStats.audioDistanceCharge;
                    audioVariable.Play();
                    
                    playerStats.anim.SetBool("Aiming", true);
                
                    playerCamera.SetActive(false);
                    aimCamera.SetActive(true);

                    StartCoroutine(ShowReticle());
                }
                
                Vector3 mousePosition = Input.mousePosition;
                Vector3 mousePos = (Camera.main.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, playerBody.transform.position.z))) - playerBody.transform.position;
                playerBody.transform.rotation = Quaternion.LookRotation(mousePos, Vector3.up);
            }
            else if (!Input.GetMouseButton(1) && !playerCamera.activeInHierarchy)
            {
                // Runs once, on the first frame after the right button is released while the
                // normal camera is still off.
                playerStats.anim.SetBool("Aiming", false);

                aimReticle.SetActive(false);
                aimCamera.SetActive(false);
                playerCamera.SetActive(true);
            }
        }
    }

    IEnumerator ShowReticle()
    {
        // The reticle appears a quarter second after the camera switch.
        yield return new WaitForSeconds(0.25f);
        aimReticle.SetActive(true);
    }

    public void Attack()
    {
        attackPrefab[nextPrefab].SetActive(true);
        // Clearing all constraints lets the physics body move freely once it is launched.
        attackPrefab[nextPrefab].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        attackPrefab[nextPrefab].transform.position = attackPoint.position;
        attackPrefab[nextPrefab].transform.rotation = Quaternion.LookRotation(transform.forward);

        // Whichever projectile script the prefab carries is told to fly; a prefab with neither is
        // only placed.
        if (attackPrefab[nextPrefab].TryGetComponent(out ArrowDistanceAttack arrow))
        {
            arrow.Shoot();
        }
        else if (attackPrefab[nextPrefab].TryGetComponent(out MissileDistanceAttack missile))
        {
            missile.Shoot();
        }
        
        audioVariable.clip = playerStats.audioDistance;
        audioVariable.Play();
        
        // Round robin over the pool: with ten entries, index 9 wraps to 0, so the oldest
        // projectile is reused.
        if (attackPrefab.Length > 1)
        {
            nextPrefab++;
            if (nextPrefab >= attackPrefab.Length)
            {
                nextPrefab = 0;
            }
        }
        
    }

    public void StopAttack()
    {
        playerStats.anim.SetBool("Shooting", false);
    }
}
