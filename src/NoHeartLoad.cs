/*
 * Keeps one copy alive across scene loads: the first to wake is kept, and any later copy destroys
 * its own game object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoHeartLoad : MonoBehaviour {
    static NoHeartLoad instance;

    void Awake(){
        DontDestroyOnLoad(this);
        if (instance == null){
            instance = this;
        }else{
            Destroy(gameObject);
        }
    }
}
