/*
 * Keeps one copy alive across scene loads: the first to wake is kept, and any later copy destroys
 * its own game object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoHeartLoad : MonoBehaviour {
    static NoHeartLoad tm;

    void Awake(){
        DontDestroyOnLoad(this);
        if (tm == null){
            tm = this;
        }else{
            Destroy(gameObject);
        }
    }
}
