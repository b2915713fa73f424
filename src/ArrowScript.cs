/*
 * Fires a projectile at the spot where the player stands when it appears. It plays a sound and
 * sets a fixed velocity along the straight line to the player. It is destroyed on its first
 * collision and deals its damage only if that hit was the player.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour
{
    public int damage;
    private PlayerMovement player;
    float velocity = 13f;
    Rigidbody rb;
    private AudioManager audioManager;
    // Start is called before the first frame update
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        audioManager.Play("Electricity");
        player = FindObjectOfType<PlayerMovement>();
        rb = GetComponent<Rigidbody>();
        // Normalizing before scaling keeps the speed at 13 units per second whatever the starting
        // distance.
        rb.velocity = (player.transform.position - transform.position).normalized * velocity;
        transform.LookAt(player.transform);
        
    }

    

    void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag == "Player")
        {
            IDamageable damageable = collision.transform.GetComponent<IDamageable>();
            if(damageable != null)
            {
                damageable.takeDamage(damage);
            }

            Destroy(gameObject);
        }
        else 
        {
            Destroy(gameObject);
        }
    }
}
