/*
 * Book-overlay tutorial page that caches localized string 47 and the in-game GUI skin in Start. On
 * every GUI pass it draws the header and that single text in the left column and returns no
 * command.
 */
using UnityEngine;

public class GreekMatchTwoTutorial : TutorialDescriptor, IBookOverlay
{
    string matchTwoInfo;
    private GUISkin skin;

    void Start()
    {
        matchTwoInfo = LocManager.GetTextBySTRID(47);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        Rect infoRect = new Rect(150, 250, 350, 200);
        GUI.Label(infoRect, matchTwoInfo, skin.customStyles[9]);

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
