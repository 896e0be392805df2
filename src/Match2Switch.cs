/*
 * A clickable switch that works with a shared collector to pick pairs, and fades its button,
 * symbol and shadow materials in coroutines driven by a FactorComponent. OnMouseClick asks the
 * collector whether a push is valid, then pushes and fades in, or, on a second click, pulls and
 * fades out. The moving, selected and accepted flags are shared by the click handler and the
 * coroutines to ignore clicks during fades or after acceptance. Phase events from
 * LevelTransitionsController reset visuals and acceptance. Memo switches fade "_Alpha", while
 * Match2 switches use the symbol's "_TintColor" alpha and the shadow's "_Factor".
 */
using UnityEngine;
using System.Collections;

public class Match2Switch : TriggerController
{
	[System.Serializable]
	public enum eSwitchType
	{
		Memo,
		Match2
	}

	/// <summary>
	/// Taken from the static instance in Start, so that instance must exist before any switch runs
	/// Start.
	/// </summary>
	private Match2SwitchCollector	collector;

	/// <summary>
	/// Only used for hints; when null, IsValidForHint returns false.
	/// </summary>
	public Match2Switch				myPair;
	public MeshRenderer				symbolRenderer;
	private Transform				symbolTransform;
	public MeshRenderer				buttonRenderer;
	public MeshRenderer				shadowRenderer;
	public bool						rotateSymbol = true;
	public eSwitchType				switchType;
	public Object					dematerializeEmitterPrefab;
	public Object					failEmitterPrefab;

	/// <summary>
	/// Set by SetAccepted and cleared on phase switch; it blocks clicks and is what IsFound
	/// reports.
	/// </summary>
	public bool						accepted = false;

	public Texture2D symbolSelectedTexture;
	public Texture2D symbolMissedTexture;

	/// <summary>
	/// True while a select or deselect fade runs, so clicks are ignored until the fade ends.
	/// </summary>
	private bool					moving = false;
	private bool					selected = false;
	private Transform				thisTransform;

	private void Awake()
	{
		// Transforms are cached once, and symbolRenderer must be assigned or Awake throws.
		this.thisTransform = this.transform;
		this.symbolTransform = this.symbolRenderer.transform;
	}

	private void Start()
	{
		//get a reference to the collector
		this.collector = Match2SwitchCollector.instance;

		// These handlers are removed again in OnLevelUnloading.
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;

		// Memo starts with the button opaque and the symbol hidden; Match2 starts with a
		// transparent symbol tint, no shadow and an opaque button.
		if (this.switchType == eSwitchType.Memo)
		{
			this.buttonRenderer.material.SetFloat("_Alpha", 1.0f);
			this.symbolRenderer.material.SetFloat("_Alpha", 0.0f);
		}
		else
		{
			Color color = Color.white;
			color.a = 0.0f;
			this.symbolRenderer.material.SetColor("_TintColor", color);
			this.shadowRenderer.material.SetFloat("_Factor", 0.0f);
			this.buttonRenderer.material.SetFloat("_Alpha", 1.0f);
		}
	}

	private void OnLevelUnloading()
	{
		LevelTransitionsController.references.PhaseSwitched -= OnPhaseSwitched;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
	}

	/// <summary>
	/// Switches not active in the current phase are handed to the calculator as pictures.
	/// </summary>
	public override void OnMyPhaseStarted()
	{
		//if it isn't our phase, add ourselves to the picture calculator
		if (!this.collector.IsSwitchActiveInThisPhase(this))
		{
			LevelTransitionsController.references.calculator.CollectPicture(this);
		}
	}

	private void OnPhaseSwitched(int newPhase)
	{
		//don't apply this to pictures that stay
		if (!this.collector.IsSwitchActiveInThisPhase(this))
		{
			return;
		}

		if (this.switchType == eSwitchType.Memo)
		{
			this.buttonRenderer.material.SetFloat("_Alpha", 1.0f);
			this.symbolRenderer.material.SetFloat("_Alpha", 0.0f);
		}
		else
		{
			Color color = Color.white;
			color.a = 0.0f;
			this.symbolRenderer.material.SetColor("_TintColor", color);
			this.shadowRenderer.material.SetFloat("_Factor", 0.0f);
			this.buttonRenderer.material.SetFloat("_Alpha", 1.0f);

			Transform t = this.buttonRenderer.transform;
			Vector3 rotation = t.localEulerAngles;
			// Mathf.PI * Rad2Deg is 180, so this adds up to 180 degrees per phase: Random.value
			// 0.5 in phase 2 gives 0.5 * 180 * 2 = 180 degrees.
			Vector3 rotationAdd = new Vector3(0.0f, Random.value * Mathf.PI * Mathf.Rad2Deg * newPhase, 0.0f);
			t.localEulerAngles = rotation + rotationAdd;
		}

		// Clearing acceptance makes the switch clickable again in the new phase.
		this.accepted = false;
	}

