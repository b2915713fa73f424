/*
 * A test target that logs interactions and damage instead of reacting; interacting also returns
 * the game to FreeMove.
 */
using UnityEngine;

public class testDummy : MonoBehaviour, IDamageable, IInteractable
{
    
    public void Interact()
    {
        print("interacted");
        GameController.instance.state = GameState.FreeMove;
    }

    public void takeDamage(int dmg)
    {
        print("damaged, lost " + dmg + " hp");
    }
}
