/*
 * Runs a pair-matching game over the child Match2Switch objects. Each stage takes a growing,
 * even-sized prefix of the switches, pairs them at random, gives each pair one shared texture and
 * hides the rest. Level-start and phase-switch events start stages, and unloading unsubscribes.
 * Pushes and pulls from switches fill two selection fields. ResolveState then either accepts a
 * matching pair or deselects a mismatch after a short delay, and the static pairSelected flag
 * stays true while either outcome plays out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Match2SwitchCollector : RightButtonInputHandler
{
	List<Match2Switch> switches = new List<Match2Switch>();
	List<Match2Switch> activeSwitches;
	List<int> drawnList = new List<int>();
	
	private TimerController timer;
	private int stageNumber;
	
	public Texture2D[] switchTextures;
	public StageCompletedIndicator[] stageCompletedIndicators;
	
	public Match2Switch firstSwitchSelected;
	public Match2Switch secondSwitchSelected;
	public static bool pairSelected = false;
	
	public static Match2SwitchCollector instance;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start ()
	{
		foreach(Component s in transform.GetComponentsInChildren(typeof(Match2Switch)))
		{
			switches.Add((Match2Switch) s);
		}
		
		// These handlers stay attached until OnLevelUnloading removes the same three.
		LevelTransitionsController.references.LevelStarted += this.OnLevelStarted;
		LevelTransitionsController.references.PhaseSwitched += this.OnPhaseSwitched;
		LevelTransitionsController.references.LevelUnloading += this.OnLevelUnloading;
	}
	
	void OnPhaseSwitched(int newPhase)
	{
		StartNewStage();
	}
	
	void OnLevelStarted(int phaseNumber)
	{
		// stageNumber is only set here; later phases rely on StartNewStage incrementing it.
		this.stageNumber = phaseNumber;
		StartNewStage();
	}
	
	void OnLevelUnloading()
	{
		LevelTransitionsController.references.LevelStarted -= this.OnLevelStarted;
		LevelTransitionsController.references.PhaseSwitched -= this.OnPhaseSwitched;
		LevelTransitionsController.references.LevelUnloading -= this.OnLevelUnloading;
	}
	
	public IEnumerator ShowStageCompletedIndicatorCoroutine(int phase)
	{
		// The phase indexes the indicator array directly, so it must be below its length.
		StageCompletedIndicator indicator = this.stageCompletedIndicators[phase];
		
		yield return StartCoroutine(indicator.OnCompletedCoroutine());
	}

	public void StageCompletedImmediately(int phase)
	{
		this.stageCompletedIndicators[phase].Completed();
	}
	
	public bool IsPushValid(Match2Switch s)
	{
		// Rejects a repeat push of a switch that is already selected, and any switch not in the
		// current stage.
		if (s == firstSwitchSelected || s == secondSwitchSelected)
		{
			return false;
		}
		
		if (!activeSwitches.Contains(s))
		{
			return false;
		}
		
		return true;
	}
	
	public void SwitchOnPush(Match2Switch s)
	{
		if (firstSwitchSelected == null)
		{
			firstSwitchSelected = s;
		}
		else if (secondSwitchSelected == null)
		{
			secondSwitchSelected = s;
		}
		else
		{
			// A third push while two are selected deselects both with a miss sound, then starts a
			// new selection.
			PullSwitches();
			firstSwitchSelected = s;
		}
	}
	
	void PullSwitches()
	{
		if (firstSwitchSelected != null && secondSwitchSelected != null)
		{
			firstSwitchSelected.VisualizeDeselect();
			secondSwitchSelected.VisualizeDeselect();
			
			secondSwitchSelected = null;
			firstSwitchSelected = null;
			
			LevelTransitionsController.references.levelAudioController.TriggerEvent("MatchMiss");
		}
	}	

	public void SwitchOnPull(Match2Switch s)
	{
		if (firstSwitchSelected == s)
		{
			firstSwitchSelected = null;
		}
		else if (secondSwitchSelected == s)
		{
			secondSwitchSelected = null;
		}
		else
		{
			Debug.LogError("Invalid pull operation");
		}
	}

	
	IEnumerator CompleteStageCoroutine()
	{
		yield return new WaitForSeconds(2.0f);
		
		LevelTransitionsController.references.calculator.CompletePhase();
	}
	
	IEnumerator CollectPicturesCoroutine()
	{
		// The selections are copied first because ResolveState clears both fields right after
		// starting this coroutine.
		Match2Switch selected = firstSwitchSelected;
		Match2Switch partner = secondSwitchSelected;
		
		yield return new WaitForSeconds(0.5f);
		
		LevelTransitionsController.references.calculator.CollectPicture(selected);
		
		yield return new WaitForSeconds(0.5f);
		
		LevelTransitionsController.references.calculator.CollectPicture(partner);
		
		Match2SwitchCollector.pairSelected = false;
	}
	
	public void ResolveState(Match2Switch s)
	{
		Match2Switch first = firstSwitchSelected;
		Match2Switch second = secondSwitchSelected;
		// Acts only when s completes a two-switch selection.
		if ( (first != null && second == s)
				|| (second != null && first == s))
		{
			pairSelected = true;
			
			// myPair links were set when the stage was built.
			if (s.myPair == first || s.myPair == second)
			{
				LevelTransitionsController.references.levelAudioController.TriggerEvent("MatchDing");
				
				first.SetAccepted(true);
				second.SetAccepted(true);	
				
				StartCoroutine(CollectPicturesCoroutine());
				
				activeSwitches.Remove(first);
				activeSwitches.Remove(second);
				
				firstSwitchSelected = null;
				secondSwitchSelected = null;
			}
			else
			{
				StartCoroutine(PullCoroutine());
			}
		}
	}
	
	IEnumerator PullCoroutine()
	{
		Match2Switch first = firstSwitchSelected;
		Match2Switch second = secondSwitchSelected;
		
		bool inProgress = false;
		// If either selection changes during the wait, the captured pair is left alone rather than
		// pulled.
		FactorComponent factor = new FactorComponent(0.5f);
		while (factor.DoLoop(Time.deltaTime))
		{
			if (first != firstSwitchSelected || second != secondSwitchSelected)
			{
				inProgress = true;
				break;
			}
			yield return null;
		}
		
		if (!inProgress 
			&& first == firstSwitchSelected && second == secondSwitchSelected)
		{
			PullSwitches();
		}
		
		Match2SwitchCollector.pairSelected = false;
		yield return null;
	}
		
	Texture2D DrawTexture()
	{
		// Picks a random start and probes forward to the next unused texture. With 4 textures,
		// {1,2} drawn and a start of 1, it gives 3. When every texture is used, it logs an error
		// and reuses the start index.
		int texId = (int)(Random.value * switchTextures.Length);
		int first = texId;
		
		while (drawnList.Contains(texId))
		{
			texId = (texId + 1) % switchTextures.Length;
			if (texId == first)
			{
				Debug.LogError("Match2 error: No more textures to draw from!");
				break;
			}
		}
		
		drawnList.Add(texId);
		
		return switchTextures[texId];
	}
	
	void StartNewStage()
	{
		drawnList.Clear();
		
		// Stage size grows as stageNumber rises. With 12 switches and 3 indicators, stages 0, 1
		// and 2 get 12/3=4, 12/2=6 and 12/1=12. Max keeps the divisor at least 1 after that.
		int numOfSwitches = switches.Count
				/ Mathf.Max(1, stageCompletedIndicators.Length - stageNumber);
		
		// An odd count is rounded up so every switch gets a partner, so 10/3=3 becomes 4.
		if ((numOfSwitches & 1) == 1)
		{
			++numOfSwitches;
		}
		
		List<Match2Switch> newSwitches = switches.GetRange(0, numOfSwitches);
		
		activeSwitches = new List<Match2Switch>();
		
		// Each pass removes two random switches, and the even count means the second pick always
		// exists.
		while(newSwitches.Count > 0)
		{
			int i = (int)(Random.value * newSwitches.Count);
			Match2Switch first = newSwitches[i];
			newSwitches.RemoveAt(i);
			
			i = (int)(Random.value * newSwitches.Count);
			Match2Switch second = newSwitches[i];
			newSwitches.RemoveAt(i);
			
			first.myPair = second;
			second.myPair = first;
			
			Texture2D tex = DrawTexture();
			
			first.SetSymbolTexture(tex);
			second.SetSymbolTexture(tex);
			
			activeSwitches.Add(first);
			activeSwitches.Add(second);
		}
		
		// This makes the next phase switch build a larger stage.
		stageNumber++;
		
		firstSwitchSelected = null;
		secondSwitchSelected = null;
		
		foreach (Match2Switch s in switches)
		{
			// Only switches outside the stage are hidden here.
			if (!activeSwitches.Contains(s))
			{
				s.Hide();
			}
		}
	}
	
	public bool IsSwitchActiveInThisPhase(Match2Switch s)
	{
		return activeSwitches.Contains(s);
	}

	public override void OnMouseRButtonClick()
	{
		// A right click re-clicks the first selected switch, if there is one.
		if (firstSwitchSelected != null)
		{
			firstSwitchSelected.OnMouseClick();
		}
	}
	
	
	void Update()
	{
		// With cheats enabled, space completes the level and destroys this collector.
		if (Input.GetKeyDown(KeyCode.Space) && LevelTransitionsController.cheatsEnabled)	// On spacebar hit
		{
			LevelTransitionsController.references.calculator.CompleteLevel();
			DestroyObject(this.gameObject);
		}
	}
}
