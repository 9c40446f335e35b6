using System.Collections.Generic;

/// <summary>
/// One moment of a timeline: every command of the timeline string that starts at startTime. A
/// command keeps the fields that follow the start time, e.g. "{0|1|cameraMove|px|py|pz|x|y|dist}"
/// gives { "1", "cameraMove", px, py, pz, x, y, dist } (duration, command, arguments).
/// </summary>
[System.Serializable]
public class keyframeObject {
	public float startTime;
	public List<string[]> commands;
	
	public keyframeObject(float start){
		startTime= start;
		commands= new List<string[]>();
	}
}
