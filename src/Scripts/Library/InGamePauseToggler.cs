/*
 * Opens the pause panel on Escape or a mouse click, and subscribes to the ShowGui event so it
 * takes key input only while the GUI is shown.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class InGamePauseToggler: InputHandler {
	public Object inGamePausePanelPrefab; // Modal panel to popup
	public Object comicBrowserPanelPrefab;
	public InGameGUI inGameGui;
  /// <summary>
  /// Starts true, so only a change in visibility registers or unregisters this handler and toggles
  /// the object.
  /// </summary>
  private bool shown = true;

	private void Start () {
    LevelTransitionsController.references.ShowGui += OnShowGui;
	}

  private void OnShowGui(bool show) {
    if (shown != show) {
      if (show) {
        LevelTransitionsController.references.guiController.RegisterInputHandler(this, false);
        this.gameObject.SetActiveRecursively(true);
      } else {
        LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
        this.gameObject.SetActiveRecursively(false);
      }
      shown = show;
    }
  }

  public override bool OnKeyPressed(KeyCode key) {
    if (key == KeyCode.Escape) {
      inGameGui.ShowModalPanel(inGamePausePanelPrefab);
      // Returning true claims Escape, so handlers after this one are not offered it.
      return true;
    }
    return false;
  }

  public override void OnMouseClick() {
    inGameGui.ShowModalPanel(inGamePausePanelPrefab);
  }
}
