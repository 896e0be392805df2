using UnityEngine;

/// <summary>
/// This class handles the screen resolution of the game and
/// grants way to fullscreen/windowed modes
/// </summary>

//this script assumes that you attached it to a camera, it sets the camera viewport rect
[RequireComponent(typeof(Camera))]
public class ResolutionController : MonoBehaviour 
{
	public delegate void FullScreenChangingDelegate();
	public static event FullScreenChangingDelegate FullScreenChanging;	
	
	Camera myCamera;

	Resolution initialScreenResolution;

	void Awake()
	{
		// Set in Awake so the static IsFullScreen and other scripts can reach it before any Start
		// runs. If several controllers exist, the last one to wake is kept.
		instance = this;
		initialScreenResolution = Screen.currentResolution; //Gets initial resolution
	}
	
	// Use this for initialization
	void Start () 
	{
		myCamera = camera;
	}

	public static bool IsFullScreen()
	{
		return instance.fullScreen;
	}
	
	public bool GoFullScreen(bool fs)
	{
		return GoFullScreen(fs,false);	
	}
	
	bool fullScreen;   // if the game is in fullscreen or not
	Rect cameraRect;
	public static ResolutionController instance;

	
	public static Vector2 guiScaleFactor;
	public static float xFactor;
	public static float yFactor;
	public static Rect gameViewport;
	public static float guiWidth;
	public static float guiHeight;
	
