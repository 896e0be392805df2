/*
 * Book-overlay tutorial page. Start caches two localized texts and the in-game GUI skin, which
 * DoOverlay needs, so Start must run before the first draw. Each GUI pass draws the header and the
 * two texts in side-by-side columns.
 */
using UnityEngine;

public class BalanceTutorial : TutorialDescriptor, IBookOverlay
{
    string balanceInfo1;
    string balanceInfo2;
    private GUISkin skin;

    void Start()
    {
        balanceInfo1 = LocManager.GetTextBySTRID(39);
        balanceInfo2 = LocManager.GetTextBySTRID(40);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        Rect infoRect = new Rect(150, 250, 350, 200);
        GUI.Label(infoRect, balanceInfo1, skin.customStyles[9]);

        infoRect = new Rect(540, 250, 350, 200);
        GUI.Label(infoRect, balanceInfo2, skin.customStyles[9]);

        // No command is issued, so FetchCommandArgument has nothing to return but null.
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
