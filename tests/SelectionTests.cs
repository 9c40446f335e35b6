using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Search, selection, definitions and visibility, driven from the start with host input.</summary>
public class SelectionTests
{
	static readonly Color highlight = new Color(1f, 0.73333335f, 0.27450982f, 1f);

	// Starts, opens the Deltoid view from Study Muscles and returns the body's selection script.
	static SelectionFunctions OpenDeltoidView()
	{
		Viewer.Start();
		Viewer.Do("step 100", "click StudyMuscles", "step 5", "click \"Head, Neck and Trunk\"", "step 5", "click Deltoid", "step 30");
		return (SelectionFunctions)GameObject.Find("Body").GetComponent("SelectionFunctions");
	}

	static string Search(string query)
	{
		return Viewer.Do("click SearchBtn", "step 2", "type " + query, "click Text", "step 10", "screen");
	}

	static Renderer Part(string name) { return GameObject.Find(name).renderer; }

	static bool Highlighted(string name) { return Part(name).material.color == highlight; }

	[Fact]
	public void SearchRanksResultsAndOffersSelectAddAndGoTo()
	{
		OpenDeltoidView();
		string found = Search("deltoid");
		Assert.Contains("Button \"Deltoid, L\" [SearchText]", found);
		Assert.Contains("Button \"Select\" [SearchText]", found);
		Assert.Contains("Button \"Go To\" [SearchText]", found);
		// whole names rank above their parts
		Assert.True(found.IndexOf("\"Deltoid, R\"") < found.IndexOf("\"^Deltoid, L, spinal part\""));

		// the femur is hidden in this view, so it is offered with Add
		Assert.False(Part("Femur, L#~001059").enabled);
		string bones = Search("femur");
		Assert.Contains("Button \"Add\" [SearchText]", bones);
		Assert.DoesNotContain("Orbicularis", bones);
		Viewer.Do("click Add", "step 2");
		Assert.True(Part("Femur, L#~001059").enabled);
		Assert.Contains("Femur, L added to view.", Viewer.Screen());
	}
}
