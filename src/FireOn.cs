/*
 * Runs a fire-and-lights sequence that the player switches with the trigger. Each entry flips
 * LightOn. Update then either lights the next light and fire every 0.7 s, or turns off one light
 * and fire per frame, counting down from the last.
 */
using UnityEngine;

public class FireOn : MonoBehaviour {
	
	public Light[] lights;
	private int LIndex = 0;
	private int OffLIndex = 0;
	private int OffFIndex = 0;
	public Light StatusLight;
	public ParticleSystem TriggerFire;
	public ParticleSystem[] fires;
	
	private int FIndex = 0;
	private float WaitTime = 0;
	private bool LightOn = false;
	
	void Awake(){
		for(int i=0;i<lights.Length;i++){
			lights[i].enabled = false;
		}
		for(int i=0;i<fires.Length;i++){
			fires[i].Stop();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(LightOn == true){
			TriggerFire.Stop();
			StatusLight.enabled = true;
			WaitTime += Time.deltaTime;
			// FIndex advances in step with LIndex, and WaitTime resets so each step waits another
			// 0.7 s.
			if(LIndex < lights.Length && WaitTime >= 0.7f){
				lights[LIndex].enabled = !lights[LIndex].enabled;
				fires[FIndex].Play();
				LIndex++;
				FIndex++;
				WaitTime = 0;
			}
		}else{
			TriggerFire.Play();
			StatusLight.enabled = false;
			// Before any trigger OffLIndex is 0, so the first frame turns off lights[0] and the
			// countdown stops at -1.
			if(OffLIndex >= 0){
				lights[OffLIndex].enabled = false;
				fires[OffFIndex].Stop();
				OffLIndex--;
				OffFIndex--;
			}
		}
	}
	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Player"){
			LightOn = !LightOn;
			LIndex = 0;
			FIndex = 0;
			OffLIndex = (lights.Length-1);
			OffFIndex = (fires.Length-1);
		}
	}
}
