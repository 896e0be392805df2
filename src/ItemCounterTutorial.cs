/*
 * Book-overlay tutorial page that caches localized string 35 and the in-game skin in Start. Each
 * GUI pass draws the header and the text in a narrow, tall box at (300, 350) and issues no
 * command.
 */
using UnityEngine;

public class ItemCounterTutorial : TutorialDescriptor, IBookOverlay
{
    string counterInfo;
    private GUISkin skin;
    
    void Start()
    {
        counterInfo = LocManager.GetTextBySTRID(35);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        Rect infoRect = new Rect(300, 350, 180, 240);
        GUI.Label(infoRect, counterInfo, skin.customStyles[9]);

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
