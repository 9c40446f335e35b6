/*
 * Tracks pins, small marker objects that each tie one point to up to two scene objects, and lets
 * the user show, select, cycle and zoom to them. Pins are queued with addPinToList and turned into
 * PinRelation records by makePinRelations, which reads the IDs after "~" in each pin's name and
 * looks them up in the shared ID table. Showing pins for objects records those objects in
 * enabledAnatomy and the matching relations in activePins; hiding removes them again. Selecting a
 * pin goes deselect, then setSelectedPin, then selectExtraPins, which swaps in highlight textures
 * that the deselect methods later restore. The draw methods make immediate-mode GUI calls, and
 * Update finishes two-step zooms and clears the short-lived pickedAPin flag.
 */
using System;
using System.Collections.Generic;

using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
/// <summary>
/// Awake resets every list and flag, so any values set on the public fields in the inspector are
/// replaced at startup.
/// </summary>
[Serializable]
public class PinManager : MonoBehaviour
{
	/// <summary>
	/// Every relation built by createPinRelation; selectedPinIndex indexes into this list.
	/// </summary>
	public List<PinRelation> pinRelations;

	/// <summary>
	/// Pins queued by addPinToList; they become relations only when makePinRelations runs.
	/// </summary>
	public List<GameObject> pinsToMake;

	/// <summary>
	/// Index into pinRelations of the main selected pin, or -1 when none; callers test for &gt;= 0
	/// before indexing.
	/// </summary>
	public int selectedPinIndex;

	/// <summary>
	/// Active pins with the selected pin's type and the same object1 name, which can include the
	/// selected pin itself; null after deselectExtraPins.
	/// </summary>
	public List<PinRelation> otherHighlightedPins;

	/// <summary>
	/// Set by setSelectedPin; drawPinLabel draws the button that jumps to the opposite pin type
	/// only while this is true.
	/// </summary>
	public bool showGoTo;

	/// <summary>
	/// Found in Awake on the object named "RefMan"; showing, hiding, camera moves and the ID table
	/// all go through it.
	/// </summary>
	private ReferenceManager refMan;

	/// <summary>
	/// Only a flag: setting it false hides every pin, but setting it true shows nothing by itself.
	/// </summary>
	public bool pinsOn;

	/// <summary>
	/// Objects whose pins were asked for; getAnatomyWithPinsOn writes this list out and
	/// runAnatomyWithPinsString reads it back.
	/// </summary>
	public List<GameObject> enabledAnatomy;

	/// <summary>
	/// Relations currently shown; each is added at most once because every add is guarded by
	/// Contains.
	/// </summary>
	private List<PinRelation> activePins;

	/// <summary>
	/// Compared by value with PinRelation.type to choose textures, label styles and which pins
	/// count as the opposite kind.
	/// </summary>
	private string Type_Origin;

	private string Type_Insertion;

	/// <summary>
	/// Camera distance used for the final zoom onto a pin.
	/// </summary>
	private float idealZoomDistance;

	public GUISkin skinStyle;

	/// <summary>
	/// Set by twoStepPinZoom; Update then waits for the camera animation to end before zooming to
	/// zoomingPin.
	/// </summary>
	private bool waitingForPinBackout;

	private GameObject zoomingPin;

	/// <summary>
	/// Swapped in as mainTexture on every material of a highlighted pin, chosen by its type.
	/// </summary>
	public Texture2D originSelectedMap;

	public Texture2D insertionSelectedMap;

	/// <summary>
	/// Set when a hit box is clicked; Update clears it on the third frame, counting with pCounter.
	/// </summary>
	public bool pickedAPin;

	private int pCounter;

	public PinManager()
	{
		Type_Origin = "ORIGIN";
		Type_Insertion = "INSERTION";
		idealZoomDistance = 7f;
	}

	/// <summary>
	/// Runs before the manager is used; refMan must be found here or every later call that goes
	/// through it fails.
	/// </summary>
	public virtual void Awake()
	{
		refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
		skinStyle = (GUISkin)Resources.Load("PinStyles");
		pinRelations = new List<PinRelation>();
		pinsToMake = new List<GameObject>();
		selectedPinIndex = -1;
		otherHighlightedPins = null;
		showGoTo = true;
		enabledAnatomy = new List<GameObject>();
		pinsOn = false;
		zoomingPin = null;
		activePins = new List<PinRelation>();
		pickedAPin = false;
		pCounter = 0;
	}

	/// <summary>
	/// Wraps each enabled object's name in brackets, so objects named A and B give "[A][B]"; with
	/// none enabled the result is the empty string.
	/// </summary>
	public virtual string getAnatomyWithPinsOn()
	{
		string text = string.Empty;
		for (int i = 0; i < enabledAnatomy.Count; i++)
		{
			text = text + "[" + enabledAnatomy[i].name + "]";
		}
		return text;
	}

	/// <summary>
	/// Reads the format from getAnatomyWithPinsOn: "[A][B]" split on "]" gives "[A", "[B" and a
	/// trailing empty piece.
	/// </summary>
	public virtual void runAnatomyWithPinsString(string input)
	{
		if (input != null && input != string.Empty)
		{
			char c = "]"[0];
			Array array = (Array)input.Split(c);
			string text = null;
			for (int i = 0; i < array.length; i++)
			{
				text = (array[i] as string);
				if (text.IndexOf("[") == 0)
				{
					// Drops only the leading "[", so "[A" becomes "A".
					text = text.Substring(1, text.Length - 1);
				}
				Debug.Log("Muscle: " + text);
				// Skips the empty piece left after the last "]".
				if (text != string.Empty)
				{
					showAllPinsForSpecificMuscle(text);
				}
			}
		}
	}

	/// <summary>
	/// Looks only at activePins, not at the pinsOn flag.
	/// </summary>
	public virtual bool areAllPinsOff()
	{
		bool result = true;
		if (activePins.Count > 0)
		{
			result = false;
		}
		return result;
	}

