/*
 * Draws the options page of the book overlay, where the player adjusts music, ambient and sound
 * volume, full screen and the hardware cursor, and can open the credits from the main menu. OnShow
 * must run before the page is drawn, because it saves the starting values that Cancel restores.
 * DoOverlay runs every GUI pass: the sliders write straight into the active profile and the
 * settings are applied at once. Cancel puts the saved values back, and Apply saves the profile.
 * Update turns the decorative gears over time.
 */
using UnityEngine;
using LM = LocManager;
using LTC = LevelTransitionsController;

public class OptionsPanelDescriptor : PanelDescriptor, IBookOverlay
{
	/// <summary>
	/// Texture drawn three times as turning gears; its size sets each gear's rectangle and pivot.
	/// </summary>
	public Texture2D gear;
	private GUISkin skin;
	/// <summary>
	/// Values saved by OnShow that Cancel writes back into the active profile.
	/// </summary>
	private float initialMusicValue;
	private float initialAmbientValue;
	private float initialSoundVolume;
	private bool initialFullScreen;
	private bool initialHardwareCursor;
	/// <summary>
	/// Full screen choice being edited. It only affects the screen when Apply is pressed and it
	/// differs from initialFullScreen.
	/// </summary>
	private bool fullScreen;
	private string optionsPanel;
	private string applyChangesButton;
	private string cancelChangesButton;
	private string creditsButton;
	private string fullScreenToggle;
	private string musicVolumeLabel;
	private string ambientVolumeLabel;
	private string soundVolumeLabel;
	private string hardwareCursorLabel;
	private Rect labelRect;
	/// <summary>
	/// Worked out once in Start from the scene name, and decides whether the credits button is
	/// drawn.
	/// </summary>
	private bool mainMenu;
	private Rect fullScreenToggleRect;
	private Rect hardwareCursorRect;
	private float angle;

	/// <summary>
	/// Looks up the skin and all localized strings once, so DoOverlay does not repeat the lookups
	/// each frame.
	/// </summary>
	private void Start()
	{
		this.skin = LTC.references.guiController.inGameGUISkin;
		this.optionsPanel = LM.GetTextBySTRID(80);
		this.applyChangesButton = LM.GetTextBySTRID(81);
		this.cancelChangesButton = LM.GetTextBySTRID(82);
		this.creditsButton = LM.GetTextBySTRID(83);
		this.fullScreenToggle = LM.GetTextBySTRID(84);
		this.musicVolumeLabel = LM.GetTextBySTRID(22);
		this.ambientVolumeLabel = LM.GetTextBySTRID(23);
		this.soundVolumeLabel = LM.GetTextBySTRID(21);
		this.hardwareCursorLabel = LM.GetTextBySTRID(88);
		this.mainMenu = (Application.loadedLevelName == "MainMenu");
		this.labelRect = new Rect(120f, 200f, 785f, 50f);
		this.fullScreenToggleRect = new Rect(527f, 410f, 355f, 32f);
		this.hardwareCursorRect = new Rect(527f, 460f, 355f, 32f);
	}

