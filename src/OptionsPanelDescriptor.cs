using UnityEngine;
using LM = LocManager;
using LTC = LevelTransitionsController;

public class OptionsPanelDescriptor : PanelDescriptor, IBookOverlay
{
	public Texture2D gear;
	private GUISkin skin;
	private float initialMusicValue;
	private float initialAmbientValue;
	private float initialSoundVolume;
	private bool initialFullScreen;
	private bool initialHardwareCursor;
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
	private bool mainMenu;
	private Rect fullScreenToggleRect;
	private Rect hardwareCursorRect;
	private float angle;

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

	public int DoOverlay()
	{
		Color color = GUI.color;
		GUI.color = Color.black;
		Rect position = new Rect(120f, 175f, 785f, 512f);
		GUI.Label(position, Version.value.ToString(), this.skin.customStyles[44]);
		GUI.color = color;
		int result = 0;
		GUI.Label(this.labelRect, this.optionsPanel, this.skin.customStyles[10]);
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		GUI.Label(new Rect(160f, 270f, 370f, 30f), this.musicVolumeLabel, this.skin.customStyles[26]);
		ProfileDesc arg_175_0 = activeProfile;
		Rect position2 = new Rect(130f, 300f, 370f, 50f);
		arg_175_0.musicVolume = GUI.HorizontalSlider(position2, activeProfile.musicVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		GUI.Label(new Rect(160f, 365f, 370f, 30f), this.ambientVolumeLabel, this.skin.customStyles[26]);
		ProfileDesc arg_24C_0 = activeProfile;
		Rect position3 = new Rect(130f, 395f, 370f, 50f);
		arg_24C_0.ambientVolume = GUI.HorizontalSlider(position3, activeProfile.ambientVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		GUI.Label(new Rect(160f, 460f, 370f, 30f), this.soundVolumeLabel, this.skin.customStyles[26]);
		ProfileDesc arg_321_0 = activeProfile;
		Rect position4 = new Rect(130f, 490f, 370f, 50f);
		arg_321_0.soundVolume = GUI.HorizontalSlider(position4, activeProfile.soundVolume, 0f, 1f, this.skin.customStyles[23], this.skin.customStyles[24]);
		Vector2 vector = new Vector2(((float)this.gear.width * 0.5f + 645f) * ResolutionController.xFactor, ((float)this.gear.height * 0.5f + 429f) * ResolutionController.yFactor);
		if (!Utilities.HasPoorProcessingPower())
		{
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			Rect position5 = new Rect(645f, 429f, (float)this.gear.width, (float)this.gear.height);
			GUI.DrawTexture(position5, this.gear);
			GUIUtility.RotateAroundPivot(this.angle, vector);
			vector.x = ((float)this.gear.width * 0.5f + 729f) * ResolutionController.xFactor;
			vector.y = ((float)this.gear.height * 0.5f + 435f) * ResolutionController.yFactor;
			GUIUtility.RotateAroundPivot(this.angle, vector);
			Rect position6 = new Rect(729f, 435f, (float)this.gear.width, (float)this.gear.height);
			GUI.DrawTexture(position6, this.gear);
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			vector.x = ((float)this.gear.width * 0.5f + 736f) * ResolutionController.xFactor;
			vector.y = ((float)this.gear.height * 0.5f + 353f) * ResolutionController.yFactor;
			GUIUtility.RotateAroundPivot(-this.angle, vector);
			Rect position7 = new Rect(736f, 353f, (float)this.gear.width, (float)this.gear.height);
			GUI.DrawTexture(position7, this.gear);
			GUIUtility.RotateAroundPivot(this.angle, vector);
		}
		this.fullScreen = GUI.Toggle(this.fullScreenToggleRect, this.fullScreen, this.fullScreenToggle, this.skin.customStyles[11]);
		if (Application.platform != RuntimePlatform.WindowsPlayer)
		{
			activeProfile.hardwareCursor = GUI.Toggle(this.hardwareCursorRect, activeProfile.hardwareCursor, this.hardwareCursorLabel, this.skin.customStyles[11]);
			CursorController.hardwareCursor = activeProfile.hardwareCursor;
		}
		Rect position8 = new Rect(130f, 630f, 355f, 32f);
		if (GUI.Button(position8, new GUIContent(this.cancelChangesButton, "close"), this.skin.customStyles[17]))
		{
			result |= BookOverlayFlags.Command_CloseThePanel;
			activeProfile.musicVolume = this.initialMusicValue;
			activeProfile.ambientVolume = this.initialAmbientValue;
			activeProfile.soundVolume = this.initialSoundVolume;
			activeProfile.hardwareCursor = this.initialHardwareCursor;
			CursorController.hardwareCursor = this.initialHardwareCursor;
		}
		Rect position9 = new Rect(527f, 630f, 355f, 32f);
		if (GUI.Button(position9, new GUIContent(this.applyChangesButton, "close"), this.skin.customStyles[17]))
		{
			result |= BookOverlayFlags.Command_CloseThePanel;
			if (this.fullScreen != this.initialFullScreen && ResolutionController.instance.GoFullScreen(this.fullScreen))
			{
				ProfilesDatabase.instance.SaveOptions();
			}
			ProfilesDatabase.instance.SaveActiveProfile();
		}
		if (this.mainMenu)
		{
			Rect position10 = new Rect(527f, 270f, 355f, 32f);
			if (GUI.Button(position10, new GUIContent(this.creditsButton, "credits"), this.skin.customStyles[17]))
			{
				result |= BookOverlayFlags.Command_CloseThePanel;
				LTC.references.levelTransitions.LoadLevelAndReturnToMainMenu("Credits");
			}
		}
		ProfilesDatabase.instance.ActiveProfileApplySettings();
		return result;
	}

	private void Update()
	{
		this.angle += Time.deltaTime * 10f;
	}

	public object FetchCommandArgument()
	{
		return null;
	}

	public void OnShow()
	{
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		if (activeProfile != null)
		{
			this.initialMusicValue = activeProfile.musicVolume;
			this.initialAmbientValue = activeProfile.ambientVolume;
			this.initialSoundVolume = activeProfile.soundVolume;
			bool flag = Screen.fullScreen;
			this.fullScreen = flag;
			this.initialFullScreen = flag;
			this.initialHardwareCursor = CursorController.hardwareCursor;
		}
	}

	public bool OnKeyPressed(KeyCode key)
	{
		return false;
	}
}
