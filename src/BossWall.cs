/*
 * Blocks the way to the final boss until the other bosses are beaten. While the monkey or dragon
 * flag is still set, touching it pushes the player back and shows that boss's dialogue, checking
 * the monkey first. Once both flags are cleared, it activates the demon king boss. Both flags are
 * saved and restored.
 */
using UnityEngine;

public class BossWall : MonoBehaviour, ISaveable
{
    public Dialogue dialogueMonkey;
    public Dialogue dialogueDragon;
    public bool isDragon;
    public bool isMonkey;
    
    void Start(){
        isDragon = true;
        isMonkey = true;
    }

    public void TriggerDialogue(){

        if(isMonkey){
            FindObjectOfType<PlayerMovement>().moveBack();
            FindObjectOfType<DialogueManager>().StartDialogue(dialogueMonkey);
            return;
        }

        if(isDragon){
            FindObjectOfType<PlayerMovement>().moveBack();
            FindObjectOfType<DialogueManager>().StartDialogue(dialogueDragon);
            return;
        }
        
        FindObjectOfType<DemonKingBoss>().isActivated = true;
        
        
        
    }

    [System.Serializable]
    private struct SaveData{
        public bool isDragon;
        public bool isMonkey;
    }

    public object CaptureState()
    {
        return new SaveData{
            isDragon = isDragon,
            isMonkey = isMonkey
        };
    }

    public void RestoreState(object state)
    {
        var saveData = (SaveData)state;

        isDragon = saveData.isDragon;
        isMonkey = saveData.isMonkey;
    }
}
