/*
 * Plays a timeline once when the player first enters its trigger. Five seconds later it swaps the
 * real world for the fantasy world and shows the class chooser with the cursor unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class TruckAnim : MonoBehaviour
{
    private PlayableDirector timeline;
    private int contador = 0;
    [SerializeField] private GameObject chooseClass;
    void Awake()
    {
        timeline = GetComponent<PlayableDirector>();
        // Stopped at load so it only runs from the trigger.
        timeline.Stop();
    }
    
    void OnTriggerEnter(Collider other) 
    {
        if(other.transform.tag == "Player" && contador == 0 )
        {
            timeline.Play();
            contador++;
            StartCoroutine(LoadFantasyWorld());
        }

    }

    private IEnumerator LoadFantasyWorld() 
    {
        yield return new WaitForSeconds(5f);
        // ChooseClass's Start runs after its activation just below and sets the state to
        // Interacting.
        GameController.instance.state = GameState.FreeMove;
        GameController.instance.fantasyWorld.SetActive(true);
        chooseClass.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        GameController.instance.realWorld.SetActive(false);
    }
}
