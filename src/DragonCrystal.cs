/*
 * A breakable crystal that ignores the damage amount it is given. Every hit removes exactly 1 of
 * its 3 health, so the third hit breaks it, interrupts the dragon's fire and spawns a dragon
 * prefab in its place.
 */
using UnityEngine;

public class DragonCrystal : MonoBehaviour, IDamageable, ISaveable
{
    private int health;
    [SerializeField]
    private GameObject dragonPrefab;

    public void takeDamage(int dmg)
    {   
        dmg = 1;
        health -= dmg;
        
        if(health <= 0) {
            die();
        }
    }

    private void die()
    {
        FindObjectOfType<DragonBoss>().crystalBroke();
        Instantiate(dragonPrefab, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }


    // Start is called before the first frame update
    void Start()
    {
        health = 3;
    }

    [System.Serializable]
    private struct SaveData{

    }

    public object CaptureState()
    {
        return new SaveData{

        };
    }

    public void RestoreState(object state)
    {
        // Nothing is saved, so restoring only checks that the state has the right type.
        var saveData = (SaveData)state;
    }
}
