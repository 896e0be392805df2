/*
 * Text menu button whose label comes from a LocObject and is copied to a child Shadow text mesh.
 * Hovering eases the text colour toward textSelected, and leaving eases it back to
 * textNotSelected.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class MainMenuGUIButton : InputHandler, ILocalizedBehaviour
{
	public LocObject text;
	public MeshRenderer textRenderer;
	public TextMesh textMesh;
	public bool upperCase = false;

	public Color textSelected;
	public Color textNotSelected;

	public float selectionDuration = 2f;

	private Color currentColor;
	private Color targetColor;
	private Color initialColor;

	private Material textMaterial;
	private float selectionChangeTime;

	private bool visited;

	// Use this for initialization
	protected virtual void Start()
	{
		textMaterial = textRenderer.material;
		targetColor = textNotSelected;

		textMesh.text = text.GetString();

		// Expects a child named Shadow with a TextMesh below it. The shadow gets the same text,
		// upper-cased too when upperCase is set.
		TextMesh shadowTextMesh = (TextMesh)textMesh.transform.Find("Shadow").GetComponentInChildren(typeof(TextMesh));
		shadowTextMesh.text = textMesh.text;

		if (true == upperCase)
		{
			string upper = textMesh.text.ToUpper();
			textMesh.text = upper;
			shadowTextMesh.text = upper;
		}

		textMaterial.SetColor("_Color", textNotSelected);
	}

	public void OnMouseEnter()
	{
		if (Time.timeSinceLevelLoad < 1f)
		{
			return;
		}

		Utilities.DebugLog(name + "::OnMouseEnter");

		LevelTransitionsController.references.levelAudioController.TriggerEvent("Hover");

		initialColor = currentColor;
		targetColor = textSelected;
		selectionChangeTime = Time.timeSinceLevelLoad;
	}

	public void OnMouseExit()
	{
		if (Time.timeSinceLevelLoad < 1f)
		{
			return;
		}

		Utilities.DebugLog(name + "::OnMouseExit");
		initialColor = currentColor;
		targetColor = textNotSelected;
		selectionChangeTime = Time.timeSinceLevelLoad;
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		// Because the factor is tripled, the colour reaches its target after a third of
		// selectionDuration (2 s gives about 0.67 s). After the full duration the target is set
		// exactly.
		float factor = (Time.timeSinceLevelLoad - selectionChangeTime) / selectionDuration;

		if (factor > 1f)
		{
			currentColor = targetColor;
			textMaterial.SetColor("_Color", currentColor);
			return;
		}

		currentColor = Color.Lerp(initialColor, targetColor, factor * 3f);
		textMaterial.SetColor("_Color", currentColor);
	}

	public override void OnMouseClick()
	{
		base.OnMouseClick();

		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");
	}

	/// <summary>
	/// Alternates between calls: the first returns text and marks visited, the next returns null
	/// and resets. A caller looping until null sees this label once.
	/// </summary>
	public void NextLocObject(ref LocObject l)
	{
		if (true == visited)
		{
			l = null;
			visited = false;
			return;
		}

		l = text;
		visited = true;
	}
}