	/// <summary>
	/// The flag is set at once, so clicks are blocked during the one second wait; the fade-out runs
	/// whatever value is passed.
	/// </summary>
	public void SetAccepted(bool _accepted)
	{
		//do accept
		this.accepted = _accepted;

		//start the animation coroutine
		StartCoroutine(this.SetAcceptedCoroutine(_accepted));
	}

	private IEnumerator SetAcceptedCoroutine(bool _accepted)
	{
		//wait 1 second
		yield return new WaitForSeconds(1.0f);

		if (this.dematerializeEmitterPrefab != null)
			Instantiate(this.dematerializeEmitterPrefab, this.thisTransform.position + Vector3.up * 5.0f, Quaternion.identity);

		//play sound
		LevelTransitionsController.references.levelAudioController.TriggerEvent("MatchFound");

		//do fading
		FactorComponent factor = new FactorComponent(0.5f);
		if (this.switchType == eSwitchType.Memo)
		{
			while (factor.DoLoop(Time.deltaTime))
			{
				this.buttonRenderer.material.SetFloat("_Alpha", 1.0f - factor.GetFactorValue());
				this.symbolRenderer.material.SetFloat("_Alpha", 1.0f - factor.GetFactorValue());
				yield return 0;
			}

			//assert
			this.buttonRenderer.material.SetFloat("_Alpha", 0.0f);
			this.symbolRenderer.material.SetFloat("_Alpha", 0.0f);
		}
		else
		{
			// Match2 raises the shadow factor toward 1 while the symbol tint alpha falls toward 0.
			while (factor.DoLoop(Time.deltaTime))
			{
				this.shadowRenderer.material.SetFloat("_Factor", factor.GetFactorValue());

				Color color = Color.white;
				color.a = 1.0f - factor.GetFactorValue();
				this.symbolRenderer.material.SetColor("_TintColor", color);

				yield return 0;
			}

			//assert
			this.shadowRenderer.material.SetFloat("_Factor", 1.0f);
			Color color2 = Color.white;
			color2.a = 0.0f;
			this.symbolRenderer.material.SetColor("_TintColor", color2);
		}

		//done
	}

	public void SetSymbolTexture(Texture2D tex)
	{
		SetSymbolTexture(tex, null);
	}

	/// <summary>
	/// Memo scales the symbol to the texture's aspect: 256x128 gives maxi 256, factorx 1, factory
	/// 0.5, so scale (1, 1, 0.5), and the symbol stays hidden until selected. Match2 puts the
	/// texture on the button instead.
	/// </summary>
	public void SetSymbolTexture(Texture2D tex, Texture2D pushTexture)
	{
		if (this.switchType == eSwitchType.Memo)
		{
			float maxi = Mathf.Max(tex.width, tex.height);
			float factorx = tex.width / maxi;
			float factory = tex.height / maxi;
			this.symbolRenderer.transform.localScale = new Vector3(factorx, 1.0f, factory);
			this.symbolRenderer.material.SetTexture("_MainTex", tex);
			this.symbolRenderer.material.SetFloat("_Alpha", 0.0f);
			this.symbolRenderer.material.SetFloat("_Factor", 0.0f);
		}
		else if (this.switchType == eSwitchType.Match2)
		{
			this.buttonRenderer.material.SetTexture("_MainTex", tex);
			this.buttonRenderer.material.SetFloat("_Alpha", 1.0f);
		}
	}

