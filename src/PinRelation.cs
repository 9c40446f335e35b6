using UnityEngine;

/// <summary>
/// A pin and the two structures it joins: object1 is the muscle, object2 the structure at the other
/// end. type is PinManager's ORIGIN or INSERTION.
/// </summary>
[System.Serializable]
public class PinRelation
{
	public GameObject pin;
	public GameObject object1;
	public GameObject object2;
	public string type;
	public PinRelation(GameObject newPin, GameObject newObject1, GameObject newObject2, string newType)
	{
		pin = newPin;
		object1 = newObject1;
		object2 = newObject2;
		type = newType;
	}
}
