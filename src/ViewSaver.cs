/*
 * Keeps a list of named views in PlayerPrefs, each one a name plus a timeline string that records
 * camera values and which scene objects are hidden or transparent. Awake finds the
 * ReferenceManager and loads the list. makeNewView and replaceView call generateTimeline, which
 * writes a camera entry and then walks the "component" hierarchy, adding an entry for each hidden
 * or transparent object. Every edit ends with saveCurrentViewsList, which rewrites the count key
 * and every slot. The timelineStr field is shared: generateTimeline resets it and the recursive
 * checkObjectVisibility appends to it, so calling checkObjectVisibility on its own adds to the
 * previous timeline.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Holds the views in memory in viewList; after each save, list positions match the PlayerPrefs
/// slot numbers.
/// </summary>
[System.Serializable]
public class ViewSaver : MonoBehaviour{
  /// <summary>
  /// The view count is stored as a string, not an int, and is always read with GetString and
  /// int.Parse.
  /// </summary>
  private string  viewsNumberKey = "_numberCustomViews";
  /// <summary>
  /// Each slot key is this prefix plus the index, so slot 2 is "_customViewNumber2".
  /// </summary>
  private string  viewPrefix = "_customViewNumber"; 
  
  /// <summary>
  /// Set in Awake; generateTimeline reads the camera values through it, so no timeline can be built
  /// before Awake has run.
  /// </summary>
  private ReferenceManager refMan;
  
  /// <summary>
  /// Holds only the most recent timeline; it is rebuilt from empty on every generateTimeline call.
  /// </summary>
  private string  timelineStr;
  /// <summary>
  /// This stays null until loadCustomViewList runs, and every edit method indexes into it or adds
  /// to it.
  /// </summary>
  private List<CustomView>  viewList;
  public virtual void Awake(){
    // refMan must be assigned before loadCustomViewList. Find returns null when no object is named
    // "RefMan", and the GetComponent call then throws.
    refMan = (ReferenceManager)GameObject.Find("RefMan").GetComponent("ReferenceManager");
    loadCustomViewList();
  }
  
  /// <summary>
  /// Sample data: overwrites slots 0 to 2 and sets the count to 3, so any saved views in those
  /// slots are replaced and views stored past index 2 are no longer loaded.
  /// </summary>
  public virtual void preloadTestData(){
    // The count is written as a string to match how loadCustomViewList and saveCurrentViewsList
    // read it back.
    PlayerPrefs.SetString(viewsNumberKey, "3");
    PlayerPrefs.SetString(viewPrefix+"0", "Test View 1" + "$" + "{0|1|cameraMove|-0.2695185|2.30782|-0.4909938|24.19547|13.63763|7.54882}{0||disableRender|Abdomen#dummy~10001}{0||disableRender|Back#dummy~100048}{0||disableRender|Auricularis anterior, L#~100042}{0||disableRender|Auricularis posterior, L#~100044}{0||disableRender|Auricularis superior, L#~100046}{0||disableRender|Corrugator supercilii, L#~100073}{0||disableRender|Depressor anguli oris (triangularis), L#~100089}{0||disableRender|Depressor labii inferioris, L#~100091}{0||disableRender|Depressor septi, L#~100093}{0||disableRender|Depressor supercilii, L#~100095}{0||disableRender|Levator anguli oris, L#~1000238}{0||disableRender|Levator labii superioris alaeque nasi, L#~1000242}{0||disableRender|Levator labii superioris, L#~1000244}{0||disableRender|Mentalis, L#~1000274}{0||disableRender|Nasalis, alar portion, L#~1000279}{0||disableRender|Nasalis, transverse portion, L#~1000281}{0||disableRender|Occipitofrontalis (epicranius), L#~1000458}{0||disableRender|Orbicularis oculi, L#~1000296}{0||disableRender|Platysma, L#~1000320}{0||disableRender|Procerus, L#~1000330}{0||disableRender|Risorius, L#~1000356}{0||disableRender|Zygomaticus major, L#~1000453}{0||disableRender|Zygomaticus minor, L#~1000455}{0||disableRender|Auricularis anterior, R#~100043}{0||disableRender|Auricularis posterior, R#~100045}{0||disableRender|Auricularis superior, R#~100047}{0||disableRender|Corrugator supercilii, R#~100074}{0||disableRender|Depressor anguli oris (triangularis), R#~100090}{0||disableRender|Depressor labii inferioris, R#~100092}{0||disableRender|Depressor septi, R#~100094}{0||disableRender|Depressor supercilii, R#~100096}{0||disableRender|Levator anguli oris, R#~1000239}{0||disableRender|Levator labii superioris alaeque nasi, R#~1000243}{0||disableRender|Levator labii superioris, R#~1000245}{0||disableRender|Mentalis, R#~1000275}{0||disableRender|Nasalis, alar portion, R#~1000280}{0||disableRender|Nasalis, transverse portion, R#~1000282}{0||disableRender|Occipitofrontalis (epicranius), R#dummy~1000457}{0||disableRender|Orbicularis oculi, R#~1000297}{0||disableRender|Platysma, R#~1000321}{0||disableRender|Procerus, R#~1000331}{0||disableRender|Risorius, R#~1000357}{0||disableRender|Zygomaticus major, R#~1000454}{0||disableRender|Zygomaticus minor, R#~1000456}{0||disableRender|Orbicularis oris#~1000298}{0||disableRender|Extraocular#dummy~1000551}{0||disableRender|Laryngeal muscles#~1000532}{0||disableRender|Mastication#dummy~1000267}{0||disableRender|Tongue#dummy~1000431}{0||disableRender|Hip and gluteal region#dummy~1000201}{0||disableRender|Lower extremity#dummy~1000250}{0||disableRender|Neck#dummy~1000283}{0||disableRender|Pelvis#dummy~1000313}{0||disableRender|Shoulder girdle#dummy~1000378}{0||disableRender|Thorax#dummy~1000422}{0||disableRender|Upper limb#dummy~1000446}{0||disableRender|Foramina (occipital)#dummy~001122}{0||disableRender|Foramina (temporal), L#dummy~001102}{0||disableRender|Foramina (temporal), R#dummy~001112}{0||disableRender|Appendicular#dummy~000756}{0||disableRender|Laryngeal skeleton#dummy~001175}{0||disableRender|Hyoid (os hyoideum, lingual bone)#~001018}{0||disableRender|Thoracic cage#dummy~001160}{0||disableRender|Vertebral column#dummy~001191}");
    PlayerPrefs.SetString(viewPrefix+"1", "Test View 2" + "$" + "{0|1|cameraMove|-0.2695185|2.30782|-0.4909938|24.19547|13.63763|7.54882}{0||disableRender|Abdomen#dummy~10001}{0||disableRender|Back#dummy~100048}{0||disableRender|Auricularis anterior, L#~100042}{0||disableRender|Auricularis posterior, L#~100044}{0||disableRender|Auricularis superior, L#~100046}{0||disableRender|Corrugator supercilii, L#~100073}{0||disableRender|Depressor anguli oris (triangularis), L#~100089}{0||disableRender|Depressor labii inferioris, L#~100091}{0||disableRender|Depressor septi, L#~100093}{0||disableRender|Depressor supercilii, L#~100095}{0||disableRender|Levator anguli oris, L#~1000238}{0||disableRender|Levator labii superioris alaeque nasi, L#~1000242}{0||disableRender|Levator labii superioris, L#~1000244}{0||disableRender|Mentalis, L#~1000274}{0||disableRender|Nasalis, alar portion, L#~1000279}{0||disableRender|Nasalis, transverse portion, L#~1000281}{0||disableRender|Occipitofrontalis (epicranius), L#~1000458}{0||disableRender|Orbicularis oculi, L#~1000296}{0||disableRender|Platysma, L#~1000320}{0||disableRender|Procerus, L#~1000330}{0||disableRender|Risorius, L#~1000356}{0||disableRender|Zygomaticus major, L#~1000453}{0||disableRender|Zygomaticus minor, L#~1000455}{0||disableRender|Auricularis anterior, R#~100043}{0||disableRender|Auricularis posterior, R#~100045}{0||disableRender|Auricularis superior, R#~100047}{0||disableRender|Corrugator supercilii, R#~100074}{0||disableRender|Depressor anguli oris (triangularis), R#~100090}{0||disableRender|Depressor labii inferioris, R#~100092}{0||disableRender|Depressor septi, R#~100094}{0||disableRender|Depressor supercilii, R#~100096}{0||disableRender|Levator anguli oris, R#~1000239}{0||disableRender|Levator labii superioris alaeque nasi, R#~1000243}{0||disableRender|Levator labii superioris, R#~1000245}{0||disableRender|Mentalis, R#~1000275}{0||disableRender|Nasalis, alar portion, R#~1000280}{0||disableRender|Nasalis, transverse portion, R#~1000282}{0||disableRender|Occipitofrontalis (epicranius), R#dummy~1000457}{0||disableRender|Orbicularis oculi, R#~1000297}{0||disableRender|Platysma, R#~1000321}{0||disableRender|Procerus, R#~1000331}{0||disableRender|Risorius, R#~1000357}{0||disableRender|Zygomaticus major, R#~1000454}{0||disableRender|Zygomaticus minor, R#~1000456}{0||disableRender|Orbicularis oris#~1000298}{0||disableRender|Extraocular#dummy~1000551}{0||disableRender|Laryngeal muscles#~1000532}{0||disableRender|Mastication#dummy~1000267}{0||disableRender|Tongue#dummy~1000431}{0||disableRender|Hip and gluteal region#dummy~1000201}{0||disableRender|Lower extremity#dummy~1000250}{0||disableRender|Neck#dummy~1000283}{0||disableRender|Pelvis#dummy~1000313}{0||disableRender|Shoulder girdle#dummy~1000378}{0||disableRender|Thorax#dummy~1000422}{0||disableRender|Upper limb#dummy~1000446}{0||disableRender|Foramina (occipital)#dummy~001122}{0||disableRender|Foramina (temporal), L#dummy~001102}{0||disableRender|Foramina (temporal), R#dummy~001112}{0||disableRender|Appendicular#dummy~000756}{0||disableRender|Laryngeal skeleton#dummy~001175}{0||disableRender|Hyoid (os hyoideum, lingual bone)#~001018}{0||disableRender|Thoracic cage#dummy~001160}{0||disableRender|Vertebral column#dummy~001191}");
    PlayerPrefs.SetString(viewPrefix+"2", "Test View 3" + "$" + "{0|1|cameraMove|-0.2695185|2.30782|-0.4909938|24.19547|13.63763|7.54882}{0||disableRender|Abdomen#dummy~10001}{0||disableRender|Back#dummy~100048}{0||disableRender|Auricularis anterior, L#~100042}{0||disableRender|Auricularis posterior, L#~100044}{0||disableRender|Auricularis superior, L#~100046}{0||disableRender|Corrugator supercilii, L#~100073}{0||disableRender|Depressor anguli oris (triangularis), L#~100089}{0||disableRender|Depressor labii inferioris, L#~100091}{0||disableRender|Depressor septi, L#~100093}{0||disableRender|Depressor supercilii, L#~100095}{0||disableRender|Levator anguli oris, L#~1000238}{0||disableRender|Levator labii superioris alaeque nasi, L#~1000242}{0||disableRender|Levator labii superioris, L#~1000244}{0||disableRender|Mentalis, L#~1000274}{0||disableRender|Nasalis, alar portion, L#~1000279}{0||disableRender|Nasalis, transverse portion, L#~1000281}{0||disableRender|Occipitofrontalis (epicranius), L#~1000458}{0||disableRender|Orbicularis oculi, L#~1000296}{0||disableRender|Platysma, L#~1000320}{0||disableRender|Procerus, L#~1000330}{0||disableRender|Risorius, L#~1000356}{0||disableRender|Zygomaticus major, L#~1000453}{0||disableRender|Zygomaticus minor, L#~1000455}{0||disableRender|Auricularis anterior, R#~100043}{0||disableRender|Auricularis posterior, R#~100045}{0||disableRender|Auricularis superior, R#~100047}{0||disableRender|Corrugator supercilii, R#~100074}{0||disableRender|Depressor anguli oris (triangularis), R#~100090}{0||disableRender|Depressor labii inferioris, R#~100092}{0||disableRender|Depressor septi, R#~100094}{0||disableRender|Depressor supercilii, R#~100096}{0||disableRender|Levator anguli oris, R#~1000239}{0||disableRender|Levator labii superioris alaeque nasi, R#~1000243}{0||disableRender|Levator labii superioris, R#~1000245}{0||disableRender|Mentalis, R#~1000275}{0||disableRender|Nasalis, alar portion, R#~1000280}{0||disableRender|Nasalis, transverse portion, R#~1000282}{0||disableRender|Occipitofrontalis (epicranius), R#dummy~1000457}{0||disableRender|Orbicularis oculi, R#~1000297}{0||disableRender|Platysma, R#~1000321}{0||disableRender|Procerus, R#~1000331}{0||disableRender|Risorius, R#~1000357}{0||disableRender|Zygomaticus major, R#~1000454}{0||disableRender|Zygomaticus minor, R#~1000456}{0||disableRender|Orbicularis oris#~1000298}{0||disableRender|Extraocular#dummy~1000551}{0||disableRender|Laryngeal muscles#~1000532}{0||disableRender|Mastication#dummy~1000267}{0||disableRender|Tongue#dummy~1000431}{0||disableRender|Hip and gluteal region#dummy~1000201}{0||disableRender|Lower extremity#dummy~1000250}{0||disableRender|Neck#dummy~1000283}{0||disableRender|Pelvis#dummy~1000313}{0||disableRender|Shoulder girdle#dummy~1000378}{0||disableRender|Thorax#dummy~1000422}{0||disableRender|Upper limb#dummy~1000446}{0||disableRender|Foramina (occipital)#dummy~001122}{0||disableRender|Foramina (temporal), L#dummy~001102}{0||disableRender|Foramina (temporal), R#dummy~001112}{0||disableRender|Appendicular#dummy~000756}{0||disableRender|Laryngeal skeleton#dummy~001175}{0||disableRender|Hyoid (os hyoideum, lingual bone)#~001018}{0||disableRender|Thoracic cage#dummy~001160}{0||disableRender|Vertebral column#dummy~001191}");
  }
  
/***
*READ/WRITE Functions
***/

