/*
 * Turns the object from mouse input: yaw, pitch, or both, depending on axes.
 */
using UnityEngine;

public class MouseControll : MonoBehaviour {
	public enum RotationAxes{MouseXAndY = 0,MouseX = 1, MouseY = 2}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	float rotationY = 0.0f;
	
	void Start(){
		// Freezing the rigidbody's rotation stops physics from turning the object against the
		// mouse.
		if(GetComponent<Rigidbody>()){
			GetComponent<Rigidbody>().freezeRotation = true;
		}
	}
	//This is Mouse Controll(Up or Down stay by Math.Clamp)
	//Up => Negative, Down => Positive
	void Update ()
	{
		//XY axes
		if(axes == RotationAxes.MouseXAndY) {
			//Rotate the input axes and then assign the final vector to Euler angles
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			//Mouse Y is vertical slide 
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			// Pitch is summed in rotationY and clamped, by default to -60 to 60. A value that
			// builds up to 70 is held at 60 and applied as an x angle of -60, because positive x
			// looks down. Yaw is read back from the transform each frame and is not clamped.
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		//X axes
		else if (axes == RotationAxes.MouseX){
			transform.Rotate(0,Input.GetAxis("Mouse X") * sensitivityX,0);
		}
		//Y axes
		else{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
}
