using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void DoorwayLoadsScene2AndTheNextSceneSpawnsThePlayer()
    {
        GameObject player = Player(new Vector3(0, 0, 0));
        Box("ToMaze3(01)", new Vector3(0, 0, 3));
        Host.Step();
        player.transform.position = new Vector3(0, 0, 3);
        Host.Step();

        Assert.Equal("scene2", SceneManager.GetActiveScene().name);
        Assert.Equal("Lvl3Maze_3", PlayerPrefs.GetString("LevelName"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, player.GetComponent<Rigidbody>().constraints);
        Assert.Null(GameObject.Find("ToMaze3(01)"));

        Make("resetPoint", new Vector3(300, 6, 240), "resetPoint");
        new GameObject("GameController").AddComponent<GameController>();
        Host.Step();
        Assert.Equal(new Vector3(290.902f, 6.125f, 236.371f), player.transform.position);
        Assert.False(player.GetComponent<PlayerSceneChange>().SceneChange);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, player.GetComponent<Rigidbody>().constraints);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnotherTriggerLoadsNothing()
    {
        GameObject player = Player(new Vector3(0, 0, 0));
        Box("Water", new Vector3(0, 0, 3));
        Host.Step();
        player.transform.position = new Vector3(0, 0, 3);
        Host.Step();

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(0, player.GetComponent<PlayerSceneChange>().loadNo);
        Assert.Equal("", PlayerPrefs.GetString("LevelName"));
    }
}