	/// <summary>
	/// Returns the Command_* flags set by this pass, so Command_Empty means the panel stays open.
	/// The profile is edited directly, and ActiveProfileApplySettings at the end applies each
	/// slider or toggle change in the same frame.
	/// </summary>
	public int DoOverlay()
	{
		// Draws the version string in black, then restores the caller's GUI color so later
		// controls keep their tint.
		Color color = GUI.color;
		GUI.color = Color.black;
		GUI.Label(new Rect(120f, 175f, 785f, 512f), Version.value.ToString(), this.skin.customStyles[44]);
		GUI.color = color;
		int result = BookOverlayFlags.Command_Empty;
		GUI.Label(this.labelRect, this.optionsPanel, this.skin.customStyles[10]);
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		GUI.Label(new Rect(160f, 270f, 370f, 30f), this.musicVolumeLabel, this.skin.customStyles[26]);
		activeProfile.musicVolume = GUI.HorizontalSlider(new Rect(130f, 300f, 370f, 50f), activeProfile.musicVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		GUI.Label(new Rect(160f, 365f, 370f, 30f), this.ambientVolumeLabel, this.skin.customStyles[26]);
		activeProfile.ambientVolume = GUI.HorizontalSlider(new Rect(130f, 395f, 370f, 50f), activeProfile.ambientVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		GUI.Label(new Rect(160f, 460f, 370f, 30f), this.soundVolumeLabel, this.skin.customStyles[26]);
		activeProfile.soundVolume = GUI.HorizontalSlider(new Rect(130f, 490f, 370f, 50f), activeProfile.soundVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		// Pivot is the gear's centre in screen pixels, so the layout position is multiplied by the
		// resolution factors. For example, a 64 px gear at x 645 with xFactor 1 gives a pivot x of
		// 677.
		Vector2 vector = new Vector2((this.gear.width * 0.5f + 645f) * ResolutionController.xFactor, (this.gear.height * 0.5f + 429f) * ResolutionController.yFactor);
		// The gears are skipped on weak hardware; they are decoration only.
		if (!Utilities.HasPoorProcessingPower())
		{
			// Each draw sits between a rotation and the same rotation reversed, so the GUI matrix
			// is back to normal afterwards. The middle gear uses the opposite sign and turns the
			// other way.
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			GUI.DrawTexture(new Rect(645f, 429f, this.gear.width, this.gear.height), this.gear);
			GUIUtility.RotateAroundPivot(this.angle, vector);
			vector.x = (this.gear.width * 0.5f + 729f) * ResolutionController.xFactor;
			vector.y = (this.gear.height * 0.5f + 435f) * ResolutionController.yFactor;
			GUIUtility.RotateAroundPivot(this.angle, vector);
			GUI.DrawTexture(new Rect(729f, 435f, this.gear.width, this.gear.height), this.gear);
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			vector.x = (this.gear.width * 0.5f + 736f) * ResolutionController.xFactor;
			vector.y = (this.gear.height * 0.5f + 353f) * ResolutionController.yFactor;
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			GUI.DrawTexture(new Rect(736f, 353f, this.gear.width, this.gear.height), this.gear);
			GUIUtility.RotateAroundPivot(this.angle, vector);
		}
		this.fullScreen = GUI.Toggle(this.fullScreenToggleRect, this.fullScreen, this.fullScreenToggle, this.skin.customStyles[11]);
		// The hardware cursor toggle is hidden on the Windows player, so there the profile's value
		// is left as it is.
		if (Application.platform != RuntimePlatform.WindowsPlayer)
		{
			activeProfile.hardwareCursor = GUI.Toggle(this.hardwareCursorRect, activeProfile.hardwareCursor, this.hardwareCursorLabel, this.skin.customStyles[11]);
			CursorController.hardwareCursor = activeProfile.hardwareCursor;
		}
		// Cancel restores the saved volumes and cursor. The fullScreen field is not reset here,
		// but OnShow reloads it the next time the page opens.
		if (GUI.Button(new Rect(130f, 630f, 355f, 32f), new GUIContent(this.cancelChangesButton, "close"), this.skin.customStyles[17]))
		{
			result |= BookOverlayFlags.Command_CloseThePanel;
			activeProfile.musicVolume = this.initialMusicValue;
			activeProfile.ambientVolume = this.initialAmbientValue;
			activeProfile.soundVolume = this.initialSoundVolume;
			activeProfile.hardwareCursor = this.initialHardwareCursor;
			CursorController.hardwareCursor = this.initialHardwareCursor;
		}
		if (GUI.Button(new Rect(527f, 630f, 355f, 32f), new GUIContent(this.applyChangesButton, "close"), this.skin.customStyles[17]))
		{
			result |= BookOverlayFlags.Command_CloseThePanel;
			// Switches screen mode only if the choice changed. The global options are saved only
			// when GoFullScreen reports success, while the profile is saved in every case.
			if (this.fullScreen != this.initialFullScreen && ResolutionController.instance.GoFullScreen(this.fullScreen))
			{
				ProfilesDatabase.instance.SaveOptions();
			}
			ProfilesDatabase.instance.SaveActiveProfile();
		}
		if (this.mainMenu)
		{
			if (GUI.Button(new Rect(527f, 270f, 355f, 32f), new GUIContent(this.creditsButton, "credits"), this.skin.customStyles[17]))
			{
				result |= BookOverlayFlags.Command_CloseThePanel;
				LTC.references.levelTransitions.LoadLevelAndReturnToMainMenu("Credits");
			}
		}
		ProfilesDatabase.instance.ActiveProfileApplySettings();
		return result;
	}

	/// <summary>
	/// Adds 10 degrees per second to the gear angle, so after 3 seconds the gears have turned 30
	/// degrees.
	/// </summary>
	private void Update()
	{
		this.angle += Time.deltaTime * 10f;
	}

	public object FetchCommandArgument()
	{
		return null;
	}

	/// <summary>
	/// Saves the values that Cancel restores. If there is no active profile, the previous values
	/// are kept.
	/// </summary>
	public void OnShow()
	{
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		if (activeProfile != null)
		{
			this.initialMusicValue = activeProfile.musicVolume;
			this.initialAmbientValue = activeProfile.ambientVolume;
			this.initialSoundVolume = activeProfile.soundVolume;
			this.initialFullScreen = this.fullScreen = Screen.fullScreen;
			this.initialHardwareCursor = CursorController.hardwareCursor;
		}
	}

	/// <summary>
	/// Never handles keys.
	/// </summary>
	public bool OnKeyPressed(KeyCode key)
	{
		return false;
	}
}