// pulls all the views from the registry and builds the viewList correspondingly
// builds the list from scratch : if something exists in the list, but is not present in 
// the registry, it will not be displayed
public virtual void loadCustomViewList(){
  // A missing count key gives "0" and an empty list. A stored count that is not an integer makes
  // int.Parse throw a FormatException.
  int  viewsNumber = int.Parse(PlayerPrefs.GetString(viewsNumberKey, "0"));
  // A new list replaces the old one, so views added in memory but never saved are dropped.
  viewList = new List<CustomView>();
  if (viewsNumber > 0){
    string  viewStr = null;
    string  viewName = null;
    string  viewTimeline = null;
    for (int i = 0; i < viewsNumber; i++){
      //get string
      viewStr = PlayerPrefs.GetString(viewPrefix + i, String.Empty);
      //only if the string isn't empty, it will be added to the list
      //when storing the strings with a key, unset keys will return the default value
      //specified as second parameter. thereforce if there's not enough strings in the registry
      //while parsing through but they weren't actually deleted in the registry, the keys will
      //spit out empty strings. Also viewNumberKey could be falsely set.
      if (viewStr != String.Empty){
        //divide the string into name and timeline
        int  splitterIndex = viewStr.LastIndexOf("$");
        // Entries with no "$" are skipped, as are empty slots, so the list can hold fewer views
        // than the count and positions can shift. With a count of 3 and slot 1 empty, slot 0
        // becomes index 0 and slot 2 becomes index 1.
        if (splitterIndex > -1){
          viewName = viewStr.Substring(0, splitterIndex);
          // The split uses the last "$", so "A$B$C" gives the name "A$B" and the timeline "C".
          // Length minus (splitterIndex + 1) is the number of characters after the "$", which is
          // zero when "$" is the last character.
          viewTimeline = viewStr.Substring(splitterIndex + 1, (viewStr.Length - (splitterIndex + 1)));
          viewList.Add(new CustomView(viewName, viewTimeline));
        }
      }
    }
  }
}

