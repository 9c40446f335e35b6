/*
 * Tilts its object while a drag flagged by GUIFunctions.joystickClicked is held, turning the mouse
 * offset from the click point into clamped angles that are also passed to
 * ObjectInspectionCamera.joystickUpdate; on release the rotation returns to identity.
 */
using UnityEngine;

[System.Serializable]
public class Joystick : MonoBehaviour
{
	ObjectInspectionCamera objectInspectionScript;
	GUIFunctions guiFunctionsReference;
	
	public float xSpeed;
	public float ySpeed;
	public float yMinLimit;
	public float yMaxLimit;
	public float xMinLimit;
	public float xMaxLimit;
	float x;
	float y;
	
	public float initX;
	public float initY;
	
	public Vector3 position;
	public Quaternion rotation;
	
	public Joystick ()
	{
		xSpeed = 250.0f;
		ySpeed = 120.0f;
		yMinLimit = -30;
		yMaxLimit = 30;
		xMinLimit = -30;
		xMaxLimit = 30;
	}
	
	public virtual void  Awake ()
	{
		GameObject mainCamera = GameObject.Find("Main Camera");
		GameObject body = GameObject.Find("Body");
		objectInspectionScript = (ObjectInspectionCamera)mainCamera.GetComponent( "ObjectInspectionCamera" );
		guiFunctionsReference = (GUIFunctions)body.GetComponent( "GUIFunctions" );
	}
	
	public virtual void  Start ()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		// The start angles are kept so x and y go back to them on release.
		initX = x;
		initY = y;
		if ( rigidbody != null )
		{
			rigidbody.freezeRotation = true;
		}
	}
	
	/// <summary>
	/// Example with the default ±30 limits: a drag 50 px right and 10 px up gives x = 50, clamped
	/// to 30, and y = -10, so the object turns to Euler(10, -30, 0).
	/// </summary>
	public virtual void  LateUpdate ()
	{
		if ( Input.GetMouseButton(0) && guiFunctionsReference.joystickClicked )
		{
			//compute rotation from offset
			x = Input.mousePosition.x - guiFunctionsReference.initJoystickClick.x;
			y = guiFunctionsReference.initJoystickClick.y - Input.mousePosition.y;
			y = Mathf.Clamp( y, yMinLimit, yMaxLimit );
			x = Mathf.Clamp( x, xMinLimit, xMaxLimit );
			rotation = Quaternion.Euler( -y, -x, 0 );
			transform.rotation = rotation;
			
			objectInspectionScript.joystickUpdate( x, y );
		}
		else
		{
			rotation = Quaternion.Euler( 0,0,0 );
			x = initX;
			y = initY;
			transform.rotation = rotation;
		}
	}

	//CLAMPING
	public static float  ClampAngle ( float angle, float min, float max  )
	{
		// Wraps by 360 at most once before clamping: -400 becomes -40, but -800 only reaches -440
		// and then clamps to min.
		if ( angle < -360 )
		{
			angle = angle + 360;
		}
		if ( angle > 360 )
		{
			angle = angle - 360;
		}
		return Mathf.Clamp( angle, min, max );
	}	
}
