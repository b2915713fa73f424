/*
 * Shows one speaker's lines in a canvas box. StartDialogue loads all the sentences into a queue
 * and shows the first one, and each F press shows the next. When the queue is empty, the box
 * closes and an interaction returns to free movement; any other game state stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Dialogue
{
    public string name;

    [TextArea(3, 10)]
    public string[] sentences;
}

public class DialogueManager : MonoBehaviour
{

    public Text nameText;
    public Text dialogueText;
    public GameObject dialogueCanvas;
    private Queue<string> dialogues;

    // Start is called before the first frame update
    void Start()
    {
        dialogues = new Queue<string>();
        dialogueCanvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            ShowNextSentence();

        }
    }

    public void StartDialogue(Dialogue dialogue)
    {
        dialogueCanvas.SetActive(true);

        nameText.text = dialogue.name;



        // Clearing first means a new dialogue replaces any lines left over from one that was cut
        // short.
        dialogues.Clear();

        foreach (string sentence in dialogue.sentences)
        {
            dialogues.Enqueue(sentence);
        }

        ShowNextSentence();
    }

    public void ShowNextSentence()
    {
        // With an empty sentences array this runs straight away from StartDialogue, so the box
        // opens and closes in the same call.
        if(dialogues.Count == 0)
        {
            EndDialogue();
            return;
        }

        string sentence = dialogues.Dequeue();
        dialogueText.text = sentence;
    }

    void EndDialogue()
    {
        dialogueCanvas.SetActive(false);

        if(GameController.instance && GameController.instance.state == GameState.Interacting){
            GameController.instance.state = GameState.FreeMove;
        }
        
    }
}
