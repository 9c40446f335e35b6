using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsTheBodyAndShowsTheHomeScreen()
	{
		Viewer.Start();
		string loading = Viewer.Do("step 5", "screen");
		Assert.Contains("Loading Skeletal System...", loading);
		string log = Viewer.Do("step 100", "screen");
		Assert.Contains("LOADED: 1", log);
		XMLFunctions xml = (XMLFunctions)GameObject.Find("Body").GetComponent("XMLFunctions");
		Assert.Contains(xml.gamObjHash.Values.Cast<GameObject>(), go => go.name == "Deltoid, R#dummy~100088");
		Assert.Contains("[StudyMuscles]", Viewer.Screen());
	}
}
