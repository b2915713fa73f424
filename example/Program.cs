// The game's start: loads the menu, then reads one command a line from standard input and plays
// it as the engine would (keys, axes, frames, messages that buttons, animation events and menu
// commands send), printing a status line after each.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Builders must be registered first: LoadScene looks the scene name up among the
        // registered builders, and an unregistered name throws.
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Console.WriteLine(Status());
        string line;
        // Stops at end of input, when ReadLine returns null, or once something has called
        // Application.Quit; the flag is checked before each read, so the quitting command's status
        // line still prints.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            // Run returns null when the command was played, so the status line prints; otherwise
            // its message prints instead. Repeated spaces are dropped, so "press  E" still gives
            // two words.
            Console.WriteLine(Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)) ?? Status());
        }
    }

    // Plays one command; returns a message when the line can't be read.
    private static string Run(string[] words)
    {
        string rest = string.Join(" ", words.Skip(1));
        if (words[0] == "press" || words[0] == "hold" || words[0] == "release")
        {
            if (words.Length != 2 || !Enum.TryParse(words[1], out KeyCode key)) return "unknown key: " + rest;
            // A pressed or held key counts as down and held in the frame that follows; release
            // marks the key up for that frame instead.
            if (words[0] == "release") Input.Release(key);
            else Input.Press(key);
            Engine.RunFrame();
            // press lets go after its one frame, and the up flag waits for the next frame, so a
            // following "wait 0.02" sees GetKeyUp.
            if (words[0] == "press") Input.Release(key);
        }
        else if (words[0] == "axis" && words.Length > 2 && float.TryParse(words[^1], out float value))
        {
            // The axis name is every word between the command and the value: "axis Mouse X 0.5"
            // sets "Mouse X" to 0.5, which stays set for later frames.
            Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), value);
            Engine.RunFrame();
        }
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
        {
            // Frames are rounded from the time: "wait 1" runs 50 frames of 0.02, while "wait 0.01"
            // rounds 0.5 to even and runs none.
            Engine.Run(seconds);
        }
        else if (words[0] == "send" && words.Length == 3)
        {
            // The name may pick among duplicates with a #N suffix but can't hold spaces, since
            // exactly three words are accepted.
            GameObject target = Scenes.Named(words[1]);
            if (target == null) return "no object named " + words[1];
            target.SendMessage(words[2]);
            Engine.RunFrame();
        }
        else if (words[0] == "show" && words.Length >= 2)
        {
            GameObject target = Scenes.Named(rest);
            return target == null ? "no object named " + rest : Show(target);
        }
        else
        {
            // Also reached by known commands with the wrong word count or an unreadable number,
            // such as "wait soon" or "axis Horizontal".
            return "can't read: " + string.Join(" ", words);
        }
        return null;
    }

    private static string Status()
    {
        string status = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}";
        string cursor = Cursor.lockState == CursorLockMode.None ? " | cursor free" : "";
        // Without a controller instance the line ends after time, scene and cursor.
        if (!GameController.instance) return status + cursor;
        status += " state=" + GameController.instance.state;
        var stats = UnityEngine.Object.FindObjectOfType<PlayerStats>();
        if (stats)
        {
            // Health and leveling are read unchecked, so the body holding PlayerStats must carry
            // both, as Scenes.Character builds it.
            var health = stats.GetComponent<PlayerHealth>();
            var leveling = stats.GetComponent<PlayerLeveling>();
            status += $" | {stats.playerClass} hp {health.currentHealth}/{stats.maxHealth} lives {health.livesLeft}" +
                $" level {stats.level} xp {leveling.currentExp}/{leveling.nextLevelExp}";
        }
        var dialogue = UnityEngine.Object.FindObjectOfType<DialogueManager>();
        if (dialogue && dialogue.dialogueCanvas.activeSelf) status += $" | {dialogue.nameText.text}: \"{dialogue.dialogueText.text}\"";
        string[] screens = new[] { "ChooseClass", "PauseMenu", "Lose", "Victory" }.Where(n => GameObject.Find(n)).ToArray();
        if (screens.Length > 0) status += " | shows " + string.Join(", ", screens);
        // The clip stays on the source after playing, so the last sound keeps showing until
        // another replaces it.
        var sound = UnityEngine.Object.FindObjectOfType<AudioManager>()?.GetComponent<AudioSource>().clip;
        if (sound) status += " | sound " + sound.name;
        return status + cursor;
    }

    // The object's state, the values of the engine's parts that the scripts set and each script's
    // serialized fields, references by name.
    private static string Show(GameObject target)
    {
        string text = $"{target.name}: active {target.activeInHierarchy}, position {target.transform.position}, rotation {target.transform.eulerAngles}";
        foreach (Component part in target.GetComponents<Component>())
        {
            // Arms are tried in order, so the UI, audio and animator parts are matched before the
            // general script arm; for scripts, DeclaredOnly lists just the fields their own class
            // declares that are public or marked SerializeField. Parts matching no arm give null
            // and are left out.
            string values = part switch
            {
                Text t => "text = " + Format(t.text),
                Slider s => $"value = {s.value}, maxValue = {s.maxValue}",
                Image i => "sprite = " + Format(i.sprite),
                AudioSource a => $"clip = {Format(a.clip)}, volume = {a.volume}, isPlaying = {a.isPlaying}",
                Animator a => "state = " + Format(a.GetCurrentAnimatorStateInfo(0).name),
                MonoBehaviour script => string.Join(", ", script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Select(f => f.Name + " = " + Format(f.GetValue(script)))),
                _ => null
            };
            if (values != null) text += $"\n  {part.GetType().Name}: " + values;
        }
        return text;
    }

    private static string Format(object value)
    {
        // Engine objects print by name, and as null once destroyed or unset, since the object's
        // own truth test decides.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value is Dialogue d) return $"{d.name}: {Format(d.sentences)}";
        // Strings are excluded because they are enumerable too and would print as a list of
        // characters; other collections format each item in turn.
        if (value is IEnumerable items && !(value is string)) return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
        return value?.ToString() ?? "null";
    }
}
