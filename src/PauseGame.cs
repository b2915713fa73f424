/*
 * Escape toggles between FreeMove and Paused. While paused it unlocks the cursor and shows the
 * pause canvas. In any other state the key does nothing.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    [SerializeField] private GameObject canvas;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameController.instance.state == GameState.FreeMove)
            {
                GameController.instance.state = GameState.Paused; 
                Cursor.lockState = CursorLockMode.None;
                canvas.SetActive(true);
            }
            else if (GameController.instance.state == GameState.Paused)
            {
                GameController.instance.state = GameState.FreeMove;
                Cursor.lockState = CursorLockMode.Locked;
                canvas.SetActive(false);
            }
        }
    }

    public void resumeButton()
    {
        // Resumes whatever the current state is.
        GameController.instance.state = GameState.FreeMove;
        Cursor.lockState = CursorLockMode.Locked;
        canvas.SetActive(false);
    }

    public void quitButton()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}
