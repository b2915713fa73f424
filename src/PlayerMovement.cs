/*
 * Third-person player controller: each frame in free movement it moves the player relative to the
 * camera's yaw, adds gravity while airborne, and handles dodge, jump, crouch, sprint, weapon
 * choice by scroll wheel and the footstep sounds. Dodge, ProcessJump and JumpAnimation change
 * state the update reads: jumpInGround gates ground checks and steering, and crouch, sprint and
 * jump overwrite speed and gravity on PlayerStats. It also takes dragon fire damage on trigger
 * contact and can send the player back to the castle entrance.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private CharacterController controller;
    [SerializeField] public Transform cam;
    [SerializeField] private Transform groundCheck;
    [SerializeField] private LayerMask groundMask;
    private float groundDistance = 0.4f;
    private float turnSmoothTime = 0.1f;
    /// <summary>
    /// Seconds before another dodge may start; invincibility opens 0.05 s after a dodge and lasts
    /// 0.5 s.
    /// </summary>
    private float DodgeCooldown = 1f;
    private float DelayBeforeInvincible = 0.05f;
    private float InvincibleDuration = 0.5f;

    private PlayerStats playerStats;

    private Vector3 velocity;
    private bool isGrounded;

    /// <summary>
    /// When false, ground checks, input reads and steering are skipped, so isGrounded and the last
    /// input values carry over.
    /// </summary>
    private bool jumpInGround;
    private bool shiftRun;

    private float turnSmoothVelocity;
    private float horizontal;
    private float vertical;
    
    /// <summary>
    /// Index of the selected slot in PlayerStats.weapons.
    /// </summary>
    int scroll = 0;

    private PlayerHealth playerHealth;
    
    private float ActCooldown;
    private DragonBoss dragon;
    /// <summary>
    /// Earliest Time.time at which dragon fire may hurt again.
    /// </summary>
    public float lastTimeTakenDamage;

    [SerializeField] private AudioSource audioWalk;
    [SerializeField] private AudioSource audioRun;
    [SerializeField] private AudioSource audioCrouch;
    
    private AudioManager audioManager;

    [SerializeField] private Transform castleEntrance;
    
    public void Init()
    {
        playerStats = GetComponent<PlayerStats>();
        playerHealth = GetComponent<PlayerHealth>();

        Cursor.lockState = CursorLockMode.Locked;

        audioManager = FindObjectOfType<AudioManager>();
        
        jumpInGround = true;
        
        audioWalk.volume = PlayerPrefsController.GetPlayerVolume();
        audioRun.volume = PlayerPrefsController.GetPlayerVolume();
        audioCrouch.volume = PlayerPrefsController.GetPlayerVolume();
        
        dragon =  FindObjectOfType<DragonBoss>();
        lastTimeTakenDamage = 0;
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
        // Looked up again while null, so a dragon that appears later is still found.
        if (dragon == null)
        {
            dragon =  FindObjectOfType<DragonBoss>();
        }
        AnimatorStateInfo stateInfo = playerStats.anim.GetCurrentAnimatorStateInfo(0);
        bool isDodging = stateInfo.IsName("Dodge");
        bool isJumping = stateInfo.IsName("Jump");
        bool dodge = Input.GetKeyDown(KeyCode.Q);

        // Reset each frame and set only when there is movement input, so sprinting needs both
        // Shift and a direction.
        shiftRun = false;
        
        // ActCooldown counts down only while positive, and dodge input is read only once it
        // reaches zero or less.
        if (ActCooldown <= 0)
        {
            if (dodge && !isDodging && !isJumping)
            {
                JumpAnimationGround();
                playerStats.anim.SetTrigger("Dodge");
            }
        }
        else
        {
            ActCooldown -= Time.deltaTime;
        }

        if (jumpInGround)
        {
            isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        
            horizontal = Input.GetAxisRaw("Horizontal");
            vertical = Input.GetAxisRaw("Vertical");

            Vector3 direction = new Vector3(horizontal, 0f, vertical).normalized;

            if (horizontal != 0 || vertical != 0)
            {
                audioWalk.enabled = true;
                audioWalk.loop = true;
                shiftRun = true;
            }
            else
            {
                audioWalk.enabled = false;
                audioWalk.loop = false;
                playerStats.anim.SetBool("RunShift", false);
            }
            
            if (direction.magnitude >= 0.1f)
            {
                // Input angle plus camera yaw: with only D pressed, direction (1, 0) gives 90
                // degrees, so the player turns to the camera's right; W alone gives 0, straight
                // ahead of the camera.
                float targetAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + cam.eulerAngles.y;
                // SmoothDampAngle eases the facing over about 0.1 s instead of snapping, while
                // movement uses the target angle directly.
                float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetAngle, ref turnSmoothVelocity, turnSmoothTime);
                transform.rotation = Quaternion.Euler(0f, angle, 0f);

                Vector3 moveDir = Quaternion.Euler(0f, targetAngle, 0f) * Vector3.forward;
                controller.Move(moveDir * playerStats.speed * Time.deltaTime);
            }
        }

        if (Input.GetButtonDown("Jump") && isGrounded && !isJumping && !isDodging)
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
            playerStats.anim.SetTrigger("Jump");
        }

        // Gravity adds to vertical velocity only while airborne; the vertical move below runs
        // every frame with whatever velocity.y holds.
        if (!isGrounded)
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
            velocity.y += playerStats.gravity * Time.deltaTime;
        }

        controller.Move(velocity * Time.deltaTime);

        playerStats.anim.SetFloat("VelX", horizontal);
        playerStats.anim.SetFloat("VelY", vertical);

        // Pressing Control sets a strong gravity of -150 to pull the player down fast; releasing
        // it sets gravity back to -9.81.
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
            playerStats.gravity = -150;
        }
        if(Input.GetKey(KeyCode.LeftControl))
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
            audioCrouch.enabled = true;
            audioCrouch.loop = true;
            JumpAnimationGround();
            ProcessCrouch();
        }
        else if(Input.GetKeyUp(KeyCode.LeftControl))
        {
            audioCrouch.enabled = false;
            audioCrouch.loop = false;
            StopCrouch();
        }

        if (Input.GetKey(KeyCode.LeftShift) && shiftRun)
        {
            audioWalk.enabled = false;
            audioWalk.loop = false;
            audioRun.enabled = true;
            audioRun.loop = true;
            playerStats.anim.SetBool("RunShift", true);
            ProcessSprint();
        }
        else if(Input.GetKey(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.LeftShift))
        {
            // Shift held without movement, or just released, drops back to walking speed.
            audioRun.enabled = false;
            audioRun.loop = false;
            playerStats.anim.SetBool("RunShift", false);
            StopSprint();
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
        {
            // Wraps around the slot array: with two slots, 0 goes to 1 and 1 back to 0. All flags
            // are cleared first, so exactly one is true.
            if(scroll >= playerStats.weapons.Length - 1)
            {
                scroll = 0;
            }
            else
            {
                scroll++;
            }
            for (int i = 0; i < playerStats.weapons.Length; i++)
            {
                playerStats.weapons[i] = false;
            }
            playerStats.weapons[scroll] = true;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
        {
            if(scroll <= 0)
            {
                scroll = playerStats.weapons.Length - 1;
            }
            else
            {
                scroll--;
            }
            for (int i = 0; i < playerStats.weapons.Length; i++)
            {
                playerStats.weapons[i] = false;
            }
            playerStats.weapons[scroll] = true;
        }
    }

    private void Dodge()
    {
        ActCooldown = DodgeCooldown;
        playerHealth.Invincible(DelayBeforeInvincible, InvincibleDuration);
    }

    private void ProcessJump()
    {
        audioManager.Play("PlayerJump");
        playerStats.gravity = -50;
        // Launch speed is sqrt(jumpHeight * 3.5 * 50); for example, jumpHeight 2 gives about 18.7
        // upward. Gravity is set to -50 first, so the result does not depend on its earlier value.
        velocity.y = Mathf.Sqrt(playerStats.jumpHeight * -3.5f * playerStats.gravity);
    }
    
    private void ProcessCrouch()
    {
        playerStats.anim.SetBool("Crouch", true);
        playerStats.speed = 3f;
    }
    
    private void StopCrouch()
    {
        playerStats.anim.SetBool("Crouch", false);
        playerStats.gravity = -9.81f;
        // Sets the fixed walking speed of 7, not the class's starting speed.
        playerStats.speed = 7f;
    }

    private void ProcessSprint()
    {
        playerStats.speed = 14f;
    }
    
    private void StopSprint()
    {
        playerStats.speed = 7f;
    }

    private void JumpAnimation()
    {
        jumpInGround = false;
    }

    /// <summary>
    /// Also silences the run and walk sounds; the next frame's input turns walking back on.
    /// </summary>
    private void JumpAnimationGround() //Identifies if animation is off
    {
        audioRun.enabled = false;
        audioWalk.enabled = false;
        audioRun.loop = false;
        audioWalk.loop = false;
        jumpInGround = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "BossWall")
        {
            FindObjectOfType<BossWall>().TriggerDialogue();
        }

        // Example: fire at Time.time 10 deals dragon.damage and blocks more fire damage until 15.
        if (other.tag == "DragonFire" && Time.time >= lastTimeTakenDamage)
        {
            playerHealth.takeDamage(dragon.damage);
            lastTimeTakenDamage = Time.time + 5;
        }
    }

    public void moveBack()
    {
        transform.position = castleEntrance.position;
        transform.rotation = castleEntrance.rotation;
        // The Interacting state halts this update until something sets FreeMove again.
        GameController.instance.state = GameState.Interacting;
    }
}
