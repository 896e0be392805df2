/*
 * Shows a fading "combo" label with a black outline at the screen point of a world position and
 * emits particles there. TriggerComboEffect records the start time and the converted screen point,
 * Update turns the elapsed time into alpha, and OnGUI draws only while alpha is positive. Loading
 * a level resets the timer through the LevelLoaded event.
 */
using UnityEngine;

public class SuperSnapshotComboController : MonoBehaviour
{
	ParticleEmitter emitter=null;
	Transform thisTransform;
	
	float comboStartTime=0.0f;
	public float duration=2.0f;
	
	string comboString="";
	Vector2 comboStringDimensions;
	
	public GUISkin guiSkin=null;
	public Camera guiCamera=null;

	/// <summary>
	/// Screen-to-reference ratios are read once, when the component is created.
	/// </summary>
	float xFactor=Screen.width*Constants.oneAbove1024;
	float yFactor=Screen.height*Constants.oneAbove768;
	Vector2 realScreenPosition;
	
	float alpha=0.0f;
	
	void Awake()
	{
		emitter=(ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		thisTransform=transform;
		comboString=LocManager.GetTextBySTRID(6);
	}
	
	void Start()
	{
		particleEmitter.emit=false;
		LevelTransitionsController.references.LevelLoaded+=OnLevelLoaded;
		comboStringDimensions=guiSkin.customStyles[4].CalcSize(new GUIContent(comboString));
	}
	
	void OnLevelLoaded()
	{
		Reset();
	}
	
	void Update()
	{		
		// The second test keeps the effect hidden during the first duration seconds of a level. In
		// that window comboStartTime still equals 0, so the first test alone would show the
		// effect.
		if ((Time.timeSinceLevelLoad-comboStartTime<duration) && (Time.timeSinceLevelLoad>duration))
		{
			// fading in and out
			float delta=(Time.timeSinceLevelLoad-comboStartTime)/duration;
			
			alpha=1.0f;
			
			// Alpha rises over the first quarter and falls over the last quarter of duration. For
			// example, with duration 2 and 0.25 s elapsed, delta is 0.125 and alpha is 0.5.
			if (delta<0.25f)
			{
				alpha=delta*4;
			}
			
			if (delta>0.75f)
			{
				alpha=(1.0f-delta)*4;
			}
			
			return;
		}
		alpha=0.0f;
	}
	
	// Shows the combo text over a world position and emits the combo particles there
	public void TriggerComboEffect(Vector3 position)
	{
		comboStartTime=Time.timeSinceLevelLoad;
		Vector3 screenPosition=guiCamera.WorldToScreenPoint(position);
		// Converts to the 1024x768 reference space with a top-left origin. OnGUI scales back by
		// the same factors.
		realScreenPosition=new Vector2(screenPosition.x/xFactor, (Screen.height-screenPosition.y)/yFactor);
		thisTransform.position=position;
		emitter.Emit();
	}
	
	void Reset()
	{
		alpha=0.0f;
		comboStartTime=0.0f;
	}
	
	void OnGUI()
	{
		if (alpha>0.0f)
		{
		GUIUtility.ScaleAroundPivot(new Vector2(xFactor,yFactor),Vector2.zero);
		
		Color oldColor=GUI.color;

		Color c=Color.black;
		c.a=alpha;
		GUI.color=c;
		
		int outlineWidth=2;
		
		// Draws eight black copies offset by 2 units around the centre, which forms the outline
		// behind the white label.
		for(int i=-1; i<=1; i++)
		{
			for (int j=-1; j<=1; j++)
			{
				if (i!=0 || j!=0)
				{
					Rect outlineRect=new Rect(realScreenPosition.x-comboStringDimensions.x*0.5f+i*outlineWidth,realScreenPosition.y-comboStringDimensions.y*0.5f+j*outlineWidth,comboStringDimensions.x,comboStringDimensions.y);
					GUI.Label(outlineRect , comboString, guiSkin.customStyles[4]);				
				}
			}				
		}
		
		c=Color.white;
		c.a=alpha;
		GUI.color=c;
	
		Rect mainRect=new Rect(realScreenPosition.x-comboStringDimensions.x*0.5f,realScreenPosition.y-comboStringDimensions.y*0.5f,comboStringDimensions.x,comboStringDimensions.y);
		GUI.Label(mainRect, comboString, guiSkin.customStyles[4]);
		
		GUI.color=oldColor;
		}
	}
}
