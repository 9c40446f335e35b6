using UnityEngine;

/// <summary>
/// Mouse picking for the body. Every part is drawn in its own colour by the reveal shader
/// (LoadingFunctions.initIndividualColor), so the colour under the pointer names the part.
/// </summary>
[System.Serializable]
public class KeyboardMouseFunctions : MonoBehaviour{
	
	private Main_VB mainScriptReference;
	
	void Awake(){
		mainScriptReference = (Main_VB)GetComponent("Main_VB");
	}
	
	/// <summary>
	/// The colorHash key of the pixel under the pointer: the camera is drawn with the reveal shader,
	/// the pixel is read back and each channel is snapped to the steps of 15 the colours were given
	/// in, as PinManager.isPinOnscreen does.
	/// </summary>
	public Vector3 currentKey{
		get{
			Vector3 mousePos = Input.mousePosition;
			Texture2D texture2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
			mainScriptReference.mainCamera.camera.RenderWithShader(mainScriptReference.revealSecretShader, string.Empty);
			texture2D.ReadPixels(new Rect(mousePos.x, mousePos.y, 1f, 1f), 0, 0, false);
			texture2D.Apply();
			Color pixel = texture2D.GetPixel(0, 0);
			Destroy(texture2D);
			return new Vector3(Mathf.Round(pixel.r * 255f / 15f) * 15f, Mathf.Round(pixel.g * 255f / 15f) * 15f, Mathf.Round(pixel.b * 255f / 15f) * 15f);
		}
	}
}