	public virtual bool pinsAreOn()
	{
		return pinsOn;
	}

	public virtual void togglePins()
	{
		if (pinsOn)
		{
			setPins(false);
		}
		else
		{
			setPins(true);
		}
	}

	public virtual void setPins(bool onOrOff)
	{
		pinsOn = onOrOff;
		if (!pinsOn)
		{
			hideAllPins();
		}
	}

	/// <summary>
	/// Finds the first relation whose pin is this object, makes that relation the selection, shows
	/// the pin and both linked objects by their transform instance IDs, applies the highlight
	/// texture and works out showGoTo. If no relation matches, nothing changes, including
	/// selectedPinIndex.
	/// </summary>
	public virtual void setSelectedPin(GameObject selectedPin)
	{
		int relationIndex = 0;
		while (relationIndex < pinRelations.Count)
		{
			if (pinRelations[relationIndex].pin == selectedPin)
			{
				selectedPinIndex = relationIndex;
				refMan.visibilityFunctions().showObject(selectedPin);
				if (pinRelations[relationIndex].object1 != null)
				{
					refMan.visibilityFunctions().showObjectByID(pinRelations[relationIndex].object1.transform.GetInstanceID().ToString());
				}
				if (pinRelations[relationIndex].object2 != null)
				{
					refMan.visibilityFunctions().showObjectByID(pinRelations[relationIndex].object2.transform.GetInstanceID().ToString());
				}
				if (selectedPin.renderer != null)
				{
					int matIndex = 0;
					int length = selectedPin.renderer.materials.Length;
					while (matIndex < length)
					{
						// The alpha read before the texture swap is written back afterwards, so a
						// faded pin keeps its transparency.
						float a = selectedPin.renderer.materials[matIndex].color.a;
						// A type that is neither insertion nor origin leaves the texture as it is.
						if (pinRelations[selectedPinIndex].type == Type_Insertion)
						{
							selectedPin.renderer.materials[matIndex].mainTexture = insertionSelectedMap;
						}
						else if (pinRelations[selectedPinIndex].type == Type_Origin)
						{
							selectedPin.renderer.materials[matIndex].mainTexture = originSelectedMap;
						}
						Color color = selectedPin.renderer.materials[matIndex].color;
						color.a = a;
						selectedPin.renderer.materials[matIndex].color = color;
						matIndex++;
					}
				}
				bool oppositeExists = false;
				for (int i = 0; i < pinRelations.Count; i++)
				{
					// Go To is only offered when a pin of the opposite type exists for the same
					// muscle name, so a pin with no muscle gets none.
					if (pinRelations[i].type != pinRelations[relationIndex].type && pinRelations[i].object1 != null && pinRelations[relationIndex].object1 != null && pinRelations[i].object1.name == pinRelations[relationIndex].object1.name)
					{
						oppositeExists = true;
					}
				}
				showGoTo = oppositeExists;
				// Stops at the first matching relation.
				break;
			}
			relationIndex++;
		}
	}

	/// <summary>
	/// Deselecting first restores the old pins' textures while selectedPinIndex and
	/// otherHighlightedPins still point at them; selectExtraPins then reads the new index.
	/// </summary>
	public virtual void selectPinEvent(GameObject pinObject)
	{
		if (selectedPinIndex >= 0)
		{
			deselectPins();
		}
		setSelectedPin(pinObject);
		selectExtraPins();
	}

