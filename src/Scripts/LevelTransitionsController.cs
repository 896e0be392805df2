/*
 * Boots the game once and then runs every scene change requested through its load methods as one
 * fade-out, async-load, fade-in coroutine. Start loads profiles, starts the logos, loads localized
 * textures, reads optional level.txt and survey.xml files beside the data folder, and picks the
 * first scene. LoadLevel, LoadLevelAndReturnToMainMenu and ReturnToMainMenu all end in
 * FadeOutAndLoadLevel, which fires the references events in order: level ended, unloading, loaded,
 * started. It then starts the phase and re-enables input. The static instance, references and
 * levelBeingLoaded are shared with other code, and the object survives scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;


public class LevelTransitionsController : InputHandler
{
	public string firstLevelToStart;
	public static ReferencesCollection references = new ReferencesCollection();
	private FadeController topLevelFade;
	private PictureTakerController pictureTaker;
	public bool paused;
	public static LevelTransitionsController instance;
	/// <summary>
	/// Non-null only while the startup logos play. FadeOutAndLoadLevel waits on it, then clears it,
	/// and checks it for null to decide whether to show its own progress bar.
	/// </summary>
	private Coroutine logosCoroutine;
	private bool prevFullScreen;
	public Texture2D[] localizedTextures;
	public Coroutine loadingCoroutine;
	private string returnToLevelName;
	private bool storedProgressLoaded;
	/// <summary>
	/// Reset to 0 on each load, and set to the profile's currentPhase only when stored progress is
	/// resumed in a gameplay level.
	/// </summary>
	private int loadedWithPhase;
	public Texture2D blackTexture;
	/// <summary>
	/// Queue consumed from the front, one entry per FadeOutAndLoadLevel call, replacing the
	/// requested name. For example, LoadLevelAndReturnToMainMenu("GreekBalance") queues
	/// [GreekBalance, MainMenu], so the next load of any name after that one goes to MainMenu.
	/// </summary>
	public List<string> overrideLoadList = new List<string>();
	private string surveyUrl = "";
	private string surveyOnQuitUrl = "";
	/// <summary>
	/// Set only for profile-based loads and cleared once a load fully finishes.
	/// </summary>
	public static string levelBeingLoaded = "";
	public bool useProfile = true;
	public static bool cheatsEnabled = false;
	
	void Awake()
	{
		instance = this;
	}
	
	IEnumerator Start()
	{
		ProfilesDatabase.instance.Load();
		ResolutionController.instance.GoFullScreen(ProfilesDatabase.instance.fullScreen);
		
		// Keeps this controller, and the coroutines it runs, alive across
		// Application.LoadLevelAsync.
		DontDestroyOnLoad(this);
		
		yield return StartCoroutine(LogoController.instance.LoadTextures());
		// Not awaited, so the logos keep playing through texture loading and the first level load.
		logosCoroutine = StartCoroutine(LogoController.instance.ShowLogos());
		yield return StartCoroutine(LoadLocalizedTextures());
		
		references.guiController = (InGameGUI)FindObjectOfType(typeof(InGameGUI));
		
		Transform fadeController = transform.FindChild("FadeController");
		topLevelFade = (FadeController)fadeController.gameObject.GetComponent(typeof(FadeController));
		
		pictureTaker = (PictureTakerController)FindObjectOfType(typeof(PictureTakerController));
		
		int graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
		
		// A shader level below 7 ends the application.
		if( graphicsShaderLevel < 7 )
		{
			Utilities.DebugLogError("Graphics card does not support DirectX7, which is minimum requirement for this game.");
			Application.Quit();
		}
		
		if( !Utilities.HasImageEffects() )
		{
			Debug.LogWarning("Graphic card does not support image effects.");
			GrayscaleEffect ge = (GrayscaleEffect)Camera.main.gameObject.GetComponent(typeof(GrayscaleEffect));
			DestroyObject(ge);
		}
		
		LevelSelector levelSelector = (LevelSelector)FindObjectOfType(typeof(LevelSelector));
		
		// Only the first line of level.txt is used, and it replaces the inspector value; an empty
		// file changes nothing.
		string levelOverrideFile = Application.dataPath + "/level.txt";
		
		if( File.Exists(levelOverrideFile) )
		{
			string[] levels = File.ReadAllLines(levelOverrideFile);
			
			if( levels.Length > 0 )
			{
				firstLevelToStart = levels[0];
				Utilities.DebugLog("Starting level override: " + firstLevelToStart);
			}
		}
		
		if( SurveyManager.surveyBuild )
		{
			string surveyFile = Application.dataPath + "/survey.xml";
			
			if( File.Exists(surveyFile) )
			{
				XmlDocument surveyInfo = new XmlDocument();
				surveyInfo.Load(surveyFile);
				
				XmlNodeList urls = surveyInfo.GetElementsByTagName("url");
				
				// Each url element is matched on its type attribute. A later element of the same
				// type overwrites an earlier one, and other types are ignored.
				foreach( XmlNode url in urls )
				{
					if( url.Attributes.GetNamedItem("type").Value.ToLower() == "normal" )
					{
						surveyUrl = url.InnerText;
					}
					else if( url.Attributes.GetNamedItem("type").Value.ToLower() == "interrupted" )
					{
						surveyOnQuitUrl = url.InnerText;
					}
				}
			}
		}
		
		// A LevelSelector's scene takes priority over firstLevelToStart. If neither is set, no
		// level is loaded here.
		if( levelSelector != null && levelSelector.sceneToLoad != "" )
		{
			DestroyObject(levelSelector.gameObject);
			LoadLevel(levelSelector.sceneToLoad);
		}
		else if( firstLevelToStart != "" )
		{
			LoadLevel(firstLevelToStart);
		}
		
		yield break;
	}


	void Update()
	{
		// prevFullScreen is refreshed every frame, so GoFullScreen runs once per change made
		// outside this code.
		if(Screen.fullScreen != prevFullScreen)
		{
			ResolutionController.instance.GoFullScreen(Screen.fullScreen, true);
		}	
		prevFullScreen = Screen.fullScreen;
	}
	
	IEnumerator LoadLocalizedTextures()
	{
		UriBuilder uri = new UriBuilder();
		int textureCount = LocManager.LoadTexturePaths();
		
		// Array index equals texture ID, so GetTexturePathByID(i) fills slot i.
		localizedTextures = new Texture2D[textureCount];
		
		for(int i = 0; i < textureCount; i++)
		{
			uri.Path = Application.dataPath + "/" + LocManager.GetTexturePathByID(i) + ".png";
			WWW loc = new WWW("file://" + uri.Uri.LocalPath);
			
			yield return loc;
			
			Texture2D texture = loc.texture;
			// A failed load is only logged. The null result is still stored and the loop
			// continues.
			if(texture == null)
			{
				Utilities.DebugLogError("Cannot load localized texture: " + uri.Path);
			}
			
			localizedTextures[i] = texture;
			loc.Dispose();
			
			// Marks each texture so it survives scene changes along with this controller.
			DontDestroyOnLoad(localizedTextures[i]);
		}
		
		yield break;
	}
	
	public void LoadLevel(string levelName)
	{
		LoadLevel(levelName, true);
	}
	
	public void LoadLevel(string levelName, bool useProfile)
	{
		instance.useProfile = useProfile;
		
		if( useProfile )
		{
			levelBeingLoaded = levelName;
		}
		
		if( references.levelController )
		{
			references.TriggerLevelEnded();
		}
		
		// A non-profile load from any scene other than StartingScene or MainMenu is redirected.
		// For example, LoadLevel("Credits", false) from a gameplay scene loads MainMenu.
		if( Application.loadedLevelName != "StartingScene" && !useProfile && Application.loadedLevelName != "MainMenu")
		{
			levelName = "MainMenu";
		}
		
		StartCoroutine(FadeOutAndLoadLevel(levelName, useProfile));
	}
	
	public void LoadLevelAndReturnToMainMenu(string levelName)
	{
		instance.useProfile = false;
		
		if( references.levelController )
		{
			references.TriggerLevelEnded();
		}
		
		overrideLoadList.Add(levelName);
		overrideLoadList.Add("MainMenu");
		StartCoroutine(FadeOutAndLoadLevel(levelName, false));
	}
	
	public void ReturnToMainMenu()
	{
		instance.useProfile = false;
		
		if( references.levelController )
		{
			references.TriggerLevelEnded();
		}
		
		StartCoroutine(FadeOutAndLoadLevel("MainMenu", false));
	}
	
	public bool IsInputEnabled()
	{
		return pictureTaker.enabled;
	}
	
	public int GetFirstPhaseNumber()
	{
		return loadedWithPhase;
	}
	
	IEnumerator FadeOutAndLoadLevel(string levelName, bool gameplay)
	{
		// A queued override wins over the name passed in.
		if( overrideLoadList.Count > 0 )
		{
			levelName = overrideLoadList[0];
			overrideLoadList.RemoveAt(0);
		}
		
		if( SurveyManager.surveyBuild )
		{
			// Survey builds replace these three levels with the Survey scene.
			if( levelName.ToLower() == "greekbalance" || levelName.ToLower() == "egyptianmatchtwo" || levelName.ToLower() == "indiantibetanfort" )
			{
				levelName = "Survey";
				levelBeingLoaded = "survey";
			}
		}
		
		loadedWithPhase = 0;
		
		// True only when the caller asked for gameplay and the name matches IsGameplayLevel.
		bool loadingReal = gameplay && IsGameplayLevel(levelName);
		
		EnableInteractions(false);
		
		bool stopProgressBarWaitingLogos = false;
		
		// The logos cover the first load, so the progress bar is started only when they are not
		// running.
		if( logosCoroutine == null )
		{
			ProgressBarController.instance.StartProgress();
			stopProgressBarWaitingLogos = true;
		}
		
		yield return new WaitForEndOfFrame();
		
		if( references.levelController )
		{
			float fadeToBlackTime = 0.5f;
			
			topLevelFade.FadeToBlack(fadeToBlackTime);
			
			float ambientStopTime  = references.levelAudioController.ambientSoundProperties.FadeToSilenceDuration + references.levelAudioController.ambientSoundProperties.FadeToSilenceOffset;
			
			references.levelAudioController.StopAmbientSound();
			
			// Waits for the longer of the picture fade and the ambient fade. For example, 0.5 s of
			// fade against a 1.0 s duration plus 0.2 s offset waits 1.2 s.
			yield return new WaitForSeconds( Mathf.Max(fadeToBlackTime, ambientStopTime) );
		}
		
		// Forces full black even when no level controller ran the fade.
		topLevelFade.SetFade(1.0f);
		
		references.TriggerLevelUnloading();
		
		ProgressBarController.instance.TickProgress();
		
		AsyncOperation async = Application.LoadLevelAsync(levelName);
		
		ProgressBarController.instance.TickProgress();
		
		yield return async;
		
		yield return new WaitForEndOfFrame();
		
		ProgressBarController.instance.TickProgress();
		
		LevelMusicController levelMusicController = (LevelMusicController)FindObjectOfType(typeof(LevelMusicController));
		
		if( levelMusicController != null )
		{
			LevelMusicController.MusicTrackProperties[] properties = levelMusicController.musicClips;
			int musicTracks = properties.Length;
			
			for(int i = 0; i < musicTracks; i++)
			{
				LevelMusicController.MusicTrackProperties musicProp = properties[i];
				
				// Tracks load one at a time, each finishing before the next starts.
				yield return StartCoroutine( musicProp.LoadIfNecessary() );
				
				Utilities.DebugLog("Loaded music for " + musicProp.musicTrackClipName + " " + musicProp.musicTrackClip);
			}
		}

		ProgressBarController.instance.TickProgress();
		
		ComicMusicController comicMusicController = (ComicMusicController)FindObjectOfType(typeof(ComicMusicController));
		
		if( comicMusicController != null )
		{
			for( int i = 0; i < comicMusicController.musicTracks.Length; i++ )
			{
				// Only tracks without a clip are loaded, from Music/<clipName>.dat, and the result
				// is assigned as is.
				if( comicMusicController.musicTracks[i].clip == null )
				{
				
					UriBuilder uri = new UriBuilder();
					
					uri.Path = Application.dataPath + "/Music/" + comicMusicController.musicTracks[i].clipName + ".dat";
					WWW www = new WWW("file://" + uri.Uri.LocalPath);
					
					yield return www;
					
					comicMusicController.musicTracks[i].clip = www.audioClip;
					www.Dispose();
				}
			}
		}
		
		ProgressBarController.instance.TickProgress();
		
		LevelAudioController levelAudioController = (LevelAudioController)FindObjectOfType(typeof(LevelAudioController));
		
		if( levelAudioController != null )
		{
			yield return StartCoroutine( levelAudioController.ambientSoundProperties.LoadIfNecessary() );
		}
		
		ProgressBarController.instance.TickProgress();
		
		if( logosCoroutine != null )
		{
			// Signals that loading is done, then waits for the logo sequence to end.
			LogoController.instance.LoadReady();
			
			yield return logosCoroutine;
		}
		
		ProgressBarController.instance.TickProgress();
		
		
		logosCoroutine = null;
		
		references.TriggerLevelLoaded();
		
		// With no active profile, the name box is shown with only an OK choice, and the loop polls
		// every frame until EnterNameResult creates and activates a profile.
		if( ProfilesDatabase.instance.GetActiveProfile() == null )
		{
			EnterProfileNameBox.instance.EnterProfileNameBoxClosed += EnterNameResult;
			EnterProfileNameBox.instance.AskWithOkOnly();
		}
		
		while( ProfilesDatabase.instance.GetActiveProfile() == null )
		{
			yield return 0;
		}
		
		ProgressBarController.instance.TickProgress();
		
		System.GC.Collect();
		
		ProgressBarController.instance.TickProgress();
		
		if( stopProgressBarWaitingLogos )
		{
			yield return StartCoroutine( ProgressBarController.instance.StopProgressCoroutine() );
		}
		
		storedProgressLoaded = !ProfilesDatabase.instance.GetNeverBeenHereBefore();
		
		if(  storedProgressLoaded && loadingReal )
		{
			loadedWithPhase = ProfilesDatabase.instance.GetActiveProfile().currentPhase;	
		}
		
		// New gameplay progress and non-profile loads both start with the calculator's full time
		// limit.
		if( (loadingReal && !storedProgressLoaded) || !LevelTransitionsController.instance.useProfile )
		{
			ProfilesDatabase.instance.GetActiveProfile().timeLeft = references.calculator.levelTimeLimit;
		}
		
		references.TriggerLevelStarted(loadedWithPhase);
		
		// On a fresh start (phase 0, nothing found) with a start dialog, the view goes
		// black-and-white before the fade-in. Colour returns after the calculator's fade duration,
		// which may differ from the 0.5 s used here.
		if( ProfilesDatabase.instance.GetActiveProfile().currentPhase == 0 && ProfilesDatabase.instance.GetActiveProfile().itemsFound == 0 )
		{
			if( references.calculator.phases[0].onStartDialog != null )
			{
				references.guiController.BlackAndWhiteImmediately(true);
			}
		}
		
		float fadeFromBlackTime = 0.5f;
		
		topLevelFade.FadeFromBlack(fadeFromBlackTime);
		
		yield return new WaitForSeconds(references.calculator.transitionParameters.fadeFromBlackDuration);
		
		if( ProfilesDatabase.instance.GetActiveProfile().currentPhase == 0 && ProfilesDatabase.instance.GetActiveProfile().itemsFound == 0 )
		{
			if( references.calculator.phases[0].onStartDialog != null )
			{
				StartCoroutine(references.guiController.BlackAndWhite(false));
			}
		}
		
		// Input stays disabled until the phase coroutine completes.
		yield return StartCoroutine(references.calculator.StartPhaseCoroutine(loadedWithPhase));
		
		EnableInteractions(true);
		
		levelBeingLoaded = "";
		
		yield break;
	}
	
	void EnterNameResult( EnterProfileNameBox.eResult r)
	{
		if( r == EnterProfileNameBox.eResult.Yes)
		{
			string enteredName = EnterProfileNameBox.instance.enteredText;
			ProfilesDatabase.instance.CreateNewProfile(enteredName);
			ProfilesDatabase.instance.SetProfileActive(enteredName);
		}
	}
	
	public FadeController GetTopLevelFadeController()
	{
		// Looked up lazily, so callers can use it before Start has assigned it.
		if(topLevelFade == null)
		{
			Transform fadeController = transform.FindChild("FadeController");
			topLevelFade = (FadeController)fadeController.gameObject.GetComponent(typeof(FadeController));
		}
		return topLevelFade;
	}
	
	public void EnableInteractions(bool enable)
	{
		// Input enabling and logic pausing are always set as opposites.
		references.TriggerEnableInput(enable);
		references.TriggerLogicPause(!enable);
	}
	
	/// <summary>
	/// Case-insensitive substring test. "GreekBalance" gives true and "MainMenu" gives false.
	/// </summary>
	public static bool IsGameplayLevel( string levelName )
	{
		string lower = levelName.ToLower();
		return lower.Contains("aztec") || lower.Contains("indian") || lower.Contains("easterish") || lower.Contains("chinese") || lower.Contains("greek")|| lower.Contains("egyptian");
	}
	
	void OnGUI()
	{
		bool vertical = ResolutionController.gameViewport.x <= 0.0f;
		bool horizontal = ResolutionController.gameViewport.y <= 0.0f;
		
		// gameViewport's x and y act as margins, and bars are drawn when either is positive. Each
		// bar overlaps the viewport by 1 pixel, and GUI.color is restored afterwards.
		if( !vertical || !horizontal )
		{
			Color c = GUI.color;
			GUI.color = Color.white;
			GUI.depth = -1;
		
			Rect leftBarRect = new Rect(0, 0, ResolutionController.gameViewport.x + 1.0f, Screen.height );
			GUI.DrawTexture(leftBarRect, blackTexture);
		
			Rect rightBarRect = new Rect(ResolutionController.gameViewport.xMax - 1.0f, 0, ResolutionController.gameViewport.x + 1.0f, Screen.height );
			GUI.DrawTexture(rightBarRect, blackTexture);
		
			Rect topBarRect = new Rect(0, 0, Screen.width , ResolutionController.gameViewport.y + 1.0f);
			GUI.DrawTexture(topBarRect, blackTexture);
		
			Rect bottomBarRect = new Rect(0, ResolutionController.gameViewport.yMax - 1.0f, Screen.width, ResolutionController.gameViewport.y );
			GUI.DrawTexture(bottomBarRect, blackTexture);
			
			GUI.color = c;
		}
	}
	
	public override bool OnKeyPressed (KeyCode key)
	{
		return true;
	}
	
	public void OnQuit()
	{
	}
	
	/// <summary>
	/// In survey builds, opens the interrupted URL or the normal one read from survey.xml. Each is
	/// empty if the file did not supply it.
	/// </summary>
	public void OnApplicationQuit()
	{
		if( SurveyManager.surveyBuild )
		{
			if(SurveyManager.surveyOnQuit)
			{
				System.Diagnostics.Process.Start(surveyOnQuitUrl);
			}
			else
			{
				System.Diagnostics.Process.Start(surveyUrl);
			}
		}
	}
}
