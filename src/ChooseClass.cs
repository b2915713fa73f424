/*
 * A class-selection screen that holds the game in the Interacting state while shown; picking
 * archer or warrior activates that object, returns to FreeMove, locks the cursor and hides the
 * screen.
 */
using UnityEngine;

public class ChooseClass : MonoBehaviour
{
    [SerializeField] private GameObject archer;
    [SerializeField] private GameObject warrior;

    void Start()
    {
        GameController.instance.state = GameState.Interacting;
    }

    public void Archer()
    {
        archer.SetActive(true);
        GameController.instance.state = GameState.FreeMove;
        Cursor.lockState = CursorLockMode.Locked;
        this.gameObject.SetActive(false);
    }

    public void Warrior()
    {
        warrior.SetActive(true);
        GameController.instance.state = GameState.FreeMove;
        Cursor.lockState = CursorLockMode.Locked;
        this.gameObject.SetActive(false);
    }
}
