using UnityEngine;
using Xunit;

public class DoorTests
{
    [Fact]
    public void DoorTurns()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
        Scenes.Named("Door").GetComponent<Door>().Interact();
        Assert.Equal(270f, Scenes.Named("DoorPanel").transform.eulerAngles.y, 2);
    }
}
