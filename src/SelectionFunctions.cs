/*
 * Tracks which scene objects are selected, marks them by tinting their materials, and undoes the
 * tint on deselection. Clicks come in through selectEvent or selectEventOldSiblings. Each looks up
 * the clicked object from a colour-key table and may climb the hierarchy using "^" name prefixes.
 * It then calls selectObject, selectParent, bubbleSelect or one of the deselect methods. Several
 * pieces of state are shared: selectedObjects, lastSelectedObject, aMuscleIsSelected, and the
 * timeline manager's selectionHash, which is keyed by transform instance ID and holds 1 for
 * selected and 0 for cleared. Deselection reads each material's "_OrigColor" property back, so
 * materials must carry it. Awake must run before any other method, because it fills every
 * component reference.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class SelectionFunctions : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Gives access to the animation manager, pin manager, XML tables and GUI controller; every
    /// lookup here goes through its accessor methods rather than cached fields.
    /// </summary>
    private ReferenceManager refMan;
    
    /// <summary>
    /// Supplies duplicateObjects, colorHash and the input flags shiftDown, pDown, dblClick and
    /// mouseClickOverGUI that steer the selection branches.
    /// </summary>
    private Main_VB mainScriptReference;
    
    /// <summary>
    /// Read only by deselectObjectByID; the select-by-ID methods reach the same kind of table
    /// through refMan.xmlFunctions() instead.
    /// </summary>
    private XMLFunctions xmlFunctionsReference;
    
    private ObjectInspectionCamera objectInspectionScript;
    
    private GUIFunctions guiFunctionsReference;
    
    private CameraFunctions cameraFunctionsReference;
    
    private UtilityFunctions utilityFunctionsReference;
    
    private KeyboardMouseFunctions keyboardMouseFunctionsReference;
    
    /// <summary>
    /// Owns selectionHash, which this class writes on every select and deselect and sometimes
    /// replaces with a fresh Hashtable.
    /// </summary>
    private TimelineManagerFunctions timelineManagerFunctionsReference;

    private mobileControlFunctions mobileControlFunctionsReference;
    
    /// <summary>
    /// Mixed contents: selectParent stores Transforms and the other paths store GameObjects, which
    /// is why the deselect loops test each entry's type before converting it.
    /// </summary>
    public UnityScript.Lang.Array selectedObjects;
    
    /// <summary>
    /// Usually the most recently tinted object that has a renderer; the deselect methods walk back
    /// through selectedObjects to find such an entry, and null it when none has a renderer.
    /// </summary>
    public UnityEngine.GameObject lastSelectedObject;
    
    /// <summary>
    /// When true, selectEvent treats a click on an already tinted object as a fresh selection
    /// instead of a deselection.
    /// </summary>
    public bool selectionOverride;
    
    /// <summary>
    /// Cached result of checkForMusclesInSelections, refreshed after each change to selectedObjects
    /// made by the select and deselect methods.
    /// </summary>
    public bool aMuscleIsSelected;
    
    /// <summary>
    /// Written into each material's main colour on selection; the material's own alpha is kept.
    /// </summary>
    public UnityEngine.Color highlightColor;
    
    /// <summary>
    /// Written to the "_Emission" shader property while an object is selected.
    /// </summary>
    public UnityEngine.Color emissiveHighlightColor;
    
    /// <summary>
    /// Emission restored on deselection for objects tagged "transObject".
    /// </summary>
    public UnityEngine.Color emissiveDefaultColor;
    
    /// <summary>
    /// Emission restored on deselection for objects without the "transObject" tag.
    /// </summary>
    public UnityEngine.Color emissiveOffColor;
    
    /// <summary>
    /// Sets starting colours; Awake later assigns its own values to every colour field, so these
    /// only apply if Awake never runs.
    /// </summary>
    public SelectionFunctions()
    {
        this.highlightColor = new UnityEngine.Color(0.3764f, 0.9647f, 1f, 1f);
        this.emissiveHighlightColor = new UnityEngine.Color(1, 1, 1);
        this.emissiveDefaultColor = new UnityEngine.Color(0, 0, 0);
        this.emissiveOffColor = new UnityEngine.Color(0, 0, 0);
    }
    
    /// <summary>
    /// Resolves every collaborator by string name, so the scene needs GameObjects named "Main
    /// Camera" and "RefMan", and this GameObject needs the listed components; a missing one throws
    /// here or on first use.
    /// </summary>
    public virtual void Awake()
    {
        UnityEngine.GameObject mainCamera = UnityEngine.GameObject.Find("Main Camera");
        this.refMan = ((ReferenceManager)(UnityEngine.GameObject.Find("RefMan").GetComponent("ReferenceManager")));
        this.mainScriptReference = ((Main_VB)(this.GetComponent("Main_VB")));
        this.xmlFunctionsReference = ((XMLFunctions)(this.GetComponent("XMLFunctions")));
        this.objectInspectionScript = ((ObjectInspectionCamera)(mainCamera.GetComponent("ObjectInspectionCamera")));
        this.guiFunctionsReference = ((GUIFunctions)(this.GetComponent("GUIFunctions")));
        this.cameraFunctionsReference = ((CameraFunctions)(this.GetComponent("CameraFunctions")));
        this.utilityFunctionsReference = ((UtilityFunctions)(this.GetComponent("UtilityFunctions")));
        this.keyboardMouseFunctionsReference = ((KeyboardMouseFunctions)(this.GetComponent("KeyboardMouseFunctions")));
        this.timelineManagerFunctionsReference = ((TimelineManagerFunctions)(this.GetComponent("TimelineManagerFunctions")));
        this.mobileControlFunctionsReference = ((mobileControlFunctions)(this.GetComponent("mobileControlFunctions")));
        this.aMuscleIsSelected = false;
        // Starts with an empty selection, so the first selectObject call pushes into a fresh
        // array.
        this.selectedObjects = new UnityScript.Lang.Array();
        // Awake runs after Unity applies serialized field values, so these assignments override
        // both the constructor and any inspector colours.
        this.highlightColor = new UnityEngine.Color(1f, 0.73333335f, 0.27450982f, 1f);
        this.emissiveHighlightColor = new UnityEngine.Color(0.29411766f, 0.29411766f, 0.29411766f);
        this.emissiveDefaultColor = new UnityEngine.Color(0, 0, 0);
        this.emissiveOffColor = new UnityEngine.Color(0, 0, 0);
    }
    
    /// <summary>
    /// Returns true as soon as one selected entry's name has a "~" whose following text starts with
    /// "1". For example, "Deltoid~12" yields labelStr "12" and gives true, "Deltoid~21" gives
    /// false, and a name without "~" is skipped. It returns false for an empty selection.
    /// </summary>
    public virtual bool checkForMusclesInSelections()
    {
        bool result = false;
        int s = default(int);
        for (s = 0; s < this.selectedObjects.length; s++)
        {
            // The name is read dynamically because an entry may be a GameObject or a Transform,
            // and both expose name.
            int start = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(this.selectedObjects[s], "name"), "IndexOf", new object[] {
                        "~"
                    }, typeof(UnityEngine.MonoBehaviour)));
            if (start != - 1)
            {
                string labelStr = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityRuntimeServices.Invoke(UnityRuntimeServices.GetProperty(this.selectedObjects[s], "name"), "Substring", new object[] {
                            start + 1,
                            RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.selectedObjects[s], "name"), "Length")) - (start + 1)
                        }, typeof(UnityEngine.MonoBehaviour)), typeof(string));
                // IndexOf returning 0 means the label starts with "1"; a "1" found later in the
                // label does not count.
                if (labelStr.IndexOf("1") == 0)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Adds gameObj to the selection and tints it; when it has no renderer, its descendants are
    /// tinted and appended instead. It does not check for duplicates, so selecting an object twice
    /// stores it twice.
    /// </summary>
    public virtual void selectObject(UnityEngine.GameObject gameObj)
    {
        float originalAlpha = 0;
        // The push comes before the check so that the new object's own name is included in
        // aMuscleIsSelected.
        this.selectedObjects.Push(gameObj);
        this.aMuscleIsSelected = this.checkForMusclesInSelections();
        if (gameObj.renderer != null)
        {
            // Each material gets the highlight colour and emission. The alpha read beforehand is
            // then written back, so transparent parts stay as transparent as they were; for
            // example, alpha 0.4 survives the highlight, whose alpha is 1.
            foreach (UnityEngine.Material mat in gameObj.renderer.materials)
            {
                originalAlpha = mat.color.a;
                mat.color = this.highlightColor;
                mat.SetColor("_Emission", this.emissiveHighlightColor);
                UnityEngine.Color restoredColor = mat.color;
                restoredColor.a = originalAlpha;
                mat.color = restoredColor;
            }
            // lastSelectedObject is set only when gameObj itself has a renderer; in the other
            // branch highlightChildren sets it to the last tinted descendant.
            this.lastSelectedObject = gameObj;
        }
        else
        {
            // Container objects with no mesh of their own are shown as selected by tinting
            // everything below them.
            this.highlightChildren(gameObj.transform);
        }
    }
    
    /// <summary>
    /// Selects by a numeric ID taken from a string. The object table depends on whether animation
    /// mode is on, and an enabled duplicate registered under the same ID replaces the original.
    /// </summary>
    public virtual void selectObjectByID(string inValue)
    {
        UnityEngine.Debug.Log("SelectObjByID: " + inValue);
        int inInt = UnityBuiltins.parseInt(inValue);
        UnityEngine.GameObject sentObj = null;
        // Animation mode keeps its own ID table, so an ID resolves to a different object depending
        // on the mode.
        if (this.refMan.animationMan().animationModeIsOn())
        {
            sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.refMan.animationMan().objectsHash[inInt], typeof(UnityEngine.GameObject))));
            UnityEngine.Debug.Log("SentObject 1: " + sentObj);
        }
        else
        {
            sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.refMan.xmlFunctions().gamObjHash[inInt], typeof(UnityEngine.GameObject))));
            UnityEngine.Debug.Log("SentObject 2: " + sentObj);
        }
        if (sentObj != null)
        {
            // The object named "Saved Views" is never selectable through an ID.
            if (sentObj.name == "Saved Views")
            {
                return;
            }
            // duplicateObjects is keyed by the same integer ID. A duplicate whose renderer is
            // enabled is the visible copy, so it is the one tinted and stored.
            UnityEngine.GameObject tmpDup = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[inInt], typeof(UnityEngine.GameObject))));
            if (tmpDup != null && tmpDup.transform.renderer.enabled)
            {
                sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[inInt], typeof(UnityEngine.GameObject))));
            }
            // An ID absent from the table gives a null sentObj and nothing is selected.
            this.selectObject(sentObj);
        }
    }
    
    /// <summary>
    /// Like selectObjectByID, but the anatomy tables are keyed by the raw string. Only the
    /// duplicate lookup uses the parsed integer.
    /// </summary>
    public virtual void selectObjectByAnatomyID(string inValue)
    {
        int inInt = UnityBuiltins.parseInt(inValue);
        UnityEngine.GameObject sentObj = null;
        if (this.refMan.animationMan().animationModeIsOn())
        {
            // The key here is inValue itself, not inInt, so "012" and "12" are different keys in
            // this table.
            sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.refMan.animationMan().objectsAnatomyIDHash[inValue], typeof(UnityEngine.GameObject))));
        }
        else
        {
            sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.refMan.xmlFunctions().gameobjectIDHash[inValue], typeof(UnityEngine.GameObject))));
        }
        if (sentObj != null)
        {
            if (sentObj.name == "Saved Views")
            {
                return;
            }
            // The duplicate table is still indexed by the parsed integer, which can match a
            // different entry than the string key did.
            UnityEngine.GameObject tmpDup = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[inInt], typeof(UnityEngine.GameObject))));
            if (tmpDup != null && tmpDup.transform.renderer.enabled)
            {
                sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[inInt], typeof(UnityEngine.GameObject))));
            }
            this.selectObject(sentObj);
        }
    }
    
    /// <summary>
    /// Tints every descendant that has a renderer, depth first, and appends each visited descendant
    /// to selectedObjects. Descendants without renderers are appended too, after their own
    /// children.
    /// </summary>
    public virtual void highlightChildren(UnityEngine.Transform obj)
    {
        UnityEngine.GameObject tmpDup = null;
        float originalAlpha = 0;
        UnityEngine.Transform trans = default(UnityEngine.Transform);
        // A leaf transform has no children, so nothing is tinted or appended for it here.
        if (obj.childCount != 0)
        {
            System.Collections.IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(obj.transform);
            while (childEnumerator.MoveNext())
            {
                object currentChild = childEnumerator.Current;
                if (!(currentChild is UnityEngine.Transform))
                {
                    currentChild = Boo.Lang.Runtime.RuntimeServices.Coerce(currentChild, typeof(UnityEngine.Transform));
                }
                trans = ((UnityEngine.Transform)(currentChild));
                // Here duplicateObjects is keyed by the child's instance ID, unlike the
                // select-by-ID methods, which key it by the parsed ID.
                tmpDup = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[trans.GetInstanceID()], typeof(UnityEngine.GameObject))));
                UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
                // An enabled duplicate takes the child's place for tinting, for
                // lastSelectedObject, and for the entry appended below.
                if (tmpDup != null && tmpDup.transform.renderer.enabled)
                {
                    trans = tmpDup.transform;
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
                }
                // Only objects with a renderer are tinted; the alpha is saved and restored the
                // same way as in selectObject.
                if (trans.renderer != null)
                {
                    foreach (UnityEngine.Material mat in trans.renderer.materials)
                    {
                        originalAlpha = mat.color.a;
                        mat.color = this.highlightColor;
                        mat.SetColor("_Emission", this.emissiveHighlightColor);
                        UnityEngine.Color restoredColor = mat.color;
                        restoredColor.a = originalAlpha;
                        mat.color = restoredColor;
                    }
                    // Each tinted descendant overwrites lastSelectedObject, so it ends as the last
                    // tinted one in depth-first order.
                    this.lastSelectedObject = trans.gameObject;
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
                }
                else
                {
                    // A descendant with no renderer is a grouping node, so the walk goes deeper
                    // before that node is appended.
                    this.highlightChildren(trans);
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
                }
                // Appending at index length grows the array by one. Example: for a parent with a
                // group G that holds mesh M, the order is M, then G.
                this.selectedObjects[this.selectedObjects.length] = trans.gameObject;
                UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
            }
        }
    }
    
    /// <summary>
    /// Restores the original colour of every descendant with a renderer and sets each visited
    /// descendant's selectionHash entry to 0. It leaves selectedObjects unchanged; callers remove
    /// entries themselves.
    /// </summary>
    public virtual void deselectChildren(UnityEngine.Transform obj)
    {
        float originalAlpha = 0;
        UnityEngine.Transform trans = default(UnityEngine.Transform);
        if (obj.childCount != 0)
        {
            System.Collections.IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(obj.transform);
            while (childEnumerator.MoveNext())
            {
                object currentChild = childEnumerator.Current;
                if (!(currentChild is UnityEngine.Transform))
                {
                    currentChild = Boo.Lang.Runtime.RuntimeServices.Coerce(currentChild, typeof(UnityEngine.Transform));
                }
                trans = ((UnityEngine.Transform)(currentChild));
                // Descendants with renderers are restored but not walked further; only
                // renderer-less nodes are descended into.
                if (trans.renderer != null)
                {
                    foreach (UnityEngine.Material mat in trans.renderer.materials)
                    {
                        originalAlpha = mat.color.a;
                        // The main colour comes back from the material's "_OrigColor" property,
                        // and the saved alpha is then reapplied.
                        mat.color = mat.GetColor("_OrigColor");
                        // With the values Awake sets, both emission fields are black, so this
                        // branch only changes the result if those fields are reassigned.
                        if (trans.tag == "transObject")
                        {
                            mat.SetColor("_Emission", this.emissiveDefaultColor);
                        }
                        else
                        {
                            mat.SetColor("_Emission", this.emissiveOffColor);
                        }
                        UnityEngine.Color restoredColor = mat.color;
                        restoredColor.a = originalAlpha;
                        mat.color = restoredColor;
                    }
                }
                else
                {
                    // Grouping nodes recurse, and their own hash entry is still cleared below.
                    this.deselectChildren(trans);
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
                }
                // Every visited descendant gets 0, including those with renderers and grouping
                // nodes.
                this.timelineManagerFunctionsReference.selectionHash[trans.GetInstanceID()] = 0;
                UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, trans);
            }
        }
    }
    
    /// <summary>
    /// Clears all pin selections, restores the original colours of every selected entry, and
    /// empties the selection. It does not touch selectionHash; the callers that need it cleared
    /// replace it themselves.
    /// </summary>
    public virtual void deselectAll(string inValue)
    {
        float originalAlpha = 0;
        UnityEngine.GameObject tmpObj = null;
        // Pins are deselected even when selectedObjects is already empty.
        this.refMan.pinManager().deselectPins();
        if (this.selectedObjects.length > 0)
        {
            int i = 0;
            for (; i < this.selectedObjects.length; i++)
            {
                // Entries stored as GameObjects are used directly; Transform entries, which come
                // from selectParent, are converted to their GameObject.
                if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetTypeOf(this.selectedObjects[i]), typeof(UnityEngine.GameObject)))
                {
                    tmpObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[i], typeof(UnityEngine.GameObject))));
                }
                else
                {
                    if ((this.selectedObjects[i] as UnityEngine.Transform).gameObject != null)
                    {
                        tmpObj = (this.selectedObjects[i] as UnityEngine.Transform).gameObject;
                    }
                }
                // Entries without a renderer are skipped here. Their descendants are restored as
                // well, because highlightChildren stored each descendant as its own entry.
                if (tmpObj.renderer != null)
                {
                    foreach (UnityEngine.Material mat in tmpObj.renderer.materials)
                    {
                        originalAlpha = mat.color.a;
                        mat.color = mat.GetColor("_OrigColor");
                        if (tmpObj.tag == "transObject")
                        {
                            mat.SetColor("_Emission", this.emissiveDefaultColor);
                        }
                        else
                        {
                            mat.SetColor("_Emission", this.emissiveOffColor);
                        }
                        UnityEngine.Color restoredColor = mat.color;
                        restoredColor.a = originalAlpha;
                        mat.color = restoredColor;
                    }
                }
            }
            // A fresh array replaces the old one instead of being emptied in place.
            this.selectedObjects = new UnityScript.Lang.Array();
            this.lastSelectedObject = null;
        }
        // On an empty selection this always yields false.
        this.aMuscleIsSelected = this.checkForMusclesInSelections();
    }
    
    /// <summary>
    /// Untints obj, or its descendants when it has no renderer, then removes obj and its related
    /// entries from the selection and picks a new lastSelectedObject.
    /// </summary>
    public virtual void deselectObject(UnityEngine.Transform obj)
    {
        float originalAlpha = 0;
        // obj is restored in the same way as in deselectChildren, with the saved alpha reapplied.
        if (obj.renderer != null)
        {
            foreach (UnityEngine.Material mat in obj.renderer.materials)
            {
                originalAlpha = mat.color.a;
                mat.color = mat.GetColor("_OrigColor");
                if (obj.tag == "transObject")
                {
                    mat.SetColor("_Emission", this.emissiveDefaultColor);
                }
                else
                {
                    mat.SetColor("_Emission", this.emissiveOffColor);
                }
                UnityEngine.Color restoredColor = mat.color;
                restoredColor.a = originalAlpha;
                mat.color = restoredColor;
            }
        }
        else
        {
            // Containers are untinted through their descendants, which also resets those
            // descendants' selectionHash entries to 0.
            this.deselectChildren(obj);
        }
        UnityEngine.GameObject tmpObj = null;
        int i = default(int);
        // The loop removes entries equal to obj and entries for which
        // utilityFunctionsReference.isAncestor accepts the entry's transform with obj, which
        // covers descendants added by highlightChildren.
        for (i = 0; i < this.selectedObjects.length; i++)
        {
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetTypeOf(this.selectedObjects[i]), typeof(UnityEngine.GameObject)))
            {
                tmpObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[i], typeof(UnityEngine.GameObject))));
            }
            else
            {
                if ((this.selectedObjects[i] as UnityEngine.Transform).gameObject != null)
                {
                    tmpObj = (this.selectedObjects[i] as UnityEngine.Transform).gameObject;
                }
            }
            if (tmpObj == obj.gameObject || this.utilityFunctionsReference.isAncestor(tmpObj.transform, obj))
            {
                // The decrement after splice re-examines the same index, which now holds the next
                // element. For example, removing B from [A, B, C] at i = 1 shifts C into slot 1, i
                // becomes 0, and the loop increment brings it back to 1.
                this.selectedObjects.splice(i, 1, new object[0]);
                i--;
            }
        }
        // Only obj's own hash entry is reset here; descendants were reset inside deselectChildren
        // when obj had no renderer.
        this.timelineManagerFunctionsReference.selectionHash[obj.transform.GetInstanceID()] = 0;
        // This walks from the end toward index 0 and stops at the first entry with a renderer.
        // With entries [M1, G], where G has none, it settles on M1.
        int arrLen = this.selectedObjects.length;
        if (arrLen >= 1)
        {
            this.lastSelectedObject = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[arrLen - 1], typeof(UnityEngine.GameObject))));
            while (this.lastSelectedObject.renderer == null && arrLen >= 1)
            {
                arrLen--;
                this.lastSelectedObject = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[arrLen], typeof(UnityEngine.GameObject))));
            }
        }
        // If no remaining entry has a renderer, the walk ends on index 0 without one, and this
        // check sets lastSelectedObject to null.
        if (this.selectedObjects.length == 0 || this.lastSelectedObject.renderer == null)
        {
            this.lastSelectedObject = null;
        }
        this.aMuscleIsSelected = this.checkForMusclesInSelections();
    }
    
    /// <summary>
    /// Deselects by numeric ID, always through xmlFunctionsReference's table whatever the animation
    /// mode, and prefers an enabled duplicate registered under the same ID.
    /// </summary>
    public virtual void deselectObjectByID(string inValue)
    {
        float originalAlpha = 0;
        int inInt = UnityBuiltins.parseInt(inValue);
        // The table lookup and the duplicate lookup both use the same parsed integer.
        UnityEngine.GameObject sentObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.xmlFunctionsReference.gamObjHash[inInt], typeof(UnityEngine.GameObject))));
        UnityEngine.GameObject tmpDup = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.duplicateObjects[inInt], typeof(UnityEngine.GameObject))));
        if (tmpDup != null && tmpDup.transform.renderer.enabled)
        {
            sentObj = tmpDup;
        }
        // An ID missing from the table leaves sentObj null, so nothing is untinted or removed.
        if (sentObj != null && sentObj.renderer != null)
        {
            foreach (UnityEngine.Material mat in sentObj.renderer.materials)
            {
                originalAlpha = mat.color.a;
                mat.color = mat.GetColor("_OrigColor");
                if (sentObj.tag == "transObject")
                {
                    mat.SetColor("_Emission", this.emissiveDefaultColor);
                }
                else
                {
                    mat.SetColor("_Emission", this.emissiveOffColor);
                }
                UnityEngine.Color restoredColor = mat.color;
                restoredColor.a = originalAlpha;
                mat.color = restoredColor;
            }
        }
        else if (sentObj != null && sentObj.transform != null)
        {
            this.deselectChildren(sentObj.transform);
        }
        int i = default(int);
        // Removal works as in deselectObject; entries are compared with sentObj itself and,
        // through isAncestor, with sentObj's transform.
        for (i = 0; i < this.selectedObjects.length; i++)
        {
            UnityEngine.GameObject tmpObj = null;
            if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetTypeOf(this.selectedObjects[i]), typeof(UnityEngine.GameObject)))
            {
                tmpObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[i], typeof(UnityEngine.GameObject))));
            }
            else
            {
                if ((this.selectedObjects[i] as UnityEngine.Transform).gameObject != null)
                {
                    tmpObj = (this.selectedObjects[i] as UnityEngine.Transform).gameObject;
                }
            }
            // The null check stops isAncestor from being called with a missing object when the ID
            // was not found.
            if (tmpObj == sentObj || (sentObj != null && this.utilityFunctionsReference.isAncestor(tmpObj.transform, sentObj.transform)))
            {
                this.selectedObjects.splice(i, 1, new object[0]);
                i--;
            }
        }
        // The new lastSelectedObject is chosen the same way as in deselectObject.
        int arrLen = this.selectedObjects.length;
        if (arrLen >= 1)
        {
            this.lastSelectedObject = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[arrLen - 1], typeof(UnityEngine.GameObject))));
            while (this.lastSelectedObject.renderer == null && arrLen >= 1)
            {
                arrLen--;
                this.lastSelectedObject = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.selectedObjects[arrLen], typeof(UnityEngine.GameObject))));
            }
        }
        if (this.selectedObjects.length == 0 || this.lastSelectedObject.renderer == null)
        {
            this.lastSelectedObject = null;
        }
        this.aMuscleIsSelected = this.checkForMusclesInSelections();
    }
    
    /// <summary>
    /// Toggles selection of a whole subtree rooted at obj. Clicking it again deselects it, unless
    /// the camera is animating or the click is a double-click, in which case it is selected again.
    /// </summary>
    public virtual void selectParent(UnityEngine.Transform obj)
    {
        bool alreadySelected = false;
        int i = default(int);
        // Matches only entries that are this exact Transform, which is the form selectParent
        // stores, so a GameObject entry for the same object is not found.
        for (i = 0; i < this.selectedObjects.length; i++)
        {
            if (RuntimeServices.EqualityOperator(this.selectedObjects[i], obj))
            {
                alreadySelected = true;
            }
        }
        // A double-click or an animating camera always leads to the select branch, even when obj
        // is already selected.
        if (alreadySelected && this.cameraFunctionsReference.animating == false && this.mainScriptReference.dblClick == false)
        {
            this.deselectObject(obj);
        }
        else
        {
            // Without shift or double-click the new subtree replaces the current selection, and
            // selectionHash is replaced with an empty table.
            if (this.mainScriptReference.dblClick == false && this.mainScriptReference.shiftDown == false)
            {
                this.deselectAll("placeholder");
                this.timelineManagerFunctionsReference.selectionHash = null;
                this.timelineManagerFunctionsReference.selectionHash = new System.Collections.Hashtable();
            }
            // obj is stored as a Transform, which is why the deselect loops accept Transform
            // entries.
            this.selectedObjects[this.selectedObjects.length] = obj.transform;
            // This runs before highlightChildren appends the descendants, so at this point it
            // checks only obj's name and the entries stored earlier.
            this.aMuscleIsSelected = this.checkForMusclesInSelections();
            // obj and every descendant are marked 1 in selectionHash, while highlightChildren
            // below tints them.
            this.timelineManagerFunctionsReference.selectionHash[obj.transform.GetInstanceID()] = 1;
            this.addChildrenToHash(obj.transform);
            this.highlightChildren(obj);
            // Set after highlightChildren, so obj wins even when it has no renderer.
            this.lastSelectedObject = obj.gameObject;
        }
    }
    
    /// <summary>
    /// Marks every descendant of obj, at any depth, as 1 in selectionHash. obj itself is not
    /// marked; the caller marks it.
    /// </summary>
    public virtual void addChildrenToHash(UnityEngine.Transform obj)
    {
        UnityEngine.Transform child = default(UnityEngine.Transform);
        System.Collections.IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(obj);
        while (childEnumerator.MoveNext())
        {
            object currentChild = childEnumerator.Current;
            if (!(currentChild is UnityEngine.Transform))
            {
                currentChild = Boo.Lang.Runtime.RuntimeServices.Coerce(currentChild, typeof(UnityEngine.Transform));
            }
            child = ((UnityEngine.Transform)(currentChild));
            this.timelineManagerFunctionsReference.selectionHash[child.GetInstanceID()] = 1;
            UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
            // Recursion happens only for children that have children, so leaves are marked once
            // and not entered.
            if (child.childCount != 0)
            {
                this.addChildrenToHash(child);
                UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
            }
        }
    }
    
    /// <summary>
    /// Selects every leaf below obj that is reached only through children whose names start with
    /// "^". A child without that prefix is skipped together with its whole subtree.
    /// </summary>
    public virtual void bubbleSelect(UnityEngine.Transform obj)
    {
        UnityEngine.Transform child = default(UnityEngine.Transform);
        System.Collections.IEnumerator childEnumerator = UnityRuntimeServices.GetEnumerator(obj);
        while (childEnumerator.MoveNext())
        {
            object currentChild = childEnumerator.Current;
            if (!(currentChild is UnityEngine.Transform))
            {
                currentChild = Boo.Lang.Runtime.RuntimeServices.Coerce(currentChild, typeof(UnityEngine.Transform));
            }
            child = ((UnityEngine.Transform)(currentChild));
            // The prefix has to be at position 0; "^" appearing later in a name does not count.
            if (child.name.IndexOf("^") == 0)
            {
                // Leaves are selected and marked 1 in selectionHash; rightMouseDownSavePosition is
                // raised just before selectObject.
                if (child.childCount == 0)
                {
                    this.lastSelectedObject = child.gameObject;
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
                    this.selectedObjects[this.selectedObjects.length] = this.lastSelectedObject;
                    this.mainScriptReference.rightMouseDownSavePosition = true;
                    this.selectObject(child.gameObject);
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
                    this.timelineManagerFunctionsReference.selectionHash[child.GetInstanceID()] = 1;
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
                }
                else
                {
                    // A "^" node with children is only a path; its own GameObject is not selected.
                    this.bubbleSelect(child);
                    UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, child);
                }
            }
        }
    }
    
    /// <summary>
    /// Handles a selection click. It looks up the clicked object through the current colour key,
    /// sends pin hits to the pin manager, and climbs "^" prefixes to the object that should be
    /// selected. Then it selects, toggles or clears according to the shift, pDown and override
    /// flags.
    /// </summary>
    public virtual void selectEvent()
    {
        // Nothing happens while checkTouch(false) reports true, while two or more touches are
        // active, or when a pin was already picked.
        if (this.refMan.guiController().checkTouch(false) == false && this.mobileControlFunctionsReference.totalTouches < 2 && this.refMan.pinManager().pickedAPin == false)
        {
            UnityEngine.GameObject tmpObj = null;
            UnityEngine.GameObject hitObj = null;
            // Animation mode resolves colour keys through its own colorsHash instead of the main
            // script's colorHash.
            if (this.refMan.animationMan().animationModeIsOn())
            {
                hitObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.refMan.animationMan().colorsHash[this.keyboardMouseFunctionsReference.currentKey], typeof(UnityEngine.GameObject))));
            }
            else
            {
                hitObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.colorHash[this.keyboardMouseFunctionsReference.currentKey], typeof(UnityEngine.GameObject))));
            }
            tmpObj = hitObj;
            // Any object with "Pin" anywhere in its name goes to the pin manager, and nothing else
            // in the selection changes.
            if (hitObj != null && hitObj.name.IndexOf("Pin") != - 1)
            {
                this.refMan.pinManager().selectPinEvent(hitObj);
            }
            else
            {
                // Any other click first clears pin selections, even when it hits nothing.
                this.refMan.pinManager().deselectPins();
                if (hitObj != null)
                {
                    int iterations = default(int);
                    string objName = tmpObj.transform.name;
                    // Each leading "^" in the name moves tmpObj one level up the hierarchy,
                    // stopping at the root. For example, "^^Femur" climbs two parents, and a name
                    // with no "^" leaves tmpObj equal to hitObj.
                    for (iterations = 0; objName.IndexOf("^") == 0; objName = objName.Substring(1))
                    {
                        iterations++;
                    }
                    for (; iterations > 0 && tmpObj.transform.parent != null; tmpObj = tmpObj.transform.parent.gameObject, iterations--)
                    {
                    }
                }
                // Clicks on the GUI, the joystick or the wheel skip selection and only reset
                // mouseDownOnBody.
                if (this.mainScriptReference.mouseClickOverGUI == false && this.guiFunctionsReference.joystickClicked == false && this.guiFunctionsReference.wheelClicked == false)
                {
                    if (hitObj != null)
                    {
                        UnityEngine.GameObject go = hitObj;
                        // pDown selects a parent subtree only when no "^" climb happened; a
                        // climbed hit falls through to the renderer branch.
                        if (this.mainScriptReference.pDown && tmpObj == hitObj)
                        {
                            // Three levels up is compared with "Body". For a chain Body > A > B >
                            // hit, the great-grandparent is Body, so A is selected; otherwise the
                            // hit's direct parent B is.
                            if (go.transform.parent.parent.parent.name == "Body")
                            {
                                this.selectParent(go.transform.parent.parent);
                            }
                            else
                            {
                                this.selectParent(go.transform.parent);
                            }
                        }
                        else if (go.renderer)
                        {
                            // The stored original colour takes the current alpha so that only RGB
                            // differences decide whether the object counts as already tinted.
                            UnityEngine.Color originalColor = go.renderer.material.GetColor("_OrigColor");
                            originalColor.a = go.renderer.material.color.a;
                            UnityEngine.Color currentColor = go.renderer.material.color;
                            // A changed colour means the object is already selected: shift removes
                            // just this object, and a plain click clears everything and resets
                            // selectionHash.
                            if (currentColor != originalColor && !this.selectionOverride)
                            {
                                if (this.mainScriptReference.shiftDown)
                                {
                                    this.deselectObject(go.transform);
                                }
                                else
                                {
                                    this.deselectAll("placeholder");
                                    this.timelineManagerFunctionsReference.selectionHash = null;
                                    this.timelineManagerFunctionsReference.selectionHash = new System.Collections.Hashtable();
                                }
                            }
                            else
                            {
                                // An untinted object is selected. Without shift it first replaces
                                // the existing selection, and selectionHash is reset with it.
                                if (this.selectedObjects.length > 0 && this.mainScriptReference.shiftDown == false)
                                {
                                    this.deselectAll("placeholder");
                                    this.timelineManagerFunctionsReference.selectionHash = null;
                                    this.timelineManagerFunctionsReference.selectionHash = new System.Collections.Hashtable();
                                }
                                // tmpObj may be an ancestor reached by the "^" climb, so the
                                // stored object can differ from the one clicked.
                                this.lastSelectedObject = tmpObj;
                                this.mainScriptReference.rightMouseDownSavePosition = true;
                                UnityEngine.Transform selectedTransform = this.lastSelectedObject.transform;
                                this.selectObject(this.lastSelectedObject);
                                // Only the selected object's own transform is marked 1 here, not
                                // its descendants.
                                this.timelineManagerFunctionsReference.selectionHash[selectedTransform.GetInstanceID()] = 1;
                            }
                        }
                    }
                    else
                    {
                        // A click on empty space clears the tint only without shift, but
                        // selectionHash is reset in both cases.
                        if (this.mainScriptReference.shiftDown == false)
                        {
                            this.deselectAll("placeholder");
                        }
                        this.mainScriptReference.mouseDownOnBody = false;
                        this.timelineManagerFunctionsReference.selectionHash = null;
                        this.timelineManagerFunctionsReference.selectionHash = new System.Collections.Hashtable();
                    }
                }
                else
                {
                    // mouseDownOnBody is cleared whenever the click lands on the GUI, joystick or
                    // wheel.
                    this.mainScriptReference.mouseDownOnBody = false;
                }
            }
        }
    }
    
    /// <summary>
    /// An older click handler with no touch, pin or animation-mode checks. A hit whose name starts
    /// with "^" selects the "^"-prefixed leaves under the ancestor it climbs to, and a plain hit
    /// works like selectEvent. Unlike selectEvent, it never writes selectionHash directly.
    /// </summary>
    public virtual void selectEventOldSiblings()
    {
        UnityEngine.GameObject tmpObj = null;
        // This lookup always uses the main script's colorHash.
        UnityEngine.GameObject hitObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(this.mainScriptReference.colorHash[this.keyboardMouseFunctionsReference.currentKey], typeof(UnityEngine.GameObject))));
        tmpObj = hitObj;
        if (hitObj != null)
        {
            int iterations = default(int);
            string objName = tmpObj.transform.name;
            for (iterations = 0; objName.IndexOf("^") == 0; objName = objName.Substring(1))
            {
                iterations++;
            }
            for (; iterations > 0 && tmpObj.transform.parent != null; tmpObj = tmpObj.transform.parent.gameObject, iterations--)
            {
            }
        }
        // tmpObj differs from hitObj only when the name had a "^" prefix and the climb moved up
        // at least one level.
        if (tmpObj != hitObj)
        {
            // The clicked object's tint decides the action. A tinted hit is deselected, either
            // through its climbed ancestor with shift or by clearing everything without it.
            UnityEngine.Color originalColor = hitObj.renderer.material.GetColor("_OrigColor");
            originalColor.a = hitObj.renderer.material.color.a;
            if (hitObj.renderer.material.color != originalColor)
            {
                if (this.mainScriptReference.shiftDown)
                {
                    this.deselectObject(tmpObj.transform);
                }
                else
                {
                    this.deselectAll("placeholder");
                }
            }
            else
            {
                // An untinted hit replaces the selection unless shift is held, then bubbleSelect
                // selects the leaves reachable through "^"-prefixed children of the ancestor.
                if (this.selectedObjects.length > 0 && this.mainScriptReference.shiftDown == false)
                {
                    this.deselectAll("placeholder");
                }
                // An ancestor with no children selects nothing.
                if (tmpObj.transform.childCount > 0)
                {
                    this.bubbleSelect(tmpObj.transform);
                }
            }
        }
        else
        {
            // Unclimbed hits follow the same GUI, joystick and wheel gate as selectEvent.
            if (this.mainScriptReference.mouseClickOverGUI == false && this.guiFunctionsReference.joystickClicked == false && this.guiFunctionsReference.wheelClicked == false)
            {
                if (hitObj != null)
                {
                    UnityEngine.GameObject go = hitObj;
                    // pDown here selects the parent subtree with no climb check, using the same
                    // "Body" test as selectEvent.
                    if (this.mainScriptReference.pDown)
                    {
                        if (go.transform.parent.parent.parent.name == "Body")
                        {
                            this.selectParent(go.transform.parent.parent);
                        }
                        else
                        {
                            this.selectParent(go.transform.parent);
                        }
                    }
                    else
                    {
                        // This branch has no selectionOverride check, so a tinted object is always
                        // deselected or cleared.
                        UnityEngine.Color originalColor = go.renderer.material.GetColor("_OrigColor");
                        originalColor.a = go.renderer.material.color.a;
                        if (go.renderer.material.color != originalColor)
                        {
                            if (this.mainScriptReference.shiftDown)
                            {
                                this.deselectObject(go.transform);
                            }
                            else
                            {
                                this.deselectAll("placeholder");
                            }
                        }
                        else
                        {
                            if (this.selectedObjects.length > 0 && this.mainScriptReference.shiftDown == false)
                            {
                                this.deselectAll("placeholder");
                            }
                            // rightMouseDownSavePosition is raised before the object is tinted, as
                            // in bubbleSelect.
                            this.lastSelectedObject = go;
                            this.selectedObjects[this.selectedObjects.length] = this.lastSelectedObject;
                            this.mainScriptReference.rightMouseDownSavePosition = true;
                            this.selectObject(go);
                        }
                    }
                }
                else
                {
                    if (this.mainScriptReference.shiftDown == false)
                    {
                        this.deselectAll("placeholder");
                    }
                    this.mainScriptReference.mouseDownOnBody = false;
                }
            }
            else
            {
                this.mainScriptReference.mouseDownOnBody = false;
            }
        }
    }
}
