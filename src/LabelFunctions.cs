using UnityEngine;

/// <summary>
/// Label drawing switch; LoadingFunctions.prepareToDie turns it off before the scene is torn down.
/// </summary>
[System.Serializable]
public class LabelFunctions : MonoBehaviour{
	
	public bool drawLabels = false;
}