	public bool GoFullScreen(bool fs, bool updateOnly)
	{
		// Raised before any change is attempted, so listeners are notified even when the
		// fullscreen switch then fails.
		if (FullScreenChanging != null)
		{
			FullScreenChanging();
		}
		
		//pause the game
		Time.timeScale = 0;

		float cGuiWidth,cGuiHeight;
		
		//search for the resolution with the most appropriate aspect ratio
		
		//Search for the resolution with aspect ratio nearest to inital resolution's
		if(fs)   //Set Fullscreen
		{
			float initAspectRatio = (float)initialScreenResolution.width/(float)initialScreenResolution.height;
			
			// The value -1 means no suitable resolution was found yet. Any value of zero or more
			// lets the switch go ahead; if it is still -1, the call restores the time scale and
			// returns false.
			float diffAspectRatio = -1;
			
			Resolution bestResolution = Screen.currentResolution;
			
			if(initAspectRatio < (4.0f/3.0f)) //If the aspect ratio is narrower than 4/3
			{
				
				// Narrow screens only accept an exact 1024x768 mode. If it is not listed,
				// fullscreen fails.
				foreach(Resolution resolution in Screen.resolutions)
				{
					if(resolution.width == 1024 && resolution.height == 768) //select 1024x768 resolution to emulate XGA (1024x768) so the scaling is the same
					{
						diffAspectRatio = 0;
						bestResolution = resolution;
						break;
					}
				}
			}
			else //Else, search the resolution with the nearest aspect ratio
			{
				foreach(Resolution resolution in Screen.resolutions)
				{
					float resolutionAspectRatio = (float)resolution.width/(float)resolution.height;
					
					Utilities.DebugLog("Checking resolution: " + resolution.width + " x " + resolution.height + ", aspect: " + resolutionAspectRatio);
					// Keeps only modes whose aspect ratio equals the desktop's exactly, compared
					// as floats, and that are at least the base size.
					if(initAspectRatio == resolutionAspectRatio && resolution.width >= Constants.screenWidth && resolution.height >= Constants.screenHeight)
					{
						float difw = Mathf.Abs(resolution.width - Constants.screenWidth); //x
						float difh = Mathf.Abs(resolution.height - Constants.screenHeight); //y
						
						
						// The smaller overshoot ranks the mode. With a 1024x768 base, 1920x1080
						// scores min(896, 312) = 312.
						float diff = Mathf.Min(difw,difh);
						
						if((diffAspectRatio == -1 || diff < diffAspectRatio))
						{
							diffAspectRatio = diff;
							bestResolution = resolution;
						}
					}
				}
			}
			//Force 1280x800 resoltuion to use 4:3 expansion
			if (bestResolution.width == 1280 && bestResolution.height == 800)
			{
				// Replaces 1280x800 with 1280x768 only if that mode is listed. Its aspect ratio is
				// not checked.
				foreach(Resolution resolution in Screen.resolutions)
				{
					if(resolution.width == 1280 && resolution.height == 768) //select 1280x768 resolution
					{
						float difw = Mathf.Abs(resolution.width - Constants.screenWidth); //x
						float difh = Mathf.Abs(resolution.height - Constants.screenHeight); //y
						
						
						float diff = Mathf.Min(difw,difh);
						diffAspectRatio = diff;
						bestResolution = resolution;
						break;
					}
				}
			}

			//Set values
			if(diffAspectRatio > -1) 
			{
				Utilities.DebugLog("Best resolution is: "+ bestResolution.width +" x " + bestResolution.height);
				
				float screenH = bestResolution.height;
				float screenW = bestResolution.width;
				
				//new calculation that will work with anamorphic resolutions
				float minResourceFactor = Mathf.Min( screenH / Constants.screenHeight, screenW / Constants.screenWidth ); 
				
				// The base area is scaled uniformly to fit. Example with a 1024x768 base on
				// 1920x1080: factor min(1.406, 1.875) = 1.406, area 1440x1080, viewport x = (1920
				// - 1440) / 2 = 240.
				float gameResolutionHeight = Constants.screenHeight * minResourceFactor;
				float gameResolutionWidth = Constants.screenWidth * minResourceFactor; // baseAspectRatio is 1.3333
				
				cameraRect.x = 0;
				cameraRect.width = 1;
				cameraRect.y = 0;
				cameraRect.height = 1;
				
				//in fullscreen there is no change in aspect ratio so no adaptation is created to fit game area inside screen
				gameViewport.x = (screenW - gameResolutionWidth) / 2.0f;
				gameViewport.y = 0;
				gameViewport.width = gameResolutionWidth;
				gameViewport.height =  gameResolutionHeight;
				
				cGuiWidth = Constants.screenWidth;
				cGuiHeight = Constants.screenHeight;

				guiWidth = cGuiWidth;
				guiHeight = cGuiHeight;
				Screen.SetResolution((int)screenW, (int)screenH, true);
				// The GUI scale comes from the viewport size, so the GUI fills the scaled game
				// area.
				xFactor = gameViewport.width * Constants.oneAbove1024;
				yFactor = gameViewport.height * Constants.oneAbove768;

			}
			else
			{
				Debug.LogWarning("Cannot set fullscreen resolution!");
				Time.timeScale = 1;
				return false;
			}
		}
		else   //Set Windowed
		{
			cameraRect.y = 0;
			cameraRect.x = 0;
			cameraRect.height = 1;
			cameraRect.width = 1;
			
			gameViewport.y = 0;
			gameViewport.x = 0;
			
			guiWidth = gameViewport.width = cGuiWidth = Constants.screenWidth;
			guiHeight = gameViewport.height = cGuiHeight = Constants.screenHeight;

			Utilities.DebugLog("Switching to windowed with params " + Screen.fullScreen + ", " + fullScreen);
	
			Screen.SetResolution((int)Constants.screenWidth,(int)Constants.screenHeight,false); //windowed
			
			//if the screen is not larger than 1024x768 in both directions, calculate aspect ratio and difference in factor
			//to display screen accordingly
			if(!(Screen.width > Constants.screenWidth && Screen.height > Constants.screenHeight))
			{
				float minResourceFactor = Mathf.Min(Screen.height / Constants.screenHeight, Screen.width / Constants.screenWidth );
				float gameResolutionWidth = Constants.screenWidth * minResourceFactor;
				float gameResolutionHeight = Constants.screenHeight * minResourceFactor; // baseAspectRatio is 1.3333
				
				// On a small window only the GUI size shrinks. The viewport stays at the base
				// size.
				guiWidth = cGuiWidth = gameResolutionWidth;
				guiHeight = cGuiHeight = gameResolutionHeight;
				
				gameViewport.x = 0;
				gameViewport.y = 0;
				gameViewport.width = Constants.screenWidth;
				gameViewport.height =  Constants.screenHeight;
				
			}
			
			xFactor = guiWidth * Constants.oneAbove1024;
			yFactor = guiHeight * Constants.oneAbove768;
		}
		
		//Update camera
		ResolutionController[] controllers = (ResolutionController[])GameObject.FindObjectsOfType(typeof(ResolutionController));
		foreach(ResolutionController controller in controllers)
		{
			// Controllers whose Start has not run yet have no cached camera, so it is fetched
			// here.
			if(controller.myCamera == null) controller.myCamera = (Camera)controller.GetComponent(typeof(Camera));
			
			// Every controller gets the same rect, which is always the full screen.
			controller.myCamera.rect = cameraRect;
		}

		guiScaleFactor.x = xFactor;
		guiScaleFactor.y = yFactor;
		fullScreen = fs;
		// Persisted only on success. The failing path returns before this and leaves fullScreen
		// unchanged.
		ProfilesDatabase.instance.fullScreen = fullScreen;
		ProfilesDatabase.instance.SaveOptions();
		//unpause
		Time.timeScale = 1;
		return true;
	}

	/// <summary>
	/// Every call must be paired with EndGui. Controls are offset by the viewport and then scaled
	/// from its top-left corner.
	/// </summary>
	public static void BeginGui()
	{
		GUI.BeginGroup(gameViewport);
		GUIUtility.ScaleAroundPivot(guiScaleFactor, Vector2.zero);
	}

	public static void EndGui()
	{
		GUI.EndGroup();
	}
}
