/*
 * Holds the player's live stats, copied at Start from a class configuration object; the other
 * player components read and change them. After the copy, Start runs those components' Init in a
 * fixed order, enables NPCs and enemies and runs Init on both bosses. The copy must come first
 * because each Init reads it. Saves and restores class, weapon flags, level, damage, max health
 * and transform.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour, ISaveable
{
    [SerializeField] private PlayerClasses playerClasses;
    [SerializeField] private GameObject npcsAndEnemies;
    public Rigidbody rb;
    public Animator anim;

    public float speed;
    public float jumpHeight;
    public float gravity;

    public int meleeDamage;
    public AudioClip audioMelee;

    public GameObject distanceAttackPrefab;
    public int distanceDamage;
    public float fireRate;
    public float shootForce;
    public AudioClip audioDistanceCharge;
    public AudioClip audioDistance;

    public int maxHealth;

    public string playerClass = "";
    /// <summary>
    /// One flag per weapon slot, index 0 melee and 1 ranged; the melee slot starts selected.
    /// </summary>
    public bool[] weapons = new bool[] {true, false};
    public int level = 1;
    
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        
        speed = playerClasses.speed;
        jumpHeight = playerClasses.jumpHeight;
        gravity = playerClasses.gravity;
        meleeDamage = playerClasses.meleeDamage;
        audioMelee = playerClasses.audioMelee;
        distanceAttackPrefab = playerClasses.distanceAttackPrefab;
        distanceDamage = playerClasses.distanceDamage;
        fireRate = playerClasses.fireRate;
        shootForce = playerClasses.shootForce;
        audioDistanceCharge = playerClasses.audioDistanceCharge;
        audioDistance = playerClasses.audioDistance;
        maxHealth = playerClasses.maxHealth;

        // Health is set up before leveling and the attacks, and movement last; each Init fetches
        // PlayerStats and reads the copied values.
        GetComponent<PlayerHealth>().Init();
        GetComponent<PlayerLeveling>().Init();
        GetComponent<PlayerDistanceAttack>().Init();
        GetComponent<PlayerMeleeAttack>().Init();
        GetComponent<PlayerMovement>().Init();

        GetComponent<AudioSource>();
        
        npcsAndEnemies.SetActive(true);
        
        FindObjectOfType<MonkeyBoss>().Init();
        FindObjectOfType<DragonBoss>().Init();
    }

    #region Interface

    public object CaptureState()
    {
        // The position array holds position at 0-2 and the rotation's x, y, z, w at 3-6, the order
        // RestoreState reads them back in.
        return new SaveData()
        {
            playerClass = playerClass,
            weapons = weapons,
            level = level,
            meleeDamage = meleeDamage,
            distanceDamage = distanceDamage,
            maxHealth = maxHealth,
            position = new float[]
            {
                transform.position.x, transform.position.y, transform.position.z,
                transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w
            }
        };

    }

    /// <summary>
    /// Only this component's fields and transform change here; health and experience have their own
    /// RestoreState.
    /// </summary>
    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;
        playerClass = saveData.playerClass;
        weapons = saveData.weapons;
        level = saveData.level;
        meleeDamage = saveData.meleeDamage;
        distanceDamage = saveData.distanceDamage;
        maxHealth = saveData.maxHealth;
        transform.position = new Vector3(saveData.position[0], saveData.position[1], saveData.position[2]);
        transform.rotation = new Quaternion(saveData.position[3], saveData.position[4], saveData.position[5], saveData.position[6]);
    }

    [System.Serializable]
    private struct SaveData
    {
        public string playerClass;
        public bool[] weapons;
        public int level;
        public int meleeDamage;
        public int distanceDamage;
        public int maxHealth;
        public float[] position;
    }
    
    #endregion
}
