/*
 * Shows the percentage for the current phase on a rotated GUI label placed over this object's
 * screen position, with a glow that flashes whenever a non-zero value is set. Level and phase
 * events call Reset, which shows the display only when the phase's mechanic is Colors or Shapes.
 * OnGUI draws the text, and Update fades the glow material's alpha.
 */
using System;
using UnityEngine;
using LTC = LevelTransitionsController;

public class ProgressController : MonoBehaviour
{
	public GUISkin skin;
	public Camera guiCamera;
	public int guiDepth = 15;
	public MeshRenderer foregroundRenderer;
	private float angle;
	private Vector3 screenPosition;
	private Material glowMaterial;
	private Texture2D progressBackgroundTexture;
	private MeshRenderer backgroundRenderer;
	private Color tintColor = Color.white;
	private bool validForCurrentMechanic;
	private int value;
	private float initialGlowAlpha;
	private float targetGlowAlpha;
	private float glowAlpha;
	private float glowChangeTime;

	private void Start()
	{
		LTC.references.LevelStarted += new ReferencesCollection.LevelStartedDelegate(this.OnLevelStarted);
		LTC.references.PhaseSwitched += new ReferencesCollection.PhaseSwitchedDelegate(this.OnPhaseSwitched);
		LTC.references.ShowGui += new ReferencesCollection.ShowGuiDelegate(this.ShowGui);
		LTC.references.LevelUnloading += new ReferencesCollection.LevelUnloadingDelegate(this.OnLevelUnloading);
		this.angle = base.transform.rotation.eulerAngles.y;
		if (this.guiCamera == null)
		{
			Debug.LogError("No camera attached to ProgressController");
		}
		if (this.foregroundRenderer == null)
		{
			Debug.LogError("No foreground glow renderer attached to ProgressController");
		}
		this.backgroundRenderer = (base.GetComponent(typeof(MeshRenderer)) as MeshRenderer);
		this.glowMaterial = this.foregroundRenderer.material;
		// Keeps both materials alive across level loads.
		UnityEngine.Object.DontDestroyOnLoad(base.renderer.material);
		UnityEngine.Object.DontDestroyOnLoad(this.glowMaterial);
		this.progressBackgroundTexture = (base.renderer.material.GetTexture("_MainTex") as Texture2D);
	}

	private void OnLevelUnloading()
	{
		this.validForCurrentMechanic = false;
	}

	private void ShowGui(bool showGui)
	{
		base.gameObject.SetActiveRecursively(showGui);
	}

	/// <summary>
	/// Clears the value and the glow. validForCurrentMechanic stays false when there is no
	/// calculator, which hides both renderers and stops OnGUI from drawing.
	/// </summary>
	private void Reset(int newPhase)
	{
		this.validForCurrentMechanic = (LTC.references.calculator != null && (LTC.references.calculator.GetMechanicType(newPhase) == ObjectsCalculator.eMechanicType.Colors || LTC.references.calculator.GetMechanicType(newPhase) == ObjectsCalculator.eMechanicType.Shapes));
		this.value = 0;
		this.tintColor.a = 0f;
		this.foregroundRenderer.enabled = this.validForCurrentMechanic;
		this.backgroundRenderer.enabled = this.validForCurrentMechanic;
		this.glowMaterial.SetFloat("_Alpha", 0f);
		this.glowChangeTime = 0f;
		this.initialGlowAlpha = 0f;
		this.targetGlowAlpha = 0f;
		this.glowAlpha = 0f;
		this.glowChangeTime = 0f;
	}

	private void OnPhaseSwitched(int newPhase)
	{
		this.Reset(newPhase);
	}

	private void OnLevelStarted(int phaseNumber)
	{
		this.Reset(LTC.instance.GetFirstPhaseNumber());
	}

	private void OnGUI()
	{
		if (!this.validForCurrentMechanic)
		{
			return;
		}
		// The GUI is scaled from a fixed layout to the current screen, so the label rectangle
		// below is divided by the same factors.
		float scaleX = Screen.width * Constants.oneAbove1024;
		float scaleY = Screen.height * Constants.oneAbove768;
		this.screenPosition = this.guiCamera.WorldToScreenPoint(base.transform.position);
		Color color = GUI.color;
		color.a = FadeController.guiFadeMultiplier;
		GUI.color = color;
		GUI.depth = this.guiDepth;
		GUIUtility.ScaleAroundPivot(new Vector2(scaleX, scaleY), Vector2.zero);
		// WorldToScreenPoint measures y from the bottom while GUI measures it from the top, so y
		// is flipped with Screen.height - y.
		GUIUtility.RotateAroundPivot(this.angle, new Vector2(this.screenPosition.x, Screen.height - this.screenPosition.y));
		Rect position = new Rect(this.screenPosition.x / scaleX - this.progressBackgroundTexture.width * 0.5f, (Screen.height - this.screenPosition.y) / scaleY - this.progressBackgroundTexture.height * 0.5f, this.progressBackgroundTexture.width, this.progressBackgroundTexture.height);
		GUI.Label(position, this.value + "%", this.skin.customStyles[8]);
	}

	/// <summary>
	/// Zero updates the value without a flash, while any other value starts a glow towards full
	/// alpha.
	/// </summary>
	public void SetValue(int newValue)
	{
		if (newValue != 0)
		{
			this.SetGlowAlpha(1f);
		}
		this.value = newValue;
	}

	public float GetValue()
	{
		return this.value;
	}

	/// <summary>
	/// Starts a fade from the current alpha towards val, timed from now.
	/// </summary>
	private void SetGlowAlpha(float val)
	{
		this.initialGlowAlpha = this.glowAlpha;
		this.targetGlowAlpha = val;
		this.glowChangeTime = Time.time;
	}

	private void Update()
	{
		// Lerp clamps, so each fade takes 0.2 s. A flash rises from 0 and passes 0.9 after about
		// 0.18 s, then fades from there to 0 over another 0.2 s.
		this.glowAlpha = Mathf.Lerp(this.initialGlowAlpha, this.targetGlowAlpha, (Time.time - this.glowChangeTime) * 5f);
		if (this.glowAlpha >= 0.9f)
		{
			this.SetGlowAlpha(0f);
		}
		this.glowMaterial.SetFloat("_Alpha", this.glowAlpha);
	}
}
