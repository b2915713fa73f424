/*
 * An asset holding one playable class's movement, combat, health and audio settings, created from
 * the PlayerClass menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerClass", menuName = "PlayerClass")]
public class PlayerClasses : ScriptableObject
{
    public float speed = 6f;
    public float jumpHeight = 2f;
    /// <summary>
    /// Negative so that it pulls downward.
    /// </summary>
    public float gravity = -9.81f;
    public AudioClip audioMelee;
    public int meleeDamage = 25;
    public int distanceDamage = 25;
    public float fireRate = 2.25f;
    public GameObject distanceAttackPrefab;
    public float shootForce = 100f;
    public int maxHealth = 100;
    public AudioClip audioDistanceCharge;
    public AudioClip audioDistance;
    
}
