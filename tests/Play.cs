using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a freshly loaded Map scene, as the example builds it, and drives it as a
// player and the engine would.
public abstract class Play
{
    protected Play()
    {
        Scenes.Register();
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel" }) Input.SetAxis(axis, 0);
        SceneManager.LoadScene("Map");
        Random.InitState(6);
        Engine.RunFrame();
    }

    protected static GameObject O(string name) => Scenes.Named(name);
    protected static T Get<T>(string name) => O(name).GetComponent<T>();
    protected static PlayerHealth Health => Object.FindObjectOfType<PlayerHealth>();
    protected static PlayerStats Stats => Object.FindObjectOfType<PlayerStats>();
    protected static GameState State => GameController.instance.state;
    protected static string Sound => Get<AudioSource>("AudioManager").clip?.name;
    protected static string Said => Get<UnityEngine.UI.Text>("Sentence").text;
    protected static void Wait(float seconds) => Engine.Run(seconds);

    protected static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.RunFrame();
        Input.Release(key);
    }

    protected static void Send(GameObject target, string message)
    {
        target.SendMessage(message);
        Engine.RunFrame();
    }

    protected static object Field(object target, string name, object value = null)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (value != null) field.SetValue(target, value);
        return field.GetValue(target);
    }

    // One frame of the scroll wheel turned.
    protected static void Scroll(float value)
    {
        Input.SetAxis("Mouse ScrollWheel", value);
        Wait(0.02f);
        Input.SetAxis("Mouse ScrollWheel", 0);
    }

    protected static void Place(GameObject target, float x, float z) => target.transform.position = new Vector3(x, 1, z);

    // Rides the truck into the fantasy world and picks the class; returns the character's body.
    protected static GameObject Choose(string playerClass)
    {
        Input.SetAxis("Vertical", 1);
        Wait(1);
        Input.SetAxis("Vertical", 0);
        Wait(5);
        Send(O("ChooseClass"), playerClass);
        return O("Body");
    }
}