/// <summary>
/// Rewrites storage from viewList, which also closes any gaps left at load time. After loading 2
/// views from a count of 3, a save deletes slot 2, sets the count to "2", and writes slots 0 and 1.
/// </summary>
public virtual void saveCurrentViewsList(){
  int  newLength = viewList.Count;
  int  oldLength = int.Parse(PlayerPrefs.GetString(viewsNumberKey, "0"));
  int  i;
  // When the list has shrunk, the slots from the new length up to the old count are deleted, so no
  // stale slot stays past the new count.
  if (oldLength > newLength){ //deleted entries
    for (i = newLength; i < oldLength; i++){
      PlayerPrefs.DeleteKey(viewPrefix + i);
    }
  }
  
  PlayerPrefs.SetString(viewsNumberKey, viewList.Count.ToString());
  for (i = 0; i < viewList.Count; i++){
    // Each entry is stored as name + "$" + timeline. Loading splits on the last "$", so a name
    // may itself contain "$".
    PlayerPrefs.SetString(viewPrefix + i, viewList[i].name + "$" + viewList[i].timeline);
  }
}

/***
*GENERAL FUNCTIONS
***/

public virtual void makeNewView(string newName){
  // viewList is created by loadCustomViewList, which Awake runs.
  // Building the timeline also sends it to the hosting page.
  string  newTimeline = generateTimeline();
  viewList.Add(new CustomView(newName, newTimeline));
  saveCurrentViewsList();
}

