/*
 * Orders Transform objects by their name using the default string comparison.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NameComparer : IComparer {

	public virtual int Compare(object objA, object objB) {
		Transform transA = objA as Transform;
		Transform transB = objB as Transform;
		return transA.name.CompareTo(transB.name);
	}
}
