/*
 * Keeps the first instance alive across scene loads; any later copy destroys its GameObject in
 * Awake.
 */
using UnityEngine;

public class IdiotLoad : MonoBehaviour
{
    private static IdiotLoad instance;
    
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
