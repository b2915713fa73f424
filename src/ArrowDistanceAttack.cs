/*
 * A player projectile that stays frozen in place until Shoot launches it along the main camera's
 * forward direction at the force from PlayerStats. On its first qualifying collision it parents
 * itself to what it hit and freezes again. Hitting an enemy also applies
 * PlayerStats.distanceDamage through IDamageable, and one second later the arrow returns to the
 * spot recorded in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowDistanceAttack : MonoBehaviour
{
    private PlayerStats playerStats;
    private Rigidbody rb;
    private Vector3 position;
    /// <summary>
    /// Guards OnCollisionEnter so only the first qualifying hit after each Shoot counts.
    /// </summary>
    private bool hitSomething = false;

    private void Start()
    {
        playerStats = GameObject.FindObjectOfType<PlayerStats>();
        rb = GetComponent<Rigidbody>();
        // Stick runs before the position is read, so the arrow stays where it spawned until Shoot
        // gives it a velocity.
        Stick();
        position = transform.position;
    }

    public void Shoot()
    {
        hitSomething = false;
        rb.velocity = Camera.main.transform.forward * playerStats.shootForce;
        // Points the arrow along its flight direction.
        rb.transform.forward = rb.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!hitSomething)
        {
            if (collision.collider.tag == "Enemy")
            {
                hitSomething = true;
                // Parenting makes the stuck arrow follow the enemy as it moves.
                gameObject.transform.parent = collision.transform;
                Stick();
                IDamageable damageable = collision.transform.GetComponent<IDamageable>();
                if (damageable != null)
                {
                    damageable.takeDamage(playerStats.distanceDamage);
                }
                StartCoroutine(Disappear());
                
            }
            else if (collision.collider.tag != "Arrow" && collision.collider.tag != "Player") {
                // Any other surface except arrows and the player also stops it, but it deals no
                // damage and stays where it stuck.
                hitSomething = true;
                gameObject.transform.parent = collision.transform;
                Stick();
            }
        }
    }

    private void Stick()
    {
        rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

    private IEnumerator Disappear() {
        yield return new WaitForSeconds(1);
        transform.position = position;
    }
}
