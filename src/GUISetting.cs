/*
 * Draws IMGUI prompts and buttons and turns Enter, Return or left-click input into one-shot
 * results for callers. Unity runs Update before OnGUI each frame, so Update first clears
 * ButtonPress and sets it again on a key or click while ButtonShow is up. DrawButton then consumes
 * it within that frame's GUI pass. For option lists, DrawButtons records each row's rectangle, and
 * Update hit-tests the next click against those rows to set MultiIndex. Once Clues[28] becomes 1,
 * a "ZERO" box shows until three seconds of frame time have added up, after which showZero hides
 * it for good.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISetting : MonoBehaviour
{
    public Color TextColor;
    public Texture myTexture;
    public Texture HoverTexture;
    GUIStyle style;
    GUIStyle styleBtn;
    public bool ButtonShow = false;
    public bool ButtonPress = false;
    public bool MultiButtonShow = false;
    public int MultiIndex = 0;
    /// <summary>
    /// Rows from the last DrawButtons call, in GUI coordinates with y measured down from the top;
    /// it is empty until the first call.
    /// </summary>
    private Rect[] multiRows = new Rect[0];
    public Button button;
    private PlayerStates pState;
    private bool showZero = false;
    private float SpeakTime = 0;
    private void Start()
    {

        pState = GetComponent<PlayerStates>();
    }

    void Update()
    {
        if (pState.Clues[28] == 1&&showZero == false)
        {
            SpeakTime+=Time.deltaTime;
            if (SpeakTime > 3)
            {
                SpeakTime = 0;
                showZero = true;
            }
        }
        ButtonPress = false;
        if (ButtonShow)
        {
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)||Input.GetMouseButtonDown(0))
            {
                ButtonPress = true;
                ButtonShow = false;
            }
        }
        // A left click on one of the rows that DrawButtons drew picks that row; the mouse counts
        // from the bottom of the screen, the rows from the top.
        if (MultiButtonShow && Input.GetMouseButtonDown(0))
        {
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            for (int i = 0; i < multiRows.Length; i++)
            {
                if (multiRows[i].Contains(mouse))
                {
                    MultiIndex = i;
                    MultiButtonShow = false;
                }
            }
        }

    }
    void OnGUI()
    {
        // Both styles are rebuilt on every OnGUI call, and DrawBox and DrawButton draw with them,
        // so those methods only work once this pass has run.
        style = new GUIStyle(GUI.skin.box);

        style.fontSize = 20;
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        style.wordWrap = true;
        styleBtn = new GUIStyle(GUI.skin.button);


        styleBtn.fontSize = 20;
        styleBtn.alignment = TextAnchor.MiddleCenter;
        styleBtn.normal.textColor = TextColor;
        styleBtn.wordWrap = true;
        // On a 1920x1080 screen the box sits at x 640, y 972, and is 500 by 50 pixels.
        Rect RBack = new Rect(Screen.width * 1.0f / 3.0f, Screen.height * 0.9f, 500, 50);
        if (pState.Clues[28] == 1 && showZero == false)
        {
            DrawBox(RBack, Color.white, "ZERO");
        }
    }


    public void DrawBox(Rect position, Color color, string t)
    {
        Color c = GUI.color;
        GUI.color = color;

        GUI.Box(position, t, style);

        GUI.color = c;
    }

    public bool DrawButton(Rect position,string t)
    {
        // Raising ButtonShow each time the button is drawn keeps Update listening for a press,
        // which is returned as true once because the flag is cleared first.
        ButtonShow = true;
        GUI.DrawTexture(position, myTexture);

        GUI.Box(position, t, styleBtn);

        if (ButtonPress)
        {
            ButtonPress = false;
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Setting MultiButtonShow makes the next Update poll for a click on one of the options; the
    /// method returns MultiIndex, the last option clicked.
    /// </summary>
    public int DrawButtons(string[] s)
    {
        MultiButtonShow = true;
        multiRows = new Rect[s.Length];
        for (int i = 0; i < s.Length; i++) {
            // Rows are 40 high and 50 apart: on a 1080-high screen row 0 spans y 432 to 472 and
            // row 1 spans 482 to 522, so a click in the 10-pixel gap picks nothing.
            Rect BtnMulti = new Rect(Screen.width * 3.0f / 7.0f, Screen.height * 0.4f + (i * 50), 300, 40);
            multiRows[i] = BtnMulti;
            GUI.DrawTexture(BtnMulti, myTexture);
            GUI.Box(BtnMulti, s[i], styleBtn);
        }
        return MultiIndex;
    }
}
