/*
 * Runs the dragon boss encounter, and Init has to run before Update because it sets the player,
 * animator and cameras used there. When the player comes within 90 units, a short camera cutscene
 * wakes the dragon. While awake it breathes fire every 10 seconds and goes back to sleep once the
 * player is 150 units or more away. A broken crystal interrupts its fire, and it dies after three
 * baby dragons are killed, which clears the dragon flag on the boss wall. Only whether it is alive
 * is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragonBoss : MonoBehaviour, ISaveable
{
    private Animator anim;
    [SerializeField]
    private GameObject fire;
    [SerializeField]
    private GameObject collider;
    public bool isActivated;   
    private float timeToAttack;
    public int damage = 40;
    private int dragonsLeft;
    public bool alive = true;
    private float distance;
    private PlayerMovement player;
    [SerializeField]
    private GameObject mainCam;
    [SerializeField]
    private GameObject dragonCam;
    public GameObject healthBar;

    public Slider slider;
    [SerializeField]
    private AudioSource fireAudio;
    private MusicTrigger musicManager;

    public void Init()
    {
        mainCam = FindObjectOfType<PlayerMovement>().cam.gameObject;
        dragonCam.SetActive(false);
        player = FindObjectOfType<PlayerMovement>();
        anim = GetComponent<Animator>();
        fire.SetActive(false);
        collider.SetActive(false);
        // The bar counts the remaining baby dragons rather than hit points, starting at 3.
        dragonsLeft = 3;
        slider.maxValue = dragonsLeft;
        slider.value = slider.maxValue;
        healthBar.SetActive(false);
        fireAudio.volume = PlayerPrefsController.GetEnemiesVolume();
        musicManager = FindObjectOfType<MusicTrigger>();
    }

    // Update is called once per frame
    void Update()
    {
        if(GameController.instance.state == GameState.FreeMove && alive){
            HandleUpdate();
        }
    }

    private void HandleUpdate()
    {
        distance = Vector3.Distance(player.transform.position, transform.position);
        // Attack sets the next time 10 seconds ahead before its first wait, so only one attack
        // starts per interval even though this check runs every frame.
        if(isActivated && Time.time >= timeToAttack) StartCoroutine("Attack");
        
        // The gap between 90 and 150 keeps the dragon from waking and sleeping repeatedly near one
        // edge. activate sets the cinematic state before its first wait, which stops HandleUpdate
        // from running until the cutscene ends.
        if(distance < 90f && !isActivated) StartCoroutine("activate");
        if(distance >= 150f && isActivated) {
            isActivated = false;
            anim.SetBool("isActivated", false);
            healthBar.SetActive(false);
        }
    }

    public void wakeUp()
    {
        anim.SetBool("isActivated", true);
        isActivated = true;
        // The first fire breath comes 6 seconds after waking.
        timeToAttack = Time.time + 6f;
    }

    public void startFire()
    {
        fire.SetActive(true);
        collider.SetActive(true);
    }

    public void stopFire()
    {
        fire.SetActive(false);
        collider.SetActive(false);
        fireAudio.enabled = false;
        fireAudio.loop = false;
    }

    public IEnumerator Attack()
    {
        fireAudio.enabled = true;
        fireAudio.loop = true;
        timeToAttack = Time.time + 10f;
        anim.SetTrigger("attack");
        yield return new WaitForSeconds(5f);
        stopFire();    
    }

    public void crystalBroke()
    {
        stopFire();
        collider.SetActive(false);
        anim.SetTrigger("hurt");
    }

    public void dragonMobKilled()
    {
        dragonsLeft -= 1;
        slider.value = dragonsLeft;
        
        // After the third kill dragonsLeft goes 3, 2, 1, 0, so the dragon dies, and alive being
        // false also stops Update from running the fight.
        if(dragonsLeft <= 0){
            alive = false;
            musicManager.DesactiveMusic();
            healthBar.SetActive(false);
            anim.SetTrigger("die");
            FindObjectOfType<BossWall>().isDragon = false;
        }
    }

    private IEnumerator activate()
    {
        
        if(!isActivated){
            GameController.instance.state = GameState.Cinematic;
            mainCam.SetActive(false);
            dragonCam.SetActive(true);
            yield return new WaitForSeconds(1f);
            startFire();
            wakeUp();
            yield return new WaitForSeconds(3f);
            stopFire();
            mainCam.SetActive(true);
            dragonCam.SetActive(false);
            GameController.instance.state = GameState.FreeMove;
            healthBar.SetActive(true);
        }
        
    }

    [System.Serializable]
    private struct SaveData{
        public bool alive;
    }

    public object CaptureState()
    {
        return new SaveData{
            alive = alive
        };
    }

    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;

        alive = saveData.alive;

        if(!alive){
            // A dead dragon is moved to the controller's death position on load instead of staying
            // in the arena.
            gameObject.transform.position = GameController.instance.deathPos.position;
        }
    }
}
