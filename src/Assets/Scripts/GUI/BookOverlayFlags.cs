using UnityEngine;

public static class BookOverlayFlags
{
    /// <summary>
    /// The values 1, 2 and 4 are separate bits and can be combined with |.
    /// </summary>
    public static int Command_Empty = 0;
    public static int Command_CloseThePanel = 1;	// Who else cares other than the panel itself? 
    public static int Command_SwitchToPanel = 2;	// Warn panels that another panel wants to show himself
	public static int MasterCommand_CloseAllPanels = 4;	// Former master book panel orders to close herself and the other panels
    /// <summary>
    /// 24 is 8 | 16, so it matches either behavior bit. CloseOnClick also works out to 24.
    /// </summary>
    public static int Command_ChangeBehavior		= 24;
    public static int Command_ChangeBehavior_DontClose = 8;
    public static int Command_ChangeBehavior_CloseOnClick = Command_ChangeBehavior | 16;
}
