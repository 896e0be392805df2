/*
 * Book-overlay tutorial page that caches two localized texts and the in-game GUI skin in Start. On
 * every GUI pass it draws the header and both texts as two side-by-side columns low on the page.
 */
using UnityEngine;

public class DifferencesTutorial : TutorialDescriptor, IBookOverlay
{
    string differencesInfo1;
    string differencesInfo2;
    private GUISkin skin;

    void Start()
    {
        differencesInfo1 = LocManager.GetTextBySTRID(37);
        differencesInfo2 = LocManager.GetTextBySTRID(38);

        skin = LevelTransitionsController.references.guiController.inGameGUISkin;
    }

    public int DoOverlay()
    {
        DrawHeader(skin.customStyles[10]);

        // These boxes are shorter than the balance page's and sit at y 550 rather than 250.
        Rect infoRect = new Rect(150, 550, 350, 120);
        GUI.Label(infoRect, differencesInfo1, skin.customStyles[9]);

        infoRect = new Rect(540, 550, 350, 120);
        GUI.Label(infoRect, differencesInfo2, skin.customStyles[9]);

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