/// <summary>
/// The view keeps its position and gets a freshly generated timeline. An index outside the list
/// makes the List indexer throw an ArgumentOutOfRangeException.
/// </summary>
public virtual void replaceView(int viewIndex, string newName){
  string  newTimeline = generateTimeline();
  viewList[viewIndex] = new CustomView(newName, newTimeline);
  saveCurrentViewsList();
}

/// <summary>
/// Only the name changes; the stored timeline is kept and written back unchanged.
/// </summary>
public virtual void renameView(int viewIndex, string newName){
    viewList[viewIndex].name = newName;
    saveCurrentViewsList();
}
/// <summary>
/// Each later view moves down one index. The save then deletes the slot that held the old last
/// entry.
/// </summary>
public virtual void removeView(int viewIndex){
  viewList.RemoveAt(viewIndex);
  saveCurrentViewsList();
}

/// <summary>
/// Builds the timeline as a series of brace-wrapped, "|"-separated entries. The camera entry comes
/// first, followed by one entry for each hidden or transparent object found under "component". The
/// result is also logged and passed to the hosting page.
/// </summary>
public virtual string generateTimeline(){
  Hashtable  gamObjHash = refMan.xmlFunctions().gamObjHash;
  // The reset is needed because checkObjectVisibility only appends; without it, the entries from
  // the last call would be repeated.
  timelineStr = String.Empty;
  // The camera entry lists the pivot's x, y and z, then the camera's x, y and distance values, in
  // that order.
  timelineStr += "{0|1|cameraMove|"
    + refMan.objectInspectionCamera().pivotPosition.x + "|"
    + refMan.objectInspectionCamera().pivotPosition.y + "|"
    + refMan.objectInspectionCamera().pivotPosition.z + "|"
    + refMan.objectInspectionCamera().x + "|"
    + refMan.objectInspectionCamera().y + "|"
    + refMan.objectInspectionCamera().distance + "}";
  // The walk starts from the object named "component". If that object is not found, the timeline
  // holds only the camera entry.
  GameObject  sceneObj = GameObject.Find("component");
  if (sceneObj != null) 
    checkObjectVisibility(sceneObj);
  // Calls the JavaScript function quickviewResponse on the page hosting the player, passing the
  // finished timeline.
  Application.ExternalCall("quickviewResponse", timelineStr);
  Debug.Log(timelineStr);
  return timelineStr;
}

