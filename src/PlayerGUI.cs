/*
 * SetGUI stores a mode, a screen slot and a string, and OnGUI draws them every GUI pass. Mode 0
 * shows the string as a box at the bottom (slot 2), at y 10 (slot 0) or at y 70 (slot 1). Mode 1
 * uses it as a button label.
 */
using UnityEngine;

public class PlayerGUI: MonoBehaviour {
	string talk;
	string button;
	int Motion;
	int pos;
	private GUIStyle style;
	private bool isPress;

	public void SetGUI(int i,int p, string s){
		Motion = i;
		pos = p;
		if(i == 0){
			talk = s;
		}
		if(i == 1){
			button = s;
		}
	}

	//所有與GUI有關的渲染都放在這，不要放在GUIManager

	void OnGUI(){
		// The style is rebuilt on each call because GUI.skin can only be read inside OnGUI.
		style = new GUIStyle(GUI.skin.box);
		style.fontSize = 20; 
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		style.wordWrap = true;
		Rect position = new Rect(Screen.width*(1f/3), Screen.height*0.9f, 500, 50);
		Rect UnderP = new Rect(Screen.width*(1f/3), 70, 500, 50);
		Rect UpperP = new Rect(Screen.width*(1f/3), 10, 500, 50);
		if(Motion == 0){
            if(pos == 2){
                DrawBox(position, Color.white, talk);
            } 
			if(pos == 0){
				DrawBox(UpperP, Color.white, talk);
			}else if(pos == 1){
				DrawBox(UnderP, Color.white, talk);
			}
		}

		if(Motion == 1){
			GUILayout.BeginArea(new Rect(Screen.width*(3f/7), Screen.height*0.5f, 300, 80));
			if(GUILayout.Button(button, style)){
				isPress = true;
			}
			GUILayout.EndArea();
		}
	}

	private void DrawBox(Rect position, Color color, string t){
		// The previous GUI.color is put back afterwards, so the tint does not affect later GUI
		// drawing.
		Color last = GUI.color;
		GUI.color = color;
		GUI.Box(position, t, style);
		GUI.color = last;
	}
}
