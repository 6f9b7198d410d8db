/*
 * Holds one instance across scene loads; a later copy destroys its own GameObject during Awake.
 */
using UnityEngine;

public class JusticeLoad : MonoBehaviour
{
    private static JusticeLoad instance;
    
    void Awake()
    {
        DontDestroyOnLoad(this);//場景轉換，卻捨不得跟遊戲物件說掰掰
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