/// <summary>
/// The checks run in a set order: hidden group first, then transparency. An object that matches
/// either check adds one entry for itself and its children are not visited, so one entry covers the
/// whole subtree. Example: "Arm" has no renderer and two children, A (enabled renderer, tagged
/// "transObject") and B (enabled renderer, untagged). Arm is neither hidden nor transparent, so the
/// walk recurses. A adds "{0||transparent|A}". B matches nothing and has no children, so it adds
/// nothing.
/// </summary>
public virtual void checkObjectVisibility(GameObject gm){
  //hack for weird pin object that gets added to the scene for no reason
  if (gm.name.IndexOf("Pin") != -1)
    return;
  //if parent or any child has disabled renderer, group should be hidden
  if (checkGroupVisibility(gm)) //if renderer disabled - no need to check transparency
    timelineStr += "{0||disableRender|" + gm.name + "}";
  else if(checkObjectTransparency(gm)) //if transparent
    timelineStr += "{0||transparent|" + gm.name + "}";
  else if (gm.renderer != null && gm.renderer.enabled == false)
    timelineStr += "{0||disableRender|" + gm.name + "}";
  else{ // go to children
    // This is reached when some renderer in the subtree is enabled and not every part of it is
    // transparent, so each child is checked on its own.
    foreach(Transform child in gm.transform){
      checkObjectVisibility(child.gameObject);
    }
  }
}

