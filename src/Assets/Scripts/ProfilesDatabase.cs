/*
 * Keeps every player profile in memory and on disk, and treats the list's first entry as the
 * active profile. Load reads an optional folder prefix and makes sure the save folder exists. It
 * then deserializes up to 20 files named Profile0 to Profile19, applies the active profile's
 * settings and reads the fullscreen option. Game events (level, comic and phase changes, found
 * items, tutorials) update the active profile and write it straight back through
 * SaveActiveProfile. Changes to the list itself rewrite every file through SaveProfiles. Most
 * progress methods are skipped, or return fixed answers, unless
 * LevelTransitionsController.instance.useProfile is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public class ProfilesDatabase : MonoBehaviour
{
	public delegate void ActiveProfileChangedDelegate( string newProfile );

	/// <summary>
	/// Set in Awake, so it is null until an instance has woken.
	/// </summary>
	public static ProfilesDatabase instance;
	ActiveProfileChangedDelegate activeProfileChangedHandlers;

	public List< ProfileDesc > profiles = new List< ProfileDesc >();
	public bool fullScreen = true;

	/// <summary>
	/// Handlers receive a profile name. LoadProfiles raises the event for the profile in slot 0,
	/// and SetProfileActive raises it after a switch.
	/// </summary>
	public event ActiveProfileChangedDelegate ActiveProfileChanged
	{
		add
		{
			activeProfileChangedHandlers += value;
		}
		remove
		{
			activeProfileChangedHandlers -= value;
		}
	}

	/// <summary>
	/// Appended to the save folder's name, so different prefixes keep separate sets of profiles. It
	/// is filled from the first line of prefix.txt.
	/// </summary>
	public static string PROFILE_PREFIX = "";

	void Awake()
	{
		instance = this;
	}

	public void Load()
	{
		LoadPrefix();

		// The prefix must be loaded before this path is built. Settings are applied only when a
		// profile exists, because ActiveProfileApplySettings reads profiles[0].
		string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "/Example Studio/Jodie Drake and The World in Peril" + PROFILE_PREFIX + "/";
		if ( !Directory.Exists( path ) )
		{
			Directory.CreateDirectory( path );
		}

		LoadProfiles();
		ProfileDesc profile = GetActiveProfile();
		if ( profile != null )
			ActiveProfileApplySettings();
		LoadOptions();
	}

	/// <summary>
	/// Returns the lowest slot from 0 to 19 that has no file, or -1 when all 20 exist.
	/// </summary>
	int FindFreeProfileIndex()
	{
		string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "/Example Studio/Jodie Drake and The World in Peril" + PROFILE_PREFIX + "/";
		for ( int i = 0; i < 20; ++i )
		{
			string filePath = path + "Profile" + i;
			if ( !File.Exists( filePath ) )
				return i;
		}

		Debug.LogError("Cannot find free profile index!");

		//we failed, return -1

		return -1;
	}

	public void LoadOptions()
	{
		// On first run the key is missing, so the current field (true by default) is written first
		// and then read back.
		if ( !PlayerPrefs.HasKey( "FullScreen" ) )
		{
			SaveOptions();
		}

		fullScreen = PlayerPrefs.GetInt( "FullScreen" ) == 1;
	}

	public void SaveOptions()
	{
		PlayerPrefs.SetInt( "FullScreen", !fullScreen ? 0 : 1 );
	}

	/// <summary>
	/// Counts a hit and extends the current streak; a streak of 4 with a longest of 4 becomes 5 and
	/// 5. An active profile must exist.
	/// </summary>
	public void ActiveProfileHit()
	{
		profiles[0].hits++;
		if ( ++profiles[0].currentHitSeries > profiles[0].longestHitSeries )
		{
			profiles[0].longestHitSeries = profiles[0].currentHitSeries;
		}
	}

	public void ActiveProfileFail()
	{
		profiles[0].failures++;
		// A failure resets the streak, but the longest streak is kept.
		profiles[0].currentHitSeries = 0;
	}

	public void ActiveProfileStartTimer()
	{
		profiles[0].startTime = Time.time;
	}

	public void ActiveProfileStopTimer()
	{
		// A startTime of 0 means not started. Otherwise the elapsed time is added and the clock
		// restarts from now: a start of 10 and a stop at 25 adds 15 and moves the start to 25.
		if ( profiles[0].startTime == 0 )
			return;

		profiles[0].playTime += Time.time - profiles[0].startTime;
		profiles[0].startTime = Time.time;
	}

	void LoadPrefix()
	{
		// Only the first line of prefix.txt is used. A missing or empty file keeps the current
		// prefix.
		string path = Application.dataPath + "/prefix.txt";
		if ( File.Exists( path ) )
		{
			string[] lines = File.ReadAllLines( path );
			if ( lines.Length > 0 )
			{
				PROFILE_PREFIX = lines[ 0 ];
				Utilities.DebugLog("Prefix: " + PROFILE_PREFIX);
			}
		}
	}

	public void LoadProfiles()
	{
		int profileNum = 0;
		string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "/Example Studio/Jodie Drake and The World in Peril" + PROFILE_PREFIX + "/";
		// Slots are scanned in order, so list order follows the file numbers and Profile0 becomes
		// the active profile. A file whose Base64 decoding or deserialization throws is skipped,
		// and later profiles move down one index.
		for ( int i = 0; i < 20; ++i )
		{
			string filePath = path + "Profile" + i;
			if ( File.Exists( filePath ) )
			{
				//read the file
				string result = System.IO.File.ReadAllText( filePath );
				// Convert back to a profile instance
				ProfileDesc profile = null;
				try {
			
				MemoryStream dataStream = new MemoryStream( System.Convert.FromBase64String( result ) );
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new VersionDeserializationBinder();

					profile = (ProfileDesc)formatter.Deserialize( dataStream);
				} catch {
					Utilities.DebugLog("Wrong profile version");
					continue;
				}

				profiles.Add( profile );
				++profileNum;

				// Handlers are told only about the profile read from slot 0.
				if ( i == 0 && activeProfileChangedHandlers != null )
				{
					activeProfileChangedHandlers( profile.name );
				}
			}
		}
	}

	public void SaveActiveProfile()
	{
		string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "/Example Studio/Jodie Drake and The World in Peril" + PROFILE_PREFIX + "/";
		// Writes profiles[0] to Profile0 as Base64 text of BinaryFormatter output, which
		// LoadProfiles reverses.
		File.Delete( path + "Profile0" );

		MemoryStream dataStream = new MemoryStream ();
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize (dataStream, profiles [0] );
		string result = System.Convert.ToBase64String( dataStream.ToArray() );
		
		System.IO.File.WriteAllText( path + "Profile0", result );
	}

	public void SaveProfiles()
	{
		string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) + "/Example Studio/Jodie Drake and The World in Peril" + PROFILE_PREFIX + "/";
		// All 20 slots are deleted first so that removed profiles leave no files behind. List
		// index i is then written to file i, which keeps the active profile in slot 0.
		for ( int i = 0; i < 20; ++i )
		{
			File.Delete( path + "Profile" + i );
		}

		for ( int i = 0; i < profiles.Count; ++i )
		{	
			MemoryStream dataStream = new MemoryStream ();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize (dataStream, profiles [i] );
			string result = System.Convert.ToBase64String( dataStream.ToArray() );
			
			System.IO.File.WriteAllText( path + "Profile" + i, result );
		}
	}

	/// <summary>
	/// A name is valid when no existing profile matches it ignoring case; "Pilot" is rejected if
	/// "pilot" exists.
	/// </summary>
	public bool IsNameValid( string profileName )
	{
		foreach ( var p in profiles )
		{
			if ( CompareProfileNames( p.name, profileName ) )
			{
				return false;
			}
		}
		
		return true;
	}

	public bool CreateNewProfile( string profileName )
	{
		if ( !IsNameValid( profileName ) )
		{
			return false;
		}
		
		ProfileDesc profile = new ProfileDesc();
		profile.name = profileName;
		// The new profile is appended, so it becomes active only if the list was empty. The
		// settings applied afterwards are always those of profiles[0].
		profiles.Add( profile );
		
		SaveProfiles();
		ActiveProfileApplySettings();

		return true;
	}

	/// <summary>
	/// Copies the active profile's volumes and cursor choice into static fields. A Windows player
	/// always gets the hardware cursor, whatever is saved.
	/// </summary>
	public void ActiveProfileApplySettings()
	{
		//apply the music volume
		LevelMusicController.profileVolume = profiles[0].musicVolume;
		
		// apply the sound volume
		OneShotAudioController.profileVolume = profiles[0].soundVolume;
		
		// apply the ambient volume
		LevelAudioController.profileVolume = profiles[0].ambientVolume;

		CursorController.hardwareCursor = profiles[0].hardwareCursor;

		if (Application.platform == RuntimePlatform.WindowsPlayer)
			CursorController.hardwareCursor = true;
	}

	public int GetNumberOfProfiles()
	{
		return profiles.Count;
	}

	public string GetProfileName( int index )
	{
		return profiles[ index ].name;
	}

	public void GetProfileInfo( int index, out string currentScene, out int currentChapter )
	{
		currentScene = profiles[ index ].currentScene;
		currentChapter = profiles[ index ].currentChapter;
	}

	public void SetProfileActive( string name )
	{
		// The loop starts at 1 because index 0 is already active. A match moves to the front and
		// all files are rewritten. Handlers fire even if no profile was moved.
		for ( int i = 1; i < profiles.Count; ++i )
		{
			ProfileDesc profile = profiles[ i ];
			if ( CompareProfileNames( name, profile.name ) )
			{
				// move the profile in the list
				profiles.Remove( profile );
				profiles.Insert( 0, profile );
				SaveProfiles();

				break;
			}
		}
		
		if ( activeProfileChangedHandlers != null )
		{
			activeProfileChangedHandlers( name );
		}
	}

	public void RemoveProfile( string name )
	{
		// Only the first case-insensitive match is removed. Removing index 0 makes the next
		// profile active.
		for ( int i = 0; i < profiles.Count; ++i )
		{
			ProfileDesc profile = profiles[ i ];
			if ( CompareProfileNames( name, profile.name ) )
			{
				//remove the profile from the list
				profiles.Remove( profile );
				SaveProfiles();

				break;
			}
		}
	}

	public ProfileDesc GetActiveProfile() 
	{
		if ( profiles.Count == 0 )
		{
			return null;
		}

		return profiles[ 0 ];
		
	}

	public static bool CompareProfileNames( string p1, string p2 )
	{
		return p1.ToLower() == p2.ToLower();
	}

	public void LevelChanged( string newLevel )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}

		ProfileDesc profile = GetActiveProfile();
		if ( profile == null )
		{
			return;
		}

		// Leaving a non-empty scene records it, lowercased, as completed. The new scene is stored
		// lowercased and the item bits are cleared, so the next level starts with no items found.
		if ( profile.currentScene != "" && !profile.levelsCompleted.Contains( profile.currentScene ) )
		{
			profile.levelsCompleted.Add( profile.currentScene.ToLower() );
		}
		profile.currentScene = newLevel.ToLower();
				
		profile.itemsFound = 0;
		SaveActiveProfile();

	}

	public void NextChapter()
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}

		ProfileDesc profile = GetActiveProfile();
		if ( profile == null )
		{
			return;
		}

		Utilities.DebugLog("Progressing chapter from " + profile.currentChapter + " to " + (profile.currentChapter+1));

		++profile.currentChapter;
		SaveActiveProfile();
	}

	public void StoreComicProgress( string newLevel )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}
		
		ProfileDesc profile = GetActiveProfile();
		if ( profile == null )
		{
			return;
		}
		
		// The stored scene is treated as the comic that has just been shown. The first viewing of
		// comics 1, 2, 4, 6, 8 or 10 advances the chapter, so chapter 0 becomes 1 after "Comic 1".
		if ( profile.currentScene != "" )
		{
			string currentComic = profile.currentScene.ToLower();
			if ( !profile.comicsSeen.Contains( currentComic ) )
			{
				profile.comicsSeen.Add( currentComic );

				//progress the chapter
				if ( currentComic == "comic 1" || currentComic == "comic 2"
				    || currentComic == "comic 4" || currentComic == "comic 6"
				    || currentComic == "comic 8" || currentComic == "comic 10")
				{
					// NextChapter saves the profile as well, and the profile is saved again below
					// after the scene is updated.
					instance.NextChapter();
				}
			}
		}
		profile.currentScene = newLevel.ToLower();
		
		SaveActiveProfile();
	}

	public bool IsSceneSavedInProgress( string sceneName )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return false;
		}

		ProfileDesc profile = GetActiveProfile();
		// The name is lowercased to match how LevelChanged stores completed levels.
		return profile.levelsCompleted.Contains( sceneName.ToLower() );
	}

	public bool WasComicSeen( string sceneName )
	{
		ProfileDesc profile = GetActiveProfile();
		// This needs an active profile and does not check useProfile.
		return profile.comicsSeen.Contains( sceneName.ToLower() );
	}

	public void OnItemFound( int itemId )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}
		
		ProfileDesc profile = GetActiveProfile();
		// Item 3 gives the flag 8 (binary 1000). C# uses only the low six bits of a ulong shift
		// count, so the ids that work are 0 to 63. The timer's remaining time is saved along with
		// the flag.
		ulong flag = ((ulong)1) << itemId;
		profile.itemsFound |= flag;

		profile.timeLeft = TimerController.instance.GetTimeLeft();
		SaveActiveProfile();
	}

	public bool IsItemFound( int itemId )
	{
		if ( !LevelTransitionsController.instance.useProfile )
			return false;

		ProfileDesc profile = GetActiveProfile();

		// True when that item's bit is set.
		return!( (profile.itemsFound & (((ulong)1) << itemId)) == 0);
	}

	public void OnPhaseChanged(int newPhase, bool newLevel ,string newLevelName)
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}

		// A phase change clears the found items and resets the hint level. When newLevel is true
		// the phase is set to 0 whatever newPhase was.
		GetActiveProfile().currentPhase = newPhase;
		GetActiveProfile().itemsFound = 0;
		GetActiveProfile().hintLevel = 1.0f;

		if ( newLevel )
		{
			GetActiveProfile().currentPhase = 0;
		}

		SaveActiveProfile();
	}

	public int GetCurrentPhase()
	{
		return GetActiveProfile().currentPhase;
	}

	public bool ShowTutorial( TutorialDescriptor desc )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return true;
		}

		// The key joins the loaded scene name and the descriptor name, so each tutorial shows once
		// per scene. It is recorded and saved on its first showing, and later calls return false.
		string tutorialName = Application.loadedLevelName + "@" + desc.name;
		ProfileDesc profile = GetActiveProfile();
		if ( profile.tutorialsShown.Contains( tutorialName ) ) 
		{
			return false;
		}

		profile.tutorialsShown.Add( tutorialName );
		SaveActiveProfile();

		return true;
	}

	public void OnNewPhaseStarted( )
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}

		ProfileDesc profile = GetActiveProfile();
		
		// The flag is cleared when a phase starts and set again when it ends (OnPhaseEnded).
		profile.neverBeenHereBefore = false;
		
		SaveActiveProfile();
	}

	public void OnPhaseEnded()
	{
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return;
		}
		
		ProfileDesc profile = GetActiveProfile();
		
		profile.neverBeenHereBefore = true;
		
		SaveActiveProfile();
	}

	public bool GetNeverBeenHereBefore()
	{
		// When profiles are disabled this always returns true.
		if ( !LevelTransitionsController.instance.useProfile )
		{
			return true;
		}

		return GetActiveProfile().neverBeenHereBefore;
	}

}
