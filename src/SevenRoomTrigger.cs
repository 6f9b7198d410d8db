/*
 * Shows a three-line message once when the player enters this trigger. OnTriggerEnter calls
 * Freezing(10) and starts SpeakSet unless it has already started. SpeakSet waits one second, shows
 * each line for four seconds, then calls Freezing(0) and clears the text. OnGUI draws that text in
 * a box every frame.
 */
using UnityEngine;
using System.Collections;

public class SevenRoomTrigger : MonoBehaviour
{
    GameObject player;
    PlayerStates pState;

    GUIText talk;
    GUIStyle style;

    /// <summary>
    /// Next line to show; once it reaches speak.Length, later entries return early.
    /// </summary>
    int index;

    /// <summary>
    /// Set when SpeakSet starts and never reset, so the message runs a single time.
    /// </summary>
    bool isCoroutineRunnig;

    string[] speak = { 
                            "此間乃記錄之房", 
                            "解開缺漏的數字",
                            "那便是汝所需之物" 
                     };


    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();

        // Needs a GUIText component on this object.
        talk = GetComponent<GUIText>();
        style = new GUIStyle();
    }
    void Update()
    {
    }

    IEnumerator SpeakSet()
    {
        isCoroutineRunnig = true;

        yield return StartCoroutine(waiting(1));

        // A 1-second delay plus 4 seconds for each of three lines releases the player about 13
        // seconds after entering.
        while (index < speak.Length)
        {
            talk.text = speak[index];
            index++;
            yield return StartCoroutine(waiting(4));
        }

        if (index == speak.Length)
        {
            pState.Freezing(0);
            talk.text = string.Empty;
        }
        yield return null;

    }

    void OnTriggerEnter(Collider hit)
    {
        if (index == speak.Length)
        {
            return;
        }
        if (hit.tag == "Player")
        {
            pState.Freezing(10);


            CheckCorouine();

        }
    }
    void CheckCorouine()
    {
        if (!isCoroutineRunnig)
        {
            isCoroutineRunnig = true;
            StartCoroutine(SpeakSet());
        }
    }

    IEnumerator waiting(float waitS)
    {
        yield return new WaitForSeconds(waitS);
    }


    /// <summary>
    /// The box sits at fixed pixel coordinates, 500 by 60 at (400, 600), so it does not scale with
    /// resolution.
    /// </summary>
    void OnGUI()
    {

        //talk字體設定
        talk.fontSize = 20;
        talk.anchor = TextAnchor.LowerCenter;
        talk.alignment = TextAlignment.Center;
        talk.color = Color.white;

        //字體置中對齊
        style.alignment = TextAnchor.MiddleCenter;
        //字形大小
        style.fontSize = 20;
        //字體背景顏色
        GUI.backgroundColor = Color.black;
        //字體顏色
        GUI.contentColor = Color.white;
        //顯示
        GUI.Box(new Rect(400, 600, 500, 60), talk.text, style);
    }


}
