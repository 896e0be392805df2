/*
 * Single-text book-overlay tutorial page. Start caches localized string 39, the same one
 * BalanceTutorial shows first, along with the in-game skin, and DoOverlay draws the header plus
 * that text in the left column without issuing a command.
 */
using UnityEngine;

public class GreekBalanceTutorial : TutorialDescriptor, IBookOverlay
{
    string balanceInfo;
    private GUISkin skin;

    void Start()
    {
        balanceInfo = LocManager.GetTextBySTRID(39);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        Rect infoRect = new Rect(150, 250, 350, 200);
        GUI.Label(infoRect, balanceInfo, skin.customStyles[9]);

        return BookOverlayFlags.Command_Empty;
    }

    public object FetchCommandArgument()
    {
        return null;
    }

    public void OnShow()
    {
    }

    public bool OnKeyPressed(KeyCode key)
    {
        return false;
    }
}
