/*
 * Holds a named timeline string as a pair of public, serializable fields.
 */
using UnityEngine;

[System.Serializable]
public class CustomView
{
    public string name;
    public string timeline;
    public CustomView(string newName, string newTimeline)
    {
        name = newName;
        timeline = newTimeline;
    }
}