	/// <summary>
	/// Rebuilds the extra highlights from activePins: every active pin of the same type whose
	/// object1 has the selected pin's object1 name is shown and given its highlight texture.
	/// </summary>
	public virtual void selectExtraPins()
	{
		otherHighlightedPins = null;
		otherHighlightedPins = new List<PinRelation>();
		string muscleName = string.Empty;
		PinRelation pinRelation = pinRelations[selectedPinIndex];
		if (pinRelation.object1 != null)
		{
			muscleName = pinRelation.object1.name;
		}
		else
		{
			// With no object1 on the selected relation, nothing matches below, because matching
			// also needs a non-null object1.
			muscleName = null;
		}
		int i = 0;
		while (i < activePins.Count)
		{
			if (activePins[i].type == pinRelation.type && activePins[i].object1 != null && activePins[i].object1.name == muscleName)
			{
				otherHighlightedPins.Add(activePins[i]);
				if (activePins[i].pin.renderer != null)
				{
					refMan.visibilityFunctions().showObject(activePins[i].pin);
					int matIndex = 0;
					int length = activePins[i].pin.renderer.materials.Length;
					while (matIndex < length)
					{
						float a = activePins[i].pin.renderer.materials[matIndex].color.a;
						if (activePins[i].type == Type_Insertion)
						{
							activePins[i].pin.renderer.materials[matIndex].mainTexture = insertionSelectedMap;
						}
						else if (activePins[i].type == Type_Origin)
						{
							activePins[i].pin.renderer.materials[matIndex].mainTexture = originSelectedMap;
						}
						Color color = activePins[i].pin.renderer.materials[matIndex].color;
						color.a = a;
						activePins[i].pin.renderer.materials[matIndex].color = color;
						matIndex++;
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Returns the selected pin to the colour and texture stored in its materials' "_OrigColor" and
	/// "_OrigTex" properties, keeping the current alpha. cyclePins passes false because the old pin
	/// stays in otherHighlightedPins and should keep its highlight.
	/// </summary>
	public virtual void deselectMainPin(bool restoreColor)
	{
		if (selectedPinIndex >= 0)
		{
			GameObject pin = pinRelations[selectedPinIndex].pin;
			// Cleared before restoring, so the selection is gone even when restoreColor is false
			// or the pin has no renderer.
			selectedPinIndex = -1;
			if (restoreColor && pin.renderer != null)
			{
				int matIndex = 0;
				int length = pin.renderer.materials.Length;
				while (matIndex < length)
				{
					float a = pin.renderer.materials[matIndex].color.a;
					pin.renderer.materials[matIndex].color = pin.renderer.materials[matIndex].GetColor("_OrigColor");
					pin.renderer.materials[matIndex].mainTexture = pin.renderer.materials[matIndex].GetTexture("_OrigTex");
					Color color = pin.renderer.materials[matIndex].color;
					color.a = a;
					pin.renderer.materials[matIndex].color = color;
					matIndex++;
				}
			}
		}
	}

	/// <summary>
	/// Restores each extra pin the same way as deselectMainPin; a null list is skipped, and the
	/// list ends null either way.
	/// </summary>
	public virtual void deselectExtraPins()
	{
		GameObject pin = null;
		if (!RuntimeServices.EqualityOperator(otherHighlightedPins, null))
		{
			for (int i = 0; i < otherHighlightedPins.Count; i++)
			{
				pin = otherHighlightedPins[i].pin;
				if (pin.renderer != null)
				{
					int matIndex = 0;
					int length = pin.renderer.materials.Length;
					while (matIndex < length)
					{
						float a = pin.renderer.materials[matIndex].color.a;
						pin.renderer.materials[matIndex].color = pin.renderer.materials[matIndex].GetColor("_OrigColor");
						pin.renderer.materials[matIndex].mainTexture = pin.renderer.materials[matIndex].GetTexture("_OrigTex");
						Color color = pin.renderer.materials[matIndex].color;
						color.a = a;
						pin.renderer.materials[matIndex].color = color;
						matIndex++;
					}
				}
			}
		}
		otherHighlightedPins = null;
	}

	public virtual void deselectPins()
	{
		deselectMainPin(true);
		deselectExtraPins();
	}

	/// <summary>
	/// Draws the selected pin's label and, when it has no Go To or no object2, a notice in the
	/// upper right; then draws click boxes for up to 300 active pins unless the telestrater or the
	/// viewlist menu is open.
	/// </summary>
	public virtual void drawActivePinLabels()
	{
		if (selectedPinIndex >= 0)
		{
			drawPinLabel(pinRelations[selectedPinIndex]);
			if (!showGoTo || pinRelations[selectedPinIndex].object2 == null)
			{
				if (pinRelations[selectedPinIndex].type == Type_Origin)
				{
					string text = null;
					if (pinRelations[selectedPinIndex].object1 != null)
					{
						text = pinRelations[selectedPinIndex].object1.name;
					}
					// For origin pins the notice is skipped for the four object names listed here;
					// a relation with no object1 gives a null name and still gets the notice.
					if (!(text == "Orbicularis oris#~1000298") && !(text == "Orbicularis oculi, R#~1000297") && !(text == "Orbicularis oculi, L#~1000296") && !(text == "Diaphragm#~100097"))
					{
						// Placed 252 px in from the right edge, so on a 1024 px wide screen x is
						// 772, just below the top bar and every breadcrumb row.
						GUI.Label(new Rect((float)(Screen.width - 252), refMan.guiController().topBarHeight + refMan.guiController().breadcrumbHeight * refMan.guiController().breadcrumbRows, 250f, 40f), "Origin is connective tissue or skin.\nSee definition for details.", skinStyle.GetStyle("noticeText"));
					}
				}
				else
				{
					GUI.Label(new Rect((float)(Screen.width - 252), refMan.guiController().topBarHeight + refMan.guiController().breadcrumbHeight * refMan.guiController().breadcrumbRows, 250f, 40f), "Insertion is connective tissue or skin.\nSee definition for details.", skinStyle.GetStyle("noticeText"));
				}
			}
		}
		if (!refMan.telestrater().telestraterIsActive() && !refMan.guiController().showViewlistMenu)
		{
			for (int i = 0; i < activePins.Count && i < 300; i++)
			{
				drawPinHitBox(activePins[i]);
			}
		}
	}

	/// <summary>
	/// True at the first selected object found in enabledAnatomy.
	/// </summary>
	public virtual bool areSelectionsPinsOn()
	{
		Array selectedObjects = refMan.selectionFunctions().selectedObjects;
		bool result = false;
		for (int i = 0; i < selectedObjects.length; i++)
		{
			if (enabledAnatomy.Contains(selectedObjects[i] as GameObject))
			{
				result = true;
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Entries may be GameObjects or Transforms. Each object is recorded in enabledAnatomy once,
	/// and every relation linked to it has its pin shown and added to activePins without
	/// duplicates. This does not check pinsOn.
	/// </summary>
	public virtual void showPinsForObjects(Array selectedOs)
	{
		int relationIndex = 0;
		for (int i = 0; i < selectedOs.length; i++)
		{
			object obj = selectedOs[i];
			if (!(obj is GameObject))
			{
				// Anything that is neither a GameObject nor a Transform fails this cast.
				obj = ((Transform)obj).gameObject;
			}
			if (!enabledAnatomy.Contains((GameObject)obj))
			{
				enabledAnatomy.Add((GameObject)obj);
			}
			// For objects whose system name contains "1000276", only relations that have the
			// object as object1 are shown; for all others, object1 or object2 matches.
			if (refMan.utilityFunctions().findSystem((GameObject)obj).name.IndexOf("1000276") >= 0)
			{
				relationIndex = 0;
				while (relationIndex < pinRelations.Count)
				{
					if ((GameObject)obj == pinRelations[relationIndex].object1)
					{
						refMan.visibilityFunctions().showObject(pinRelations[relationIndex].pin);
						if (!activePins.Contains(pinRelations[relationIndex]))
						{
							activePins.Add(pinRelations[relationIndex]);
						}
					}
					relationIndex++;
				}
			}
			else
			{
				relationIndex = 0;
				while (relationIndex < pinRelations.Count)
				{
					if ((GameObject)obj == pinRelations[relationIndex].object1 || (GameObject)obj == pinRelations[relationIndex].object2)
					{
						refMan.visibilityFunctions().showObject(pinRelations[relationIndex].pin);
						if (!activePins.Contains(pinRelations[relationIndex]))
						{
							activePins.Add(pinRelations[relationIndex]);
						}
					}
					relationIndex++;
				}
			}
		}
	}

	public virtual void showPinsForSelected()
	{
		Array selectedObjects = refMan.selectionFunctions().selectedObjects;
		showPinsForObjects(selectedObjects);
	}

	/// <summary>
	/// Removes the selected objects from enabledAnatomy, then keeps only the active pins that still
	/// have either linked object enabled. For example, a pin linking M and B stays shown after M is
	/// removed if B is still enabled.
	/// </summary>
	public virtual void hidePinsForSelected()
	{
		Array selectedObjects = refMan.selectionFunctions().selectedObjects;
		for (int i = 0; i < selectedObjects.length; i++)
		{
			object obj = selectedObjects[i];
			if (!(obj is GameObject))
			{
				obj = ((Transform)obj).gameObject;
			}
			if (enabledAnatomy.Contains((GameObject)obj))
			{
				enabledAnatomy.Remove((GameObject)obj);
			}
		}
		List<PinRelation> list = new List<PinRelation>();
		for (int j = 0; j < activePins.Count; j++)
		{
			if (!enabledAnatomy.Contains(activePins[j].object1) && !enabledAnatomy.Contains(activePins[j].object2))
			{
				// The bounds check keeps pinRelations from being indexed with a stale or unset
				// index; a pin that is about to be hidden is deselected first.
				if (selectedPinIndex > -1 && selectedPinIndex < pinRelations.Count && activePins[j].pin == pinRelations[selectedPinIndex].pin)
				{
					deselectPins();
				}
				refMan.visibilityFunctions().hideObject(activePins[j].pin);
			}
			else
			{
				list.Add(activePins[j]);
			}
		}
		// The kept relations replace activePins in their original order.
		activePins = null;
		activePins = list;
	}

	/// <summary>
	/// Deselects before clearing, so highlight textures are restored while the selection state
	/// still points at them.
	/// </summary>
	public virtual void clearAllShownPins()
	{
		deselectPins();
		enabledAnatomy = null;
		enabledAnatomy = new List<GameObject>();
		for (int i = 0; i < activePins.Count; i++)
		{
			refMan.visibilityFunctions().hideObject(activePins[i].pin);
		}
		activePins = null;
		activePins = new List<PinRelation>();
	}

	/// <summary>
	/// Draws a 25 px square click target centred on the pin. Screen-space y counts up from the
	/// bottom while GUI y counts down, so with a screen height of 768 and the pin at y 300 the
	/// square's top is 768 - 312.5 = 455.5. A click counts only if checkTouch(false) is false and
	/// the pin is the object under that point.
	/// </summary>
	public virtual void drawPinHitBox(PinRelation pinToDraw)
	{
		Vector3 pinScreenPos = refMan.main_VB().mainCamera.camera.WorldToScreenPoint(pinToDraw.pin.transform.position);
		float hitBoxSize = 25f;
		if (GUI.Button(new Rect(pinScreenPos.x - hitBoxSize / 2f, Screen.height - (pinScreenPos.y + hitBoxSize / 2f), hitBoxSize, hitBoxSize), string.Empty, "noBG") && !refMan.guiController().checkTouch(false) && isPinOnscreen(pinToDraw.pin, pinScreenPos))
		{
			pickedAPin = true;
			selectPinEvent(pinToDraw.pin);
		}
	}

	/// <summary>
	/// Renders the main camera with revealSecretShader, reads one pixel at the given point into a
	/// 1x1 texture, rounds each channel to a multiple of 15 on a 0 to 255 scale and looks the
	/// result up in colorHash. For example, a red channel of 0.3 gives 76.5 / 15 = 5.1, which
	/// rounds to 5 and becomes 75.
	/// </summary>
	public virtual bool isPinOnscreen(GameObject pin, Vector2 coordinates)
	{
		bool result = false;
		Texture2D texture2D = new Texture2D(1, 1, TextureFormat.RGB24, false);
		refMan.main_VB().mainCamera.camera.RenderWithShader(refMan.main_VB().revealSecretShader, string.Empty);
		texture2D.ReadPixels(new Rect(coordinates.x, coordinates.y, 1f, 1f), 0, 0, false);
		texture2D.Apply();
		Color pixel = texture2D.GetPixel(0, 0);
		// The temporary texture is destroyed right after the read so that one is not left behind
		// on each click.
		UnityEngine.Object.Destroy(texture2D);
		Vector3 key = new Vector3(Mathf.Round(pixel.r * 255f / 15f) * 15f, Mathf.Round(pixel.g * 255f / 15f) * 15f, Mathf.Round(pixel.b * 255f / 15f) * 15f);
		if (RuntimeServices.EqualityOperator(refMan.main_VB().colorHash[key], pin))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Steps through otherHighlightedPins from the selected pin, moving to a pin at the same height
	/// with the nearest larger z, or else to the highest pin below. If neither exists, it wraps to
	/// the topmost pin. With pins at heights 5, 3 and 1, selecting 3 moves to 1, and selecting 1
	/// wraps to 5.
	/// </summary>
	public virtual void cyclePins()
	{
		int newIndex = -1;
		float selectedY = pinRelations[selectedPinIndex].pin.transform.position.y;
		int nextIndex = -1;
		float nextY = -999f;
		// Starting at 999, the same-height branch takes the nearest larger z.
		float nextZ = 999f;
		int topIndex = -1;
		float topY = -999f;
		for (int i = 0; i < otherHighlightedPins.Count; i++)
		{
			if (otherHighlightedPins[i].pin.transform.position.y == selectedY)
			{
				if (otherHighlightedPins[i].pin.transform.position.z > pinRelations[selectedPinIndex].pin.transform.position.z && otherHighlightedPins[i].pin.transform.position.z < nextZ)
				{
					// Setting nextY to the selected height means no lower pin can pass the later y
					// > nextY test, so a same-height candidate always wins over lower ones.
					nextY = otherHighlightedPins[i].pin.transform.position.y;
					nextIndex = i;
					nextZ = otherHighlightedPins[i].pin.transform.position.z;
				}
			}
			else
			{
				if (otherHighlightedPins[i].pin.transform.position.y < selectedY && otherHighlightedPins[i].pin.transform.position.y > nextY)
				{
					nextY = otherHighlightedPins[i].pin.transform.position.y;
					nextIndex = i;
				}
			}
			if (otherHighlightedPins[i].pin.transform.position.y > topY)
			{
				topY = otherHighlightedPins[i].pin.transform.position.y;
				topIndex = i;
			}
		}
		if (nextIndex > -1)
		{
			newIndex = nextIndex;
			// False keeps the old pin's highlight, since it is still one of the extra pins.
			deselectMainPin(false);
			setSelectedPin(otherHighlightedPins[newIndex].pin);
			zoomToPin(otherHighlightedPins[newIndex].pin, idealZoomDistance, 1f);
		}
		else
		{
			if (topIndex > -1)
			{
				newIndex = topIndex;
				deselectMainPin(false);
				setSelectedPin(otherHighlightedPins[newIndex].pin);
				zoomToPin(otherHighlightedPins[newIndex].pin, idealZoomDistance, 1f);
			}
		}
	}

	/// <summary>
	/// Places the label above the pin, raised by its height plus 30 px. The label is centred if
	/// that leaves 60 px to the right edge for buttons; otherwise it starts 15 px left of the pin
	/// if it fits, or else ends at the pin. For example, on a 1024 px screen a 200 px label at x
	/// 950 fits neither way, so it starts at 750.
	/// </summary>
	public virtual void drawPinLabel(PinRelation pinToDraw)
	{
		string text = filterPinName(pinToDraw.pin.name);
		// The size is always measured with the OriginLabel style, even for insertion labels.
		Vector2 labelSize = skinStyle.GetStyle("OriginLabel").CalcSize(new GUIContent(text));
		Vector3 pinScreenPos = refMan.main_VB().mainCamera.camera.WorldToScreenPoint(pinToDraw.pin.transform.position);
		float labelX = pinScreenPos.x;
		float labelY = Screen.height - pinScreenPos.y - (labelSize.y + 15f + 15f);
		float arrowX = 0f;
		if (pinScreenPos.x - labelSize.x / 2f > 0f && pinScreenPos.x + labelSize.x / 2f + 60f < Screen.width)
		{
			labelX -= labelSize.x / 2f;
			arrowX = pinScreenPos.x - 10f;
		}
		else
		{
			if (pinScreenPos.x + labelSize.x < Screen.width)
			{
				labelX = pinScreenPos.x - 15f;
				arrowX = pinScreenPos.x - 10f;
			}
			else
			{
				labelX = pinScreenPos.x - labelSize.x;
				arrowX = pinScreenPos.x - 10f;
			}
		}
		// drawActivePinLabels passes the selected relation, so there this is the same relation as
		// pinToDraw.
		PinRelation pinRelation = pinRelations[selectedPinIndex];
		string muscleName = string.Empty;
		int relationIndex = 0;
		int nearestIndex = -1;
		float nearestDistance = -1f;
		float distance = default(float);
		float cycleButtonWidth = 0f;
		// The cycle button appears only when more than one pin is highlighted. The label word is
		// made plural and anything before it is dropped, so "... Origin of X" becomes "Origins of
		// X"; 6 and 9 are the lengths of "Origin" and "Insertion".
		if (!RuntimeServices.EqualityOperator(otherHighlightedPins, null) && otherHighlightedPins.Count > 1)
		{
			int wordIndex = -1;
			if (text.IndexOf("Origin") > -1)
			{
				wordIndex = text.IndexOf("Origin");
				text = "Origins" + text.Substring(wordIndex + 6, text.Length - (wordIndex + 6));
				if (!refMan.telestrater().telestraterIsActive() && !refMan.guiController().showViewlistMenu)
				{
					if (GUI.Button(new Rect(labelX + labelSize.x + 13f, labelY, 48f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("cycleOrigin")))
					{
						cyclePins();
					}
				}
				else
				{
					// While the telestrater or viewlist menu is open, a box that looks the same
					// but cannot be clicked is drawn instead of the button.
					GUI.Box(new Rect(labelX + labelSize.x + 13f, labelY, 48f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("cycleOrigin"));
				}
				// Moves the Go To button to the right of the cycle button.
				cycleButtonWidth = 48f;
			}
			else
			{
				if (text.IndexOf("Insertion") > -1)
				{
					wordIndex = text.IndexOf("Insertion");
					text = "Insertions" + text.Substring(wordIndex + 9, text.Length - (wordIndex + 9));
					if (!refMan.telestrater().telestraterIsActive() && !refMan.guiController().showViewlistMenu)
					{
						if (GUI.Button(new Rect(labelX + labelSize.x + 13f, labelY, 48f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("cycleInsertion")))
						{
							cyclePins();
						}
					}
					else
					{
						GUI.Box(new Rect(labelX + labelSize.x + 13f, labelY, 48f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("cycleInsertion"));
					}
					cycleButtonWidth = 48f;
				}
			}
		}
		Array array = null;
		if (pinToDraw.type == Type_Insertion)
		{
			GUI.Label(new Rect(labelX, labelY, labelSize.x + 15f, labelSize.y + 15f), text, skinStyle.GetStyle("InsertionLabel"));
			GUI.Box(new Rect(arrowX, Screen.height - (pinScreenPos.y + 17f), 20f, 20f), string.Empty, skinStyle.GetStyle("InsertionLabelArrow"));
			// Go To jumps from an insertion to the nearest origin pin of the same muscle name,
			// measured by world distance from the current pin. It then shows that muscle's pins,
			// selects the nearest one, zooms there in two steps and rebuilds the extra highlights.
			if (showGoTo)
			{
				if (!refMan.telestrater().telestraterIsActive() && !refMan.guiController().showViewlistMenu)
				{
					if (GUI.Button(new Rect(labelX + labelSize.x + cycleButtonWidth + 13f, labelY, 60f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("OriginPinSymbol")))
					{
						deselectExtraPins();
						array = new Array();
						array.Add(pinToDraw.object1);
						showPinsForObjects(array);
						if (pinRelation.object1 != null)
						{
							muscleName = pinRelation.object1.name;
						}
						else
						{
							muscleName = null;
						}
						relationIndex = 0;
						while (relationIndex < pinRelations.Count)
						{
							if (pinRelations[relationIndex].type == Type_Origin && pinRelations[relationIndex].object1 != null && pinRelations[relationIndex].object1.name == muscleName)
							{
								distance = Vector3.Distance(pinRelations[relationIndex].pin.transform.position, pinRelation.pin.transform.position);
								// -1 marks "nothing found yet", so the first match is always
								// taken.
								if (nearestDistance == -1f || nearestIndex == -1 || distance < nearestDistance)
								{
									nearestDistance = distance;
									nearestIndex = relationIndex;
								}
							}
							relationIndex++;
						}
						if (nearestIndex >= 0)
						{
							// True restores the old pin's texture, since as the opposite type it
							// will not be among the new extra pins.
							deselectMainPin(true);
							setSelectedPin(pinRelations[nearestIndex].pin);
							twoStepPinZoom(pinRelations[nearestIndex].pin, pinRelation.pin);
						}
						selectExtraPins();
					}
				}
				else
				{
					GUI.Box(new Rect(labelX + labelSize.x + cycleButtonWidth + 13f, labelY, 60f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("OriginPinSymbol"));
				}
			}
		}
		else
		{
			if (pinToDraw.type == Type_Origin)
			{
				GUI.Label(new Rect(labelX, labelY, labelSize.x + 15f, labelSize.y + 15f), text, skinStyle.GetStyle("OriginLabel"));
				GUI.Box(new Rect(arrowX, Screen.height - (pinScreenPos.y + 17f), 20f, 20f), string.Empty, skinStyle.GetStyle("OriginLabelArrow"));
				if (showGoTo)
				{
					// Same as the insertion branch above, but it looks for the nearest insertion
					// pin instead.
					if (!refMan.telestrater().telestraterIsActive() && !refMan.guiController().showViewlistMenu)
					{
						if (GUI.Button(new Rect(labelX + labelSize.x + cycleButtonWidth + 13f, labelY, 60f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("InsertionPinSymbol")))
						{
							deselectExtraPins();
							array = new Array();
							array.Add(pinToDraw.object1);
							showPinsForObjects(array);
							if (pinRelations[selectedPinIndex].object1 != null)
							{
								muscleName = pinRelations[selectedPinIndex].object1.name;
							}
							else
							{
								muscleName = null;
							}
							relationIndex = 0;
							while (relationIndex < pinRelations.Count)
							{
								if (pinRelations[relationIndex].type == Type_Insertion && pinRelations[relationIndex].object1 != null && pinRelations[relationIndex].object1.name == muscleName)
								{
									distance = Vector3.Distance(pinRelations[relationIndex].pin.transform.position, pinRelation.pin.transform.position);
									if (nearestDistance == -1f || nearestIndex == -1 || distance < nearestDistance)
									{
										nearestDistance = distance;
										nearestIndex = relationIndex;
									}
								}
								relationIndex++;
							}
							if (nearestIndex >= 0)
							{
								deselectMainPin(true);
								setSelectedPin(pinRelations[nearestIndex].pin);
								twoStepPinZoom(pinRelations[nearestIndex].pin, pinRelation.pin);
							}
							selectExtraPins();
						}
					}
					else
					{
						GUI.Box(new Rect(labelX + labelSize.x + cycleButtonWidth + 13f, labelY, 60f, labelSize.y + 15f), string.Empty, skinStyle.GetStyle("InsertionPinSymbol"));
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the action panel for the selected pin at the given point: a header that zooms to the
	/// pin, three muscle visibility buttons at 32 px steps, a symbol for the opposite type, and a
	/// View Definition button. Returns the y just below the panel, so y 100 gives 300; with no
	/// selection it returns coordinate.y unchanged.
	/// </summary>
	public virtual float drawPinActions(Vector2 coordinate)
	{
		float result;
		if (selectedPinIndex >= 0)
		{
			float panelX = 0f;
			float panelY = 0f;
			if (!RuntimeServices.EqualityOperator(coordinate, null))
			{
				panelX = coordinate.x;
				panelY = coordinate.y;
			}
			PinRelation pinRelation = pinRelations[selectedPinIndex];
			if (pinRelation.type == Type_Insertion)
			{
				if (GUI.Button(new Rect(panelX, panelY, 120f, 32f), "  Insertion", skinStyle.GetStyle("InsertionHeader")))
				{
					zoomToPin(pinRelation.pin, idealZoomDistance, refMan.cameraFunctions().defaultDuration);
				}
				GUI.Box(new Rect(panelX, panelY + 30f, 120f, 170f), string.Empty, skinStyle.GetStyle("InsertionBox"));
				GUI.Box(new Rect(panelX + 11f, panelY + 4f, 25f, 25f), string.Empty, skinStyle.GetStyle("InsertionPinSymbol"));
			}
			else
			{
				if (pinRelation.type == Type_Origin)
				{
					if (GUI.Button(new Rect(panelX, panelY, 120f, 32f), " Origin", skinStyle.GetStyle("OriginHeader")))
					{
						zoomToPin(pinRelation.pin, idealZoomDistance, refMan.cameraFunctions().defaultDuration);
					}
					GUI.Box(new Rect(panelX, panelY + 30f, 120f, 170f), string.Empty, skinStyle.GetStyle("OriginBox"));
					GUI.Box(new Rect(panelX + 13f, panelY + 4f, 25f, 25f), string.Empty, skinStyle.GetStyle("OriginPinSymbol"));
				}
			}
			// The button is drawn even without object1; only the action is skipped.
			if (GUI.Button(new Rect(panelX + 6f, panelY + 30f + 2f, 108f, 32f), "Show Muscle") && pinRelation.object1 != null)
			{
				refMan.visibilityFunctions().showObjectByID(pinRelation.object1.transform.GetInstanceID().ToString());
			}
			if (GUI.Button(new Rect(panelX + 6f, panelY + 30f + 34f, 108f, 32f), "Fade Muscle") && pinRelation.object1 != null)
			{
				refMan.visibilityFunctions().transparentObjectByID(pinRelation.object1.transform.GetInstanceID().ToString());
			}
			if (GUI.Button(new Rect(panelX + 6f, panelY + 30f + 66f, 108f, 32f), "Hide Muscle") && pinRelation.object1 != null)
			{
				refMan.visibilityFunctions().hideObjectByID(pinRelation.object1.transform.GetInstanceID().ToString());
			}
			if (pinRelation.type == Type_Insertion)
			{
				GUI.Box(new Rect(panelX + 12f, panelY + 30f + 98f + 9f, 15f, 15f), string.Empty, skinStyle.GetStyle("OriginPinSymbol"));
			}
			else
			{
				if (pinRelation.type == Type_Origin)
				{
					GUI.Box(new Rect(panelX + 9f, panelY + 30f + 98f + 9f, 15f, 15f), string.Empty, skinStyle.GetStyle("InsertionPinSymbol"));
				}
			}
			if (GUI.Button(new Rect(panelX + 6f, panelY + 30f + 98f + 32f, 108f, 32f), "View Definition") && pinRelation.object1 != null)
			{
				refMan.selectionFunctions().selectObject(pinRelation.object1);
			}
			result = panelY + 30f + 170f;
		}
		else
		{
			result = coordinate.y;
		}
		return result;
	}

	/// <summary>
	/// Keeps the text after the first "Pin" up to the first "#", so "Pin Deltoid Origin#~1_2" gives
	/// " Deltoid Origin". Without "Pin", IndexOf gives -1 and the first two characters are cut
	/// instead; the name must contain "#" after that point.
	/// </summary>
	public virtual string filterPinName(string pinName)
	{
		string text = pinName;
		text = text.Substring(text.IndexOf("Pin") + 3, text.Length - (text.IndexOf("Pin") + 3));
		text = text.Substring(0, text.IndexOf("#"));
		return text;
	}

	/// <summary>
	/// First backs the camera out to distance 10 over 1.25 from the current pin; Update makes the
	/// second zoom to the target once that animation has finished.
	/// </summary>
	public virtual void twoStepPinZoom(GameObject targetPin, GameObject currentPin)
	{
		zoomToPin(currentPin, 10f, 1.25f);
		zoomingPin = targetPin;
		waitingForPinBackout = true;
	}

	/// <summary>
	/// Turns the pin's rotation into camera orbit angles: yaw is 180 plus the pin's y angle,
	/// brought back into 0 to 360, and pitch is the negated x angle. Each angle is then shifted so
	/// that it lies within 180 degrees of the camera's current angle, so the camera takes the
	/// shorter way around. Pins without a renderer are ignored.
	/// </summary>
	public virtual void zoomToPin(GameObject pin, float zoomDistance, float duration)
	{
		if (pin.transform.renderer != null)
		{
			float x = default(float);
			float y = default(float);
			Vector3 lookPoint = default(Vector3);
			y = pin.transform.rotation.eulerAngles.x;
			y *= -1f;
			x = 180f + pin.transform.rotation.eulerAngles.y;
			if (x <= 360f)
			{
				if (x >= 0f)
				{
				}
				else
				{
					x += 360f * (Mathf.Floor(x / 360f) + 1f);
				}
			}
			else
			{
				// For example, a pin yaw of 270 gives 450, which becomes 90.
				x -= 360f * Mathf.Floor(x / 360f);
			}
			Vector2 cameraAngles = new Vector2(refMan.objectInspectionCamera().x, refMan.objectInspectionCamera().y);
			float xDiff = x - cameraAngles.x;
			if (xDiff <= 180f)
			{
				if (xDiff >= -180f)
				{
				}
				else
				{
					// Continuing the example with the camera at 350: 90 - 350 = -260, which
					// becomes 100, so x becomes 450, and the camera turns 100 degrees forward
					// instead of 260 back.
					xDiff = 360f + xDiff;
					x = xDiff + cameraAngles.x;
				}
			}
			else
			{
				xDiff = (360f - xDiff) * -1f;
				x = xDiff + cameraAngles.x;
			}
			float yDiff = y - cameraAngles.y;
			if (yDiff <= 180f)
			{
				if (yDiff >= -180f)
				{
				}
				else
				{
					yDiff = 360f + yDiff;
					y = yDiff + cameraAngles.y;
				}
			}
			else
			{
				yDiff = (360f - yDiff) * -1f;
				y = yDiff + cameraAngles.y;
			}
			// The camera looks at the centre of the pin's render bounds.
			lookPoint = pin.transform.renderer.bounds.center;
			refMan.cameraFunctions().doCameraAnimation(x, y, zoomDistance, lookPoint, duration, false);
		}
	}

	public virtual void Update()
	{
		// Runs the second half of twoStepPinZoom on the first frame after the camera has stopped
		// animating.
		if (waitingForPinBackout && !refMan.cameraFunctions().animating)
		{
			zoomToPin(zoomingPin, idealZoomDistance, refMan.cameraFunctions().defaultDuration);
			waitingForPinBackout = false;
		}
		if (pickedAPin)
		{
			pCounter++;
			// pCounter reaches 3 on the third frame after the click, so pickedAPin is true for
			// three Update calls.
			if (pCounter > 2)
			{
				pickedAPin = false;
				pCounter = 0;
			}
		}
	}

	/// <summary>
	/// Hides every pin, but leaves activePins and enabledAnatomy as they are.
	/// </summary>
	public virtual void hideAllPins()
	{
		for (int i = 0; i < pinRelations.Count; i++)
		{
			refMan.visibilityFunctions().hideObject(pinRelations[i].pin);
		}
	}

	/// <summary>
	/// For "Name#~123", the text after "~", here "123", is looked up in the ID table; a name
	/// without "~" is looked up in the scene by name instead.
	/// </summary>
	public virtual void showAllPinsForSpecificMuscle(string muscleNameWithID)
	{
		int tildeIndex = muscleNameWithID.IndexOf("~");
		string key = null;
		GameObject muscle = null;
		if (tildeIndex != -1)
		{
			key = muscleNameWithID.Substring(tildeIndex + 1, muscleNameWithID.Length - (tildeIndex + 1));
			object obj = refMan.xmlFunctions().gameobjectIDHash[key];
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			muscle = (GameObject)obj;
		}
		else
		{
			muscle = GameObject.Find(muscleNameWithID);
		}
		if (muscle != null)
		{
			Array array = new Array();
			array.Add(muscle);
			showPinsForObjects(array);
		}
		else
		{
			Debug.Log("Show Pin: Couldn't find the muscle!");
		}
	}

	/// <summary>
	/// Collects the object1 of each relation whose muscle passes shouldPinBeShown; repeated objects
	/// do no harm, because showPinsForObjects skips duplicates.
	/// </summary>
	public virtual void showAllPinsWithVisibleMuscles()
	{
		Array array = new Array();
		for (int i = 0; i < pinRelations.Count; i++)
		{
			if (shouldPinBeShown(pinRelations[i], "MUSCLE"))
			{
				array.Add(pinRelations[i].object1);
			}
		}
		if (array.Count > 0)
		{
			showPinsForObjects(array);
		}
	}

	/// <summary>
	/// Same as showAllPinsWithVisibleMuscles, but it tests and collects object2.
	/// </summary>
	public virtual void showAllPinsWithVisibleBones()
	{
		Array array = new Array();
		for (int i = 0; i < pinRelations.Count; i++)
		{
			if (shouldPinBeShown(pinRelations[i], "BONE"))
			{
				array.Add(pinRelations[i].object2);
			}
		}
		if (array.Count > 0)
		{
			showPinsForObjects(array);
		}
	}

	/// <summary>
	/// "MUSCLE" needs object1 to have an enabled renderer whose material is not using
	/// transSecretShader. "BONE" needs object2 to have an enabled renderer whose first material has
	/// alpha exactly 1. Any other checkType gives false.
	/// </summary>
	public virtual bool shouldPinBeShown(PinRelation pin, string checkType)
	{
		bool result = false;
		if (checkType == "MUSCLE")
		{
			if (pin.object1 && pin.object1.renderer && pin.object1.renderer.enabled && pin.object1.renderer.material.shader != refMan.main_VB().transSecretShader)
			{
				result = true;
			}
		}
		else
		{
			if (checkType == "BONE")
			{
				if (pin.object2 && pin.object2.renderer && pin.object2.renderer.enabled)
				{
					if (pin.object2.renderer.materials[0].color.a == 1f)
					{
						result = true;
					}
				}
			}
		}
		return result;
	}

	public virtual void addPinToList(GameObject pin)
	{
		pinsToMake.Add(pin);
	}

	public virtual void makePinRelations()
	{
		for (int i = 0; i < pinsToMake.Count; i++)
		{
			createPinRelation(pinsToMake[i]);
		}
	}

	/// <summary>
	/// Parses the IDs after "~" in the pin name and splits them at the first "_": "~12_34" gives
	/// id1 "12" and id2 "34". An ID missing from the table leaves that object null. A name without
	/// "~" is parsed whole, because IndexOf returns -1.
	/// </summary>
	public virtual void createPinRelation(GameObject pin)
	{
		string pinName = pin.name;
		int tildeIndex = pinName.IndexOf("~");
		string ids = pinName.Substring(tildeIndex + 1, pinName.Length - (tildeIndex + 1));
		int underscoreIndex = ids.IndexOf("_");
		// With no "_", one is put at the end, so for "~12345" id1 is "12345" and id2 is "".
		if (underscoreIndex <= -1)
		{
			ids += "_";
			underscoreIndex = ids.Length - 1;
		}
		string id1 = ids.Substring(0, underscoreIndex);
		string id2 = ids.Substring(underscoreIndex + 1, ids.Length - (underscoreIndex + 1));
		GameObject object1 = null;
		if (refMan.xmlFunctions().gameobjectIDHash.ContainsKey(id1))
		{
			object obj = refMan.xmlFunctions().gameobjectIDHash[id1];
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			object1 = (GameObject)obj;
		}
		GameObject object2 = null;
		if (refMan.xmlFunctions().gameobjectIDHash.ContainsKey(id2))
		{
			object obj2 = refMan.xmlFunctions().gameobjectIDHash[id2];
			if (!(obj2 is GameObject))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(GameObject));
			}
			object2 = (GameObject)obj2;
		}
		string type = null;
		// Any pin name containing "Insertion" is an insertion; every other pin counts as an
		// origin.
		if (pin.name.IndexOf("Insertion") != -1)
		{
			type = Type_Insertion;
		}
		else
		{
			type = Type_Origin;
		}
		pinRelations.Add(new PinRelation(pin, object1, object2, type));
	}
}
