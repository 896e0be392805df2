/*
 * Shows tutorial pages one at a time, stepping through tutorialPrefabs with previous and next
 * buttons. Each page is instantiated from its prefab as a child of this object.
 * FetchOverlayForMasterPanel builds the current page, and next reuses a cached instance when one
 * exists. DoOverlay reports navigation through flags, and FetchCommandArgument hands the host the
 * page to switch to.
 */
using UnityEngine;

public class HelpPanelDescriptor : PanelDescriptor, IBookOverlay {
	
	public TutorialDescriptor[] tutorialPrefabs;
	
	TutorialDescriptor[] tutorialInstances;
	
	int currentPageIndex;
	
	Object panelToExpose					= null;
	
	void Awake () 
	{
		// There is one slot per prefab, and the slots are filled lazily as pages are visited.
		tutorialInstances					= new TutorialDescriptor[tutorialPrefabs.Length];
	}
	
	public override IBookOverlay FetchOverlayForMasterPanel ()
	{
		// Creates a fresh instance for the current page on each call and overwrites the cached
		// slot.
		tutorialInstances[currentPageIndex]		= Instantiate(tutorialPrefabs[currentPageIndex]) as TutorialDescriptor;
		
		tutorialInstances[currentPageIndex].transform.parent = transform;
		
		return tutorialInstances[currentPageIndex] as IBookOverlay;
	}
	
	public override void FetchFullScreenTextures (out Texture2D[] bookTextures)
	{
		bookTextures					= null;
	}
	
	public int DoOverlay () 
	{
		GUISkin skin							= LevelTransitionsController.references.guiController.inGameGUISkin;
		
		int flag								= BookOverlayFlags.Command_Empty;
		
		// Previous is hidden on the first page; after stepping the index back, it asks the host to
		// close this panel rather than switch.
		if(currentPageIndex > 0)
		{
			Rect prev							= new Rect(115, 620, 64, 64);
			if(GUI.Button(prev, "", skin.customStyles[32]))
			{
				flag							|= BookOverlayFlags.Command_CloseThePanel;
				
				currentPageIndex				-= 1;
			}
		}
		
		// Next is hidden on the last page; for example, with 3 prefabs it shows only while the
		// index is 0 or 1.
		if(currentPageIndex < tutorialPrefabs.Length - 1)
		{
			Rect next							= new Rect(845, 620, 64, 64);
			if(GUI.Button(next, "", skin.customStyles[33]))
			{
				flag							|= BookOverlayFlags.Command_SwitchToPanel;
				
				currentPageIndex				+= 1;
			
				if(tutorialInstances[currentPageIndex] == null)
				{
					tutorialInstances[currentPageIndex]			= Instantiate(tutorialPrefabs[currentPageIndex]) as TutorialDescriptor;
	
					tutorialInstances[currentPageIndex].transform.parent = transform;
				}
				
				// This is stored for FetchCommandArgument, which returns it without clearing it.
				panelToExpose					= tutorialInstances[currentPageIndex];
			}
		}
		
		// Do the close button
		
		{
			Rect close							= new Rect(845, 170, 64, 64);
			if(GUI.Button(close, "", skin.customStyles[34]))
			{
				// Requests that every open panel close, not just this one.
				flag							|= BookOverlayFlags.MasterCommand_CloseAllPanels;
			}
			
			return flag;
		}
	}
	
	public object FetchCommandArgument ()
	{
		return panelToExpose;
	}
	
	public void OnShow () 
	{
	}
	
	public bool OnKeyPressed (KeyCode key) 
	{
		return false;
	}
}
