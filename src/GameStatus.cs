/*
 * A GameStatus object kept across scene loads and reached through Instance, which looks it up on
 * first use.
 */
using UnityEngine;

public class GameStatus : MonoBehaviour
{

    private static GameStatus _instance;

    public static GameStatus Instance 
    { 
        get 
        {
            if(_instance == null) 
            {
                _instance = GameObject.FindObjectOfType<GameStatus>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // The count includes this object, so a second copy sees two and destroys itself.
        if (GameObject.FindObjectsOfType<GameStatus>().Length > 1)
        {
            Destroy(gameObject);
        }
        else 
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
