/*
 * Editor helper that, when its inspector checkbox is ticked, logs labels using the chosen font
 * plus each label's font size, then unticks itself so the search runs once.
 */
using UnityEngine;
 
public class SearchFont : MonoBehaviour 
{
	[SerializeField]
	bool searchFont = false;
	[SerializeField]
	Font font = null;
	[SerializeField]
	GameObject labelsRoot = null;
 
 
	void SearchFontInScene()
	{
		// Without a root, every UILabel in the scene is searched.
		UILabel[] labels = labelsRoot != null? labelsRoot.GetComponentsInChildren<UILabel>() :  FindObjectsOfType<UILabel>() ;
		foreach( UILabel label in labels )
		{
			if(font != null && label.trueTypeFont.Equals(font))
			{
				DebugLog.ForceLog("Font " + font.name + " Label " + label.name);
			}
				DebugLog.ForceLog("Font Size " + label.fontSize);
		}
	}
 
	public void OnDrawGizmos()
	{
		if( searchFont )
		{
			SearchFontInScene();
			searchFont = false;
		}
	}
}     
