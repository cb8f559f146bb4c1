using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// First-time guide overlay that lifts guided widgets above a dark background, with an arrow on
/// the guided object. Shared by the skill, spin and continue guides.
/// </summary>
public class GuideUI : MonoBehaviour {
	
	public GameObject guideBlackBG;
	public GameObject guideObject;
	public GuideArrow guideArrow;
	public int GuideDepthOffset = 30;
	
	List<GameObject> CurrentGuidedObjects = new List<GameObject>();

	/// <summary>
	/// Raising depth by GuideDepthOffset draws the guided widgets above the black background;
	/// hiding subtracts the same amount. The list keeps each object from being shifted twice.
	/// </summary>
	public void GuideUIObject(GameObject objectToGuide, bool show)
	{
		if(show )
		{
			guideBlackBG.SetActive(true);
			guideObject.SetActive(true);
		}

		// Pause follows show even when the object is already guided or not in the list.
		GameManager.Instance.Pause(show);
		guideArrow.transform.parent.gameObject.SetActive(show);
		UIWidget[] widgets = objectToGuide.GetComponentsInChildren<UIWidget>();
		if(show)
		{
			if(CurrentGuidedObjects.Contains(objectToGuide))
			{
				return ;
			}
			CurrentGuidedObjects.Add(objectToGuide);
			

			guideArrow.trackObject = objectToGuide;
			
			foreach(UIWidget temp in widgets)
			{
				temp.depth += GuideDepthOffset;
			}
		}
		else
		{
			if(!CurrentGuidedObjects.Contains(objectToGuide))
			{
				return ;
			}
			CurrentGuidedObjects.Remove(objectToGuide);
			
			foreach(UIWidget temp in widgets)
			{
				temp.depth -= GuideDepthOffset;
			}
		}
	}
	
	// The overlay belongs to the guided panel, as the skill panel's own overlay did: when that
	// panel closes under it (the back key), the guide goes with it and the game resumes.
	void Update () {
		foreach(GameObject guided in CurrentGuidedObjects)
		{
			if(guided == null || !guided.activeInHierarchy)
			{
				HideAllGuide();
				return;
			}
		}
	}

	public void HideAllGuide()
	{
		// Each call removes index 0 from the list, so the loop ends once every guided object is
		// restored.
		while(CurrentGuidedObjects.Count > 0)
		{
			GuideUIObject(CurrentGuidedObjects[0],false);
		}
		
		guideBlackBG.SetActive(false);
		guideObject.SetActive(false);
	}
}
