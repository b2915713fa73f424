/*
 * Lets an interactable character hand its dialogues to the dialogue manager, one per interaction,
 * and turn smoothly toward the player while talking. Interact shows entry i and then advances i,
 * so later interactions walk through the list and then keep repeating the last entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPC : MonoBehaviour, IInteractable
{
    public Canvas canTalkCanvas;
    private PlayerInteractions player;
    private Vector3 playerPos;
    private Vector3 currentPos;
    public List<Dialogue> dialogues;
    int i = 0;
    float speed = 2f;
    bool isTalking = false;
    private GameObject playerCamera;
    void Start()
    {
        playerCamera = GameObject.FindGameObjectWithTag("MainCamera");
        player = FindObjectOfType<PlayerInteractions>();
        canTalkCanvas.enabled = enabled;
    }
    void Update()
    {
        canTalkCanvas.transform.LookAt(playerCamera.transform);
        if(isTalking){
            // Both positions are flattened to y 0, so the character only turns about the vertical
            // axis, and the slerp step of speed times frame time eases it around over several
            // frames.
            currentPos = new Vector3(transform.position.x, 0, transform.position.z);
            playerPos = new Vector3(player.transform.position.x, 0, player.transform.position.z);
            Quaternion rot = Quaternion.LookRotation(playerPos - currentPos);
            transform.rotation = Quaternion.Slerp(transform.rotation, rot, speed*Time.deltaTime);
        }
    }

    public void TriggerDialogue()
    {
        canTalkCanvas.enabled = false;
        isTalking = true;
        if(i < dialogues.Count)
        {
            FindObjectOfType<DialogueManager>().StartDialogue(dialogues[i]);
        }
        else
        {
            // Needs at least one entry in the list, and this branch also stops the turning.
            FindObjectOfType<DialogueManager>().StartDialogue(dialogues[dialogues.Count - 1]);
            isTalking = false;
        }
        
    }

    public void Interact()
    {
        TriggerDialogue();
        i++;
    }

}
