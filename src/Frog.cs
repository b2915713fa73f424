/*
 * Keeps a creature trailing the player during free movement. Each frame it plays its sound at most
 * once every 30 seconds, runs toward the player while farther than 7 units, and stops inside that
 * radius. Outside free movement the agent is switched off, so it neither moves nor keeps a path
 * until play resumes.
 */
using UnityEngine;
using UnityEngine.AI;

public class Frog : MonoBehaviour
{
    private NavMeshAgent agent;
    private AudioManager audioManager;
    private PlayerMovement target;
    private Animator anim;
    private float soundRate = 30f;
    private float nextSoundTime = 0;
    private void Start()
    {
        anim = GetComponent<Animator>();
        audioManager = FindObjectOfType<AudioManager>();
        target = FindObjectOfType<PlayerMovement>();
        agent = GetComponent<NavMeshAgent>();
    }
    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.state == GameState.FreeMove)
        {
            if (agent.enabled == false)
            {
                agent.enabled = true;
            }
            
            // nextSoundTime starts at 0, so the sound plays on the first free-movement frame and
            // then no sooner than 30 seconds after each play.
            if(nextSoundTime < Time.time){
                audioManager.Play("Frog");
                nextSoundTime = Time.time + soundRate;
            }

            if (Vector3.Distance(target.transform.position, transform.position) > 7)
            {
                anim.SetBool("Run", true);
                agent.speed = 13.75f;
                agent.SetDestination(target.transform.position);
                transform.LookAt(target.transform.position);
            }
            else
            {
                anim.SetBool("Run", false);
                agent.speed = 0f;
                
            }
        }
        else
        {
            anim.SetBool("Run", false);
            agent.speed = 0f;
            agent.enabled = false;
        }
    }
}
