/*
 * When E is pressed, casts a ray from a source transform and calls Interact on the first object
 * hit within 15 units that has an IInteractable, then switches the game into the Interacting
 * state. With no GameController the key is read every frame and the state is left alone.
 */
using UnityEngine;

public class PlayerInteractions : MonoBehaviour
{
    private float interactionRange = 15f;
    
    [SerializeField] private Transform source;
    
    private void Update()
    {
        if (GameController.instance)
        {
            if (GameController.instance.state == GameState.FreeMove)
            {
                handleUpdate();
            }
        }
        else
        {
            handleUpdate();
        }
    }
    
    public void handleUpdate()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            ProcessRaycast();
        }
    }

    private void ProcessRaycast()
    {
        RaycastHit hit;
        if (Physics.Raycast(source.position, source.forward, out hit, interactionRange))
        {
            IInteractable interactable = hit.transform.GetComponent<IInteractable>();
            // A hit on a collider without IInteractable ends the attempt; the ray does not look
            // past it.
            if (interactable == null)
            {
                return;
            }
            interactable.Interact();
            if (GameController.instance)
            {
                GameController.instance.state = GameState.Interacting;
            }
        }

    }
}
