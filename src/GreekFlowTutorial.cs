/*
 * Book-overlay tutorial page whose text depends on the game mode. Start picks string 49 for
 * Relaxed profiles and 45 otherwise, reading the mode only once, and DoOverlay draws the header
 * and that text without issuing a command.
 */
using UnityEngine;

public class GreekFlowTutorial : TutorialDescriptor, IBookOverlay
{
    string flowInfo1;
    private GUISkin skin;

    void Start()
    {
        flowInfo1 = LocManager.GetTextBySTRID(ProfilesDatabase.instance.GetActiveProfile().mode != ProfileDesc.GameMode.Relaxed? 45 : 49);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        Rect infoRect = new Rect(150, 250, 350, 200);
        GUI.Label(infoRect, flowInfo1, skin.customStyles[9]);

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
