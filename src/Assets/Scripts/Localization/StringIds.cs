// String ids of the string table, by name
public enum STRID
{
	GUI_COMIC_PANEL_TITLE = 100,
	GUI_COMIC_PANEL_PLAYTHIS = 101,
	GUI_COMIC_PANEL_CLOSE = 102,
	GUI_COMIC_PANEL_PROLOGUE_NCHAPTER_1 = 103,
	GUI_OBJECTIVES = 104
}

public enum STRINGS
{
	ARE_YOU_SURE_TO_DELETE = 105
}

// Indices into GUISkin.customStyles
public enum GUICustomStyles
{
	BG_BTN = 4,
	YES_BTN = 28,
	NO_BTN = 29,
	ARE_YOU_SURE_MB_BOX = 31,
	CUTSCENE_COLLECTIBLE_NAME = 50
}

public enum CS
{
	SKIP = 25,
	SKIP_CUTSCENE_TEXT = 27
}
