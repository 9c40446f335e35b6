using UnityEngine;

/// <summary>
/// Looked up on "Body" by orientationFunctions and destroyed by prepareToDie; no member of it is
/// used.
/// </summary>
[System.Serializable]
public class MovieImageAssetFunctions : MonoBehaviour{
}
