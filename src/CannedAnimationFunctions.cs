using UnityEngine;

/// <summary>
/// Looked up on "Body" by LoadingFunctions, systemLoadingBar and guiMenu, and destroyed by
/// prepareToDie; no member of it is used.
/// </summary>
[System.Serializable]
public class CannedAnimationFunctions : MonoBehaviour{
}
