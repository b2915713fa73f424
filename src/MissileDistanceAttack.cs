/*
 * A player projectile held frozen at its start position until Shoot sends it along the main
 * camera's forward at PlayerStats.shootForce. Hitting an enemy applies PlayerStats.distanceDamage
 * through IDamageable. That hit, or any surface other than the player or an arrow, refreezes it,
 * puts it back at its start position and deactivates it.
 */
using UnityEngine;

public class MissileDistanceAttack : MonoBehaviour
{
    private PlayerStats playerStats;
    private Rigidbody rb;
    private Vector3 startPosition;

    private void Start()
    {
        playerStats = GameObject.FindObjectOfType<PlayerStats>();
        rb = GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        // The start position that Dissapear returns it to.
        startPosition = transform.position;
    }

    public void Shoot()
    {
        rb.velocity = Camera.main.transform.forward * playerStats.shootForce;
        rb.transform.forward = rb.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Enemy")
        {
            IDamageable damageable = collision.transform.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.takeDamage(playerStats.distanceDamage);
            }
            Dissapear();
        }
        else if(collision.collider.tag != "Player" && collision.collider.tag != "Arrow")
        {
            Dissapear();
        }
    }

    private void Dissapear() {
        rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        gameObject.transform.position = startPosition;
        gameObject.SetActive(false);
    }
}
