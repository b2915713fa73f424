/*
 * Switches to the Menu, Map or Settings scene by name, or quits; LoadLevel is static, so it can be
 * called without an instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public static void LoadLevel()
    {
        SceneManager.LoadScene("Map");
    }

    public void LoadSettings()
    {
        SceneManager.LoadScene("Settings");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