	public override void OnMouseClick()
	{
		// Clicks are ignored while fading, once accepted, or for Memo switches while the
		// collector's static pairSelected flag is set.
		if (this.moving || this.accepted || (Match2SwitchCollector.pairSelected && this.switchType == eSwitchType.Memo))
		{
			return;
		}

		//play the click sound
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");

		//check if we are already selected
		if (this.selected)
		{
			// A second click on a selected switch removes it from the collector and fades it out.
			this.collector.SwitchOnPull(this);
			VisualizeDeselect();
		}
		else
		{
			//check if a pair is selected
			if (this.collector.IsPushValid(this))
			{
				this.collector.SwitchOnPush(this);
				VisualizeSelect();
				// VisualizeSelect also calls ResolveState, so a successful push reaches the
				// collector twice.
				this.collector.ResolveState(this);
			}
		}
	}

	public void VisualizeSelect()
	{
		StartCoroutine(this.SelectCoroutine());
		this.collector.ResolveState(this);
	}

	public override void OnMyPhaseCompleted()
	{
		this.selected = false;
		this.moving = false;
	}

	public void VisualizeDeselect()
	{
		StartCoroutine(this.DeselectCoroutine());
	}

	/// <summary>
	/// Fades the symbol up to 0.7 alpha, through the tint for Match2 and "_Alpha" for Memo. The end
	/// step only sets "_Alpha", so a Match2 tint keeps its last loop value.
	/// </summary>
	private IEnumerator SelectCoroutine()
	{
		this.moving = true;
		FactorComponent factor = new FactorComponent(0.1f);
		Material m = this.symbolRenderer.material;
		while (factor.DoLoop(Time.deltaTime))
		{
			if (this.switchType == eSwitchType.Match2)
			{
				Color color = Color.white;
				color.a = 0.7f * factor.GetFactorValue();
				m.SetColor("_TintColor", color);
			}
			else
			{ 
				m.SetFloat("_Alpha", 0.7f * factor.GetFactorValue());
			}
			yield return 0;
		}

		//assert
		m.SetFloat("_Alpha", 1.0f);
		// selected turns true only when the fade finishes.
		this.selected = true;
		this.moving = false;
	}

	/// <summary>
	/// For an unaccepted Match2 switch the tint turns red first, and because the loop reads the
	/// current colour back, the red fades out before the end step resets it to transparent white.
	/// </summary>
	private IEnumerator DeselectCoroutine()
	{
		if (this.failEmitterPrefab != null)
			Instantiate(this.failEmitterPrefab, this.thisTransform.position + Vector3.up, Quaternion.identity);

		if (!this.accepted)
		{
			if (this.switchType == eSwitchType.Match2)
				this.symbolRenderer.material.SetColor("_TintColor", Color.red);
		}

		this.moving = true;
		FactorComponent factor = new FactorComponent(0.5f);
		Material m = this.symbolRenderer.material;
		while (factor.DoLoop(Time.deltaTime))
		{
			if (this.switchType == eSwitchType.Match2)
			{
				Color color = m.GetColor("_TintColor");
				color.a = 1.0f - factor.GetFactorValue();
				m.SetColor("_TintColor", color);
			}
			else
			{
				m.SetFloat("_Alpha", 1.0f - factor.GetFactorValue());
			}
			yield return 0;
		}

		//assert
		if (this.switchType == eSwitchType.Match2)
		{
			Color color = Color.white;
			color.a = 0.0f;
			m.SetColor("_TintColor", color);
		}
		else
		{
			m.SetFloat("_Alpha", 0.0f);
		}
		this.selected = false;
		this.moving = false;
	}

	public override bool IsValidForHint()
	{
		return (this.myPair != null);
	}

	public override void GetHintTransforms(out Transform[] hintTransforms)
	{
		// Index 0 is this switch and index 1 its pair; myPair must be non-null, which
		// IsValidForHint checks.
		hintTransforms = new Transform[2];
		hintTransforms[0] = this.transform;
		hintTransforms[1] = this.myPair.transform;
	}

	public override bool IsFound()
	{
		return this.accepted;
	}

	public void Hide()
	{
		this.buttonRenderer.material.SetFloat("_Alpha", 0.0f);
		this.symbolRenderer.material.SetFloat("_Alpha", 0.0f);
	}

	private void Update()
	{
		if (this.switchType == eSwitchType.Match2 && this.rotateSymbol)
		{
			Vector3 euler = this.symbolTransform.localEulerAngles;
			// Spins the Match2 symbol at 55 degrees per unit of TimerController.deltaTime.
			euler.y += TimerController.deltaTime * 55.0f;
			this.symbolTransform.localEulerAngles = euler;
		}
	}
}
