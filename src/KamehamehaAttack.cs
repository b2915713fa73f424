/*
 * Makes the beam's particles hurt the player. On wake it registers the Player-tagged object named
 * "Body" as trigger collider slot 0 of its particle system. Whenever particles enter that
 * collider, the player loses 10 health, at most once every half second.
 */
using System.Collections.Generic;
using UnityEngine;

public class KamehamehaAttack : MonoBehaviour
{
    PlayerHealth playerHealth;
    ParticleSystem ps;
    private float timeToAttack = 0.5f;
    private float timer = 0.5f;
    private GameObject[] players;

    private void Awake() {
        AssignCollider();
        playerHealth = FindObjectOfType<PlayerHealth>();
    }
    
    
	public void OnParticleTrigger()
	{
		ParticleSystem ps = transform.GetComponent<ParticleSystem>();
		List<ParticleSystem.Particle> enteredParticles = new List<ParticleSystem.Particle>();
		int numEnter = ps.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enteredParticles);
        // timer starts at 0.5 and is pushed half a second ahead on each hit, so a steady stream
        // deals 10 damage about twice a second.
        if(numEnter > 0 && Time.time >= timer){
            timer = Time.time + timeToAttack;
            playerHealth.takeDamage(10);
            
        }
        
    }

    public void AssignCollider()
    {
        if(players == null){
            players = GameObject.FindGameObjectsWithTag("Player");
        }

        foreach(GameObject player in players){
            if(player.name == "Body"){
                ParticleSystem.TriggerModule trigger = transform.GetComponent<ParticleSystem>().trigger;
                trigger.enabled = true;
                trigger.SetCollider(0, player.GetComponent<Transform>());
            }   
        }
    }
}
