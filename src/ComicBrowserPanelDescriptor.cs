/*
 * Presents a browsable list of comic sequences inside the book overlay and starts the one the
 * player picks. Start caches the skin and localized titles and sizes comicDescs to the comic
 * database. OnShow fills one entry per comic the active profile has seen, and DoOverlay draws the
 * list, the selected preview, and the play and close buttons on each GUI pass. Unseen comics keep
 * an entry with an empty label, which DoOverlay treats as absent. Clicking play or close returns a
 * flag asking the host to close this panel.
 */
using UnityEngine;

public class ComicBrowserPanelDescriptor : PanelDescriptor, IBookOverlay {
	
	public Texture2D selectionTexture;
	public Texture2D playNormal,playHilight;
	
	GUISkin skin								= null;
	
	string comicPanel							= null;
	string playComic							= null;
	string closePanel							= null;
	
	ComicDesc[] comicDescs						= null;
	
	/// <summary>
	/// Index into comicDescs of the highlighted comic; it stays -1 until the user clicks a row, and
	/// nothing here resets it.
	/// </summary>
	int selection								= -1;
	
	int numberOfComicSequences					= 11;
	
	void Start() 
	{
		skin									= LevelTransitionsController.references.guiController.inGameGUISkin;
		comicPanel								= LocManager.GetTextBySTRID((int)STRID.GUI_COMIC_PANEL_TITLE);
		playComic								= LocManager.GetTextBySTRID((int)STRID.GUI_COMIC_PANEL_PLAYTHIS);
		closePanel								= LocManager.GetTextBySTRID((int)STRID.GUI_COMIC_PANEL_CLOSE);
		
		// The size is read from the database here, so OnShow must not run before Start, because it
		// indexes comicDescs up to this count.
		numberOfComicSequences					= ComicDatabase.instance.comics.Length;
		comicDescs								= new ComicDesc[numberOfComicSequences];
	}
	
	public class ComicDesc {
		public Texture2D comicTexture			= null;
		public string comicLabel				= "";
		public string comicDesc					= "";
		public string comicScene				= "";
	}
	
	public int DoOverlay () 
	{
		int flag								= BookOverlayFlags.Command_Empty;
		
		Rect r									= new Rect(130, 190, 370, 20);
		GUI.Label(r, comicPanel, skin.customStyles[10]);
		
		for(int i = 0; i < comicDescs.Length; ++i)
		{
			// Rows with a null entry or an empty label are skipped but keep their slot, so row i
			// always sits at y = 233 + i * 39; the third row (i = 2) starts at 311.
			if(comicDescs[i] != null && comicDescs[i].comicLabel != "")
			{
				r								= new Rect(134, 233 + i * 39, 350, 39);
				// Toggle returns true while a row is drawn as selected and also when it is
				// clicked, so assigning only on true changes selection just when another row is
				// clicked.
				if(GUI.Toggle(r, selection == i, new GUIContent(comicDescs[i].comicLabel, i.ToString()), skin.customStyles[15]))
				{
					selection					= i;
				}
			}
		}
		
		if(selection != -1 && comicDescs[selection].comicLabel != "")
		{
			// The marker is placed 3 pixels below its row's top, which centres the 35-pixel square
			// in the 39-pixel row.
			r										= new Rect(449, 236 + selection * 39, 35, 35);
			GUI.DrawTexture(r, selectionTexture);
		
			r										= new Rect(573, 213, 256, 256);
			GUI.DrawTexture(r, comicDescs[selection].comicTexture);
		
			r										= new Rect(550, 430, 316, 150);
			GUI.Label(r, comicDescs[selection].comicDesc, skin.customStyles[16]);
		
			// Play this comic
			r										= new Rect(527, 590, 32, 32);
			GUI.DrawTexture(r, playNormal);
			
			r										= new Rect(527, 590, 355, 32);
			if(GUI.Button(r, new GUIContent(playComic, "play"), skin.customStyles[17]))
			{
				// The close flag is returned at the end of this pass, after the level load has
				// already been requested.
				flag								|= BookOverlayFlags.Command_CloseThePanel;
			
				LevelTransitionsController.references.levelTransitions.LoadLevelAndReturnToMainMenu(comicDescs[selection].comicScene);
			}
		}
		
		// Do the close button
		r										= new Rect(527, 630, 355, 32);
		if(GUI.Button(r, new GUIContent(closePanel, "close"), skin.customStyles[17]))
		{
			flag								|= BookOverlayFlags.Command_CloseThePanel;
		}
		
		// GUI.tooltip holds the tooltip of the hovered control, so these checks match the "play"
		// and "close" contents above and draw the hover effects after the buttons.
		if(GUI.tooltip == "play")
		{
			// Changing play button texture on hover
			r										= new Rect(527, 590, 32, 32);
			GUI.DrawTexture(r, playHilight);
			
			// Drawing a quad on hovering
			Color c									= GUI.color;
			Color transparency						= GUI.color;
			
			// The hover quad reuses the row style's hover background at 10% opacity; the earlier
			// GUI.color is restored so that later drawing is not faded.
			transparency.a							= 0.1f;
			
			GUI.color								= transparency;
			
			r										= new Rect(527, 590, 355, 32);
			GUI.DrawTexture(r, skin.customStyles[15].hover.background);
			
			GUI.color								= c;
		}
		
		if(GUI.tooltip == "close")
		{
			// Drawing a quad on hovering
			Color c									= GUI.color;
			Color transparency						= GUI.color;
			
			transparency.a							= 0.1f;
			
			GUI.color								= transparency;
			
			r										= new Rect(527, 630, 355, 32);
			GUI.DrawTexture(r, skin.customStyles[15].hover.background);
			
			GUI.color								= c;
		}
		
		return flag;
	}
	
	public object FetchCommandArgument ()
	{
		return null;
	}
	
	public void OnShow () 
	{
		int comicIndex								= 0;
		
		for(int i = 0; i < numberOfComicSequences; ++i)
		{
			// comicIndex advances with i, so each comic fills the entry at its own database index.
			ComicDatabase.ComicDesc cd			= ComicDatabase.instance.comics[i];
			
			comicDescs[i]						= new ComicDesc();
			
			if(ProfilesDatabase.instance.WasComicSeen(cd.sceneName))
			{
				// Chapter 0 gets a fixed localized label instead of its own name.
				if(cd.chapter == 0) comicDescs[comicIndex].comicLabel = LocManager.GetTextBySTRID((int)STRID.GUI_COMIC_PANEL_PROLOGUE_NCHAPTER_1);
				else comicDescs[comicIndex].comicLabel	= cd.comicName.GetString();
				
				comicDescs[comicIndex].comicDesc		= cd.comicDescription.GetString();
				comicDescs[comicIndex].comicScene		= cd.sceneName;
				comicDescs[comicIndex].comicTexture	= cd.previewTexture;
			}
			
			++comicIndex;
		}
	}
	
	public bool OnKeyPressed (KeyCode key) 
	{
		return false;
	}
}
