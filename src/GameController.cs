/*
 * Holds the shared GameState, death position and world roots behind a static instance set in
 * Awake, and hides the fantasy world at start.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public GameState state;
    public Transform deathPos;
    [SerializeField] public GameObject fantasyWorld;
    [SerializeField] public GameObject realWorld;
    void Awake()
    {
        instance = this;

        fantasyWorld.SetActive(false);
    }
}
