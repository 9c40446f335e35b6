using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drawing over the view with the mouse while the draw popup is open. A stroke is a list of points
/// in GUI coordinates (y from the top) and every point is drawn on each OnGUI pass as a small square
/// texture of the marker colour.
/// A press that starts inside an off-limit zone (the draw popup, the bottom bar) draws nothing.
/// </summary>
[System.Serializable]
public class TelestraterManager : MonoBehaviour
{
	public bool showCustomCursor = false;
	
	private float markerSize = 6;
	private float eraserSize = 16;
	
	private Color markerColor;
	
	private bool active = false;
	
	private string tool = "MARKER";
	
	private List<List<Vector2>> strokes = new List<List<Vector2>>();
	private List<Vector2> currentStroke;
	
	private Hashtable offLimitZones = new Hashtable();
	
	private bool wasDown = false;
	private bool pressing = false;
	private Vector2 lastPoint;
	
	private Texture2D dotTexture;
	
	public void Awake()
	{
		dotTexture = new Texture2D((int)markerSize, (int)markerSize);
		setColorMode("LIGHT");
	}
	
	/// <summary>
	/// Turning the telestrater off erases the drawing. Callers set it every frame, so only the
	/// change from on to off erases.
	/// </summary>
	public virtual void setActive(bool value)
	{
		if(active && !value)
		{
			eraseAll();
		}
		
		active = value;
	}
	
	public virtual bool telestraterIsActive()
	{
		return active;
	}
	
	public virtual void useMarker()
	{
		tool = "MARKER";
	}
	
	public virtual void useEraser()
	{
		tool = "ERASER";
	}
	
	public virtual bool isUsingMarker()
	{
		return tool == "MARKER";
	}
	
	public virtual bool isUsingEraser()
	{
		return tool == "ERASER";
	}
	
	public virtual void eraseAll()
	{
		strokes.Clear();
		currentStroke = null;
	}
	
	/// <summary>
	/// A dark marker on the light skin and a light one on the dark skin. The dot texture is refilled,
	/// so strokes already drawn take the new colour too; its name tells the colour.
	/// </summary>
	public virtual void setColorMode(string mode)
	{
		if(mode == "DARK")
		{
			markerColor = new Color(1, 1, 0, 1);
			dotTexture.name = "marker_yellow";
		}
		else
		{
			markerColor = new Color(0.8f, 0, 0, 1);
			dotTexture.name = "marker_red";
		}
		
		for(int x = 0; x < dotTexture.width; x++)
		{
			for(int y = 0; y < dotTexture.height; y++)
			{
				dotTexture.SetPixel(x, y, markerColor);
			}
		}
		
		dotTexture.Apply();
	}
	
	public virtual void addOffLimitZone(string zoneName, Rect zone)
	{
		offLimitZones[zoneName] = zone;
	}
	
	public virtual void updateOffLimitZone(string zoneName, Rect zone)
	{
		if(offLimitZones.ContainsKey(zoneName))
		{
			offLimitZones[zoneName] = zone;
		}
	}
	
	private bool isInOffLimitZone(Vector2 point)
	{
		foreach(Rect zone in offLimitZones.Values)
		{
			if(point.x >= zone.x && point.x <= zone.x + zone.width && point.y >= zone.y && point.y <= zone.y + zone.height)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void Update()
	{
		bool down = Input.GetMouseButton(0);
		
		// Mouse y is measured from the bottom, so it is flipped to match the GUI rects of the zones.
		Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		
		if(Input.touchCount == 1)
		{
			down = true;
			point = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
		}
		
		// Whether a press draws is decided when it starts, so a press that began on a button
		// (the Draw button itself, or one in the popup) never draws while it is held.
		if(down && !wasDown)
		{
			pressing = active && !isInOffLimitZone(point);
			currentStroke = null;
			lastPoint = point;
		}
		
		if(!down || !active)
		{
			pressing = false;
		}
		
		wasDown = down;
		
		if(!pressing)
		{
			return;
		}
		
		if(tool == "MARKER")
		{
			addPoint(point);
		}
		else
		{
			erase(lastPoint, point);
		}
		
		lastPoint = point;
	}
	
	/// <summary>
	/// Fills the gap from the last point in steps of half a dot, so a fast stroke stays unbroken.
	/// </summary>
	private void addPoint(Vector2 point)
	{
		if(currentStroke == null)
		{
			currentStroke = new List<Vector2>();
			currentStroke.Add(point);
			strokes.Add(currentStroke);
			return;
		}
		
		Vector2 last = currentStroke[currentStroke.Count - 1];
		int steps = (int)(Vector2.Distance(last, point) / (markerSize / 2));
		
		for(int s = 1; s <= steps; s++)
		{
			currentStroke.Add(Vector2.Lerp(last, point, (float)s / steps));
		}
	}
	
	/// <summary>
	/// Removes every point within half the eraser's size of the path it moved along this frame.
	/// </summary>
	private void erase(Vector2 from, Vector2 to)
	{
		float radius = eraserSize / 2;
		
		for(int s = strokes.Count - 1; s >= 0; s--)
		{
			List<Vector2> stroke = strokes[s];
			for(int p = stroke.Count - 1; p >= 0; p--)
			{
				if(distanceToSegment(stroke[p], from, to) <= radius) stroke.RemoveAt(p);
			}
			if(stroke.Count == 0) strokes.RemoveAt(s);
		}
	}
	
	private float distanceToSegment(Vector2 p, Vector2 a, Vector2 b)
	{
		Vector2 ab = b - a;
		float lengthSquared = ab.x * ab.x + ab.y * ab.y;
		
		if(lengthSquared == 0)
		{
			return Vector2.Distance(p, a);
		}
		
		float t = Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSquared);
		
		return Vector2.Distance(p, a + ab * t);
	}
	
	public void OnGUI()
	{
		foreach(List<Vector2> stroke in strokes)
		{
			foreach(Vector2 p in stroke)
			{
				GUI.Box(new Rect(p.x - markerSize / 2, p.y - markerSize / 2, markerSize, markerSize), dotTexture, GUIStyle.none);
			}
		}
	}
}
