/*
 * Loads the scene Lvl3Maze_3 as soon as the player enters this trigger, replacing the current
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToMaze01 : MonoBehaviour {
    
	void Start ()
    {
		
	}
	

	void Update ()
    {
		
	}

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            SceneManager.LoadScene("Lvl3Maze_3");
        }
    }
}
