/*
 * Holds serializable data for an animation entry and its list of subviews, each with a camera
 * position, faded-anatomy string and optional thumbnail. Thumbnails are loaded on demand from
 * Resources by entry ID and subview index, then cleared before Unity unloads unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActionAnimationObject
{
    public string timeline, name, uID, fileName, pointcache, region;
    public List<ActionSubview> subviews;

    public ActionAnimationObject(string newTimeline, string newName, string newUID, string newFileName, string newRegion, string newPointcache)
    {
        this.timeline = newTimeline;
        this.name = newName;
        this.uID = newUID;
        this.fileName = newFileName;
        this.region = newRegion;
        this.pointcache = newPointcache;
        // Starts empty; a subview's position in this list sets its thumbnail index.
        this.subviews = new List<ActionSubview>();
    }

    public virtual void loadThumbnails()
    {
      for(var v = 0; v < subviews.Count; v++){
        // For uID "abc" and index 2 the path is "subview_thumbnails/abcsub2"; a missing or
        // non-texture asset yields null.
        subviews[v].thumbnail = (Resources.Load("subview_thumbnails/" + uID + "sub" + v) as Texture2D);
      }
    }

    public virtual void unloadThumbnails()
    {
        for (var v = 0; v < subviews.Count; v++)
        {
            subviews[v].thumbnail = null;
        }
        // References are cleared first because UnloadUnusedAssets keeps assets that are still
        // referenced.
        Resources.UnloadUnusedAssets();
    }
}

[Serializable]
public class ActionSubview {
    public string cameraPos, fadedAnatomy, subviewName;
    public Texture2D thumbnail;

    public ActionSubview(string newCam, string newFaded)
    {
        this.cameraPos = newCam;
        this.fadedAnatomy = newFaded;
        this.subviewName = string.Empty;
        this.thumbnail = null;
    } 
}
