/*
 * Reads a quickview index XML from Resources, sorts its entries by name, and writes them to a new
 * XML file under the data path. Start runs these three steps in order; views holds the parsed
 * entries and sortedList the ordered copy.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.IO;
using System.Security;
using System.Collections.Generic;


[System.Serializable()]
public class Alphabetizer : MonoBehaviour {
	
	public List<QuickviewObject> views;
	
	public ArrayList sortedList;
	
	// Use this for initialization
	public void  Start (){
		views = new List<QuickviewObject>();
		readQuickviews("qv_index");
		orderViews();
		writeViews("sorted_qv_index");
	}
	
	public void  readQuickviews (string fileName){
		TextAsset txt = Resources.Load("qv_files/" + fileName) as TextAsset;
		
		string nameString = "";
		
		string txtString = "";
		string idString = "";
		string extraString = "";
		string regionString = "";
		string subregionString = "";
		
		XmlTextReader reader = null;
		if(txt != null){
			
			reader = new XmlTextReader(new StringReader(txt.text));
			while(reader.Read()){
				switch(reader.NodeType) {
				case XmlNodeType.Element:
					
						// Every element is checked, but only those with a name attribute become
						// entries. Their text comes from the next node read, so an empty element
						// yields that node's value instead.
						nameString = reader.GetAttribute("name");
						idString = reader.GetAttribute("id");
						extraString = reader.GetAttribute("extra");
						regionString = reader.GetAttribute("region");
						subregionString = reader.GetAttribute("subregion");
						
						
						if(nameString != null){
							if(reader.Read()){
								
									txtString = reader.Value;

									views.Add(new QuickviewObject(txtString,nameString,idString, extraString, regionString, subregionString));
								
							}
						}

						break;
				}
			}
		}
		
		
		txt = null;
	
	}
	
	public void  orderViews (){
		
		sortedList = new ArrayList();
		
		QuickviewObject obj = null;
		int pos = 0;
		for(var i = 0; i < views.Count; i++){
			pos = 0;
			
			obj = views[i];
			

			
			// Insertion sort: pos ends one past the last sorted entry whose name compares at or
			// below the new one, so equal names keep input order. Example: sorted [Arm, Leg] plus
			// "Hand" gives pos 1, producing [Arm, Hand, Leg].
			for(var j = 0; j < sortedList.Count; j++){ 
				if(String.Compare(obj.name,(sortedList[j] as QuickviewObject).name) >= 0){
					
					pos = j + 1;
				}
			}
			
			if(pos >= sortedList.Count){
				sortedList.Add(obj);
			}else{
				sortedList.Insert(pos, obj);
			}
		}
		
	}
	
	public void  writeViews (string fileName){
		
		string filePath = Application.dataPath + "/" + fileName + ".xml";
		
		Debug.Log(filePath);
		
		
		// An existing output file is never overwritten; it must be deleted to regenerate.
		if(!File.Exists(filePath)){

			
			
			StreamWriter sr = File.CreateText(filePath);
			sr.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			sr.WriteLine("<quickviews>");
			
			QuickviewObject obj = null;
			
			
			for(var i = 0; i < sortedList.Count; i++){
				
				obj = sortedList[i] as QuickviewObject;
				
				// Every attribute and the timeline text are escaped so the output stays
				// well-formed XML.
				sr.WriteLine("<qv region=\"" + SecurityElement.Escape(obj.region) + "\" name=\"" + SecurityElement.Escape(obj.name) + "\" subregion=\"" + SecurityElement.Escape(obj.subregion) + "\" id=\"" + SecurityElement.Escape(obj.uID) + "\">" + SecurityElement.Escape(obj.timeline) + "</qv>");
			}
			
			sr.WriteLine("</quickviews>");
			
			sr.Close();
			
		}
	}
}