/// <summary>
/// Returns true when no enabled renderer is reachable. An object with a disabled renderer returns
/// true without looking at its children. An enabled renderer returns false. With no renderer, the
/// result is true unless some child returns false, so an empty object with no children counts as
/// hidden.
/// </summary>
public virtual bool checkGroupVisibility(GameObject gm){
  bool  isVisible = true;
  //if parent has visible renderer
  if (gm.renderer != null && gm.renderer.enabled == true) //renderer true means object is visible
    isVisible = false;
  //else if (need to check for null because renderer component is optional)
  else if (gm.renderer == null){
    //if children have visible renderers
    foreach(Transform child in gm.transform){
      // One visible child is enough to make the result false. The loop does not stop early, but
      // the result would be the same if it did.
      if (!checkGroupVisibility(child.gameObject))
        isVisible = false;
    }
  }
  //otherwise the parent and any of the children have visible renderers
  return isVisible;
}

/// <summary>
/// Returns true when the object is tagged "transObject" or has no renderer, and every child also
/// returns true. A childless object with that tag is transparent. An untagged object with a
/// renderer returns false without its children being checked.
/// </summary>
public virtual bool checkObjectTransparency(GameObject gm){
  //if object has correct tag or no renderer
  bool  isTransparent = true;
  if(gm.tag == "transObject" || gm.renderer == null){ // go to children
      foreach(Transform child in gm.transform){
        if (!checkObjectTransparency(child.gameObject))
          isTransparent = false;
      }
  }
  else isTransparent = false;
  return isTransparent;
}

/// <summary>
/// Unity calls this every frame, but the body is empty, so all of the class's work happens in Awake
/// and the public methods.
/// </summary>
public virtual void Update(){

}
}
