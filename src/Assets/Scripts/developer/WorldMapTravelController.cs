/*
 * Drives a world-map scene in one of two modes, chosen from the shot controller once the first
 * frame has ended. In the non-interactive mode, TravelCoroutine moves an avatar from waypoint to
 * waypoint with the camera overhead, drops a marker at each city, then forces the shot to skip. In
 * the interactive mode, OnGUI draws an outlined title plus a tooltip near the mouse for the
 * nearest active travel target and map locker. Target controllers fill waypoints and overlayTexts
 * when clicked. OnDisable destroys the camera-attached objects, but only once a trip has started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapTravelController : ComicComponent
{
	/// <summary>
	/// One stop on the route; realName is filled from the localized string of name when a trip
	/// starts.
	/// </summary>
	[System.Serializable]
	public class Waypoint
	{
		public Transform transform;
		public LocObject name;
		public string realName;
		
		public Vector2 screenPos;
		public float appearTime = 0;
	}
	
	bool isInteractive = false;
	
	public Waypoint[] waypoints;
	public WorldMapTravelTargetController[] targets;
	public LocObject[] overlayTexts;
	
	public Transform avatarTransform;
	public GameObject cityMarkerPrefab;
	
	public ComicShotController myShotController;
	
	public GUISkin skin;
	public Transform[] cameraAttachedObjects;
	
	Transform cameraTransform;
	Camera cameraComponent;
	Transform myTransform;
	
	string selectDestination;
	
	public float avatarSpeed;
	
	Transform currentWaypointTransform;
	/// <summary>
	/// Index of the waypoint being travelled to; after the last city it equals waypoints.Length.
	/// </summary>
	int currentWaypointIndex = 0;
	Vector3 directionNormalized;
	
	/// <summary>
	/// Set when TravelCoroutine begins, so OnDisable destroys the camera-attached objects only
	/// after they were reparented.
	/// </summary>
	bool started = false;
	
	float timeSinceStart;
	
	bool usingProfile;
	
	IEnumerator Start()
	{
		usingProfile = LevelTransitionsController.instance.useProfile;
		topLeftRect = new Rect(20, 20, 500, 40);
		fullScreenRect = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
		
		// The shot controller and camera references are read only after the first frame has ended.
		yield return new WaitForEndOfFrame();
		
		isInteractive = myShotController.isInteractive;
		
		cameraComponent = LevelTransitionsController.references.cameraController.camera;
		cameraTransform = cameraComponent.transform;
		
		if (!isInteractive)
		{
			timeSinceStart = Time.timeSinceLevelLoad;
			StartCoroutine(TravelCoroutine());
		}
		else
		{
			selectDestination = LocManager.GetTextBySTRID(1099999);
	
			cameraComponent = LevelTransitionsController.references.cameraController.camera;
			// Interactive mode uses an orthographic view of size 3.5 from 1000 units above the
			// origin.
			cameraComponent.orthographicSize = 3.5f;
			cameraTransform.position = Vector3.zero;
			cameraComponent.transform.position = Vector3.up * 1000;
			
			// OnGUI scans these map lockers for tooltips, so this array must exist before
			// interactive drawing.
			Component[] comps = GetComponentsInChildren(typeof(MapLocker));
			mapLockers = new MapLocker[comps.Length];
			for (int i = 0; i < comps.Length; i++)
				mapLockers[i] = (MapLocker)comps[i];
			
			timeSinceStart = Time.timeSinceLevelLoad;
		}
	}
	
	/// <summary>
	/// The travel loop runs only while this is false; it is reset at each trip start.
	/// </summary>
	bool skipRequest = false;

	public IEnumerator TravelCoroutine()
	{
		started = true;
		myTransform = transform;
		
		for (int i = 0; i < waypoints.Length; i++)
			waypoints[i].realName = LocManager.GetTextBySTRID(waypoints[i].name.stringId);

		
		// The trip starts at waypoint 0. Because the avatar is snapped onto it, the first loop
		// pass sees distance 0 and counts that city as reached at once.
		currentWaypointTransform = waypoints[currentWaypointIndex].transform;
		
		cameraTransform.position = currentWaypointTransform.position + Vector3.up * 1000;
		
		Transform[] objects = cameraAttachedObjects;
		
		// Attaches each listed object to the camera so it follows the view during the trip.
		foreach (Transform t in objects)
		{
			t.parent = cameraTransform;
			t.localPosition = cameraTransform.TransformDirection(Vector3.down * 10);
		}

		directionNormalized = currentWaypointTransform.position - avatarTransform.position;
		directionNormalized.y = 0;	
		directionNormalized.Normalize();
		avatarTransform.position = currentWaypointTransform.position;
		SetCameraPosition(avatarTransform.position);
		
		skipRequest = false;
		
		// Holds last frame's distance. If the distance grows, the avatar has overshot the city,
		// which counts as arriving. For example, 0.05 then 0.03 keeps moving, but 0.03 then 0.04
		// triggers arrival.
		float bestDistanceLeft = float.MaxValue;
		
		while (!skipRequest)
		{
			float distance = Vector3.Distance(avatarTransform.position, currentWaypointTransform.position);
			
			if (distance < 0.02f || distance > bestDistanceLeft)
			{
				// CITY REACHED
				TextMesh text = (TextMesh)waypoints[currentWaypointIndex].transform.GetComponentInChildren(typeof(TextMesh));
				if (text != null)
					text.text = waypoints[currentWaypointIndex].realName;
				
				// At the last city the index is pushed past the end, a final marker is placed and
				// the loop ends.
				if (currentWaypointIndex + 1 == waypoints.Length)
				{
					currentWaypointIndex++;
					
					CreateCityMarkerAtPosition(avatarTransform.position);
					
					break;
				}
				
				currentWaypointTransform = waypoints[++currentWaypointIndex].transform;
				
				directionNormalized = currentWaypointTransform.position - avatarTransform.position;
				directionNormalized.y = 0;	
				directionNormalized.Normalize();
				
				CreateCityMarkerAtPosition(avatarTransform.position);

				// Reset so the first frame toward the new city is not compared with the old
				// distance.
				bestDistanceLeft = float.MaxValue;
			}
			else
			{
				// TRAVELING BETWEEN CITIES
				avatarTransform.position += directionNormalized * Time.deltaTime * avatarSpeed;
			
				SetCameraPosition(avatarTransform.position);
			
				bestDistanceLeft = distance;
			}
			
			yield return 0;
		}
		
		// The attached objects are handed back to this object once travel ends.
		objects = cameraAttachedObjects;
		
		foreach (Transform t in objects)
			t.parent = myTransform;

		// A finished route lingers 1.5 s before the shot is skipped.
		if (!skipRequest)
			yield return new WaitForSeconds(1.5f);
		
		myShotController.ForceSkip();
	}
	
	// The camera follows the avatar from above
	void SetCameraPosition(Vector3 position)
	{
		cameraTransform.position = position + Vector3.up * 1000;
	}
	
	void CreateCityMarkerAtPosition(Vector3 position)
	{
		GameObject cityMarker = (GameObject)Instantiate(cityMarkerPrefab, position, Quaternion.identity);
	
		// myTransform is set in TravelCoroutine, the only caller, so markers always become
		// children of this object.
		cityMarker.transform.parent = myTransform;
	}
	
	void OnDisable ()
	{
		// Without a started trip the objects were never reparented, so they are left alone.
		if (started)
		{
			Transform[] objects = cameraAttachedObjects;
		
			foreach (Transform t in objects)
			{
				DestroyObject(t.gameObject);
			}
		}
	}
	
	MapLocker[] mapLockers;
	
	Rect topLeftRect;
	Rect fullScreenRect;
	
	void OnGUI()
	{
		// All drawing sits between BeginGui and EndGui.
		ResolutionController.BeginGui();
	
		if (isInteractive)
		{    
			{
				// Draws an outline by placing the title at eight one-pixel offsets in style 19,
				// then the title itself in style 20 on top.
				for (int i=-1; i <= 1; i++)
				{
					for (int j=-1; j <= 1; j++)
					{
						if (i == j && i == 0)
							continue;
						
						Rect r = topLeftRect;
						                            
						r.x += i*1;
						r.y += j*1;
						
						GUI.Label(r, selectDestination, skin.customStyles[19]);
					}
				
				}
				GUI.Label(topLeftRect, selectDestination, skin.customStyles[20]);
			}
			
			string hint = "";
			
			{
				// The first active target whose screen position lies within 60 pixels of the mouse
				// supplies the hint.
				for (int i=0; i < targets.Length; i++)
				{
					if (!targets[i].gameObject.active)
						continue;
				
					Vector3 position = cameraComponent.WorldToScreenPoint(targets[i].transform.position);
					
					// Copying the mouse z makes the distance check purely two-dimensional on
					// screen.
					position.z = Input.mousePosition.z;
					
					if (Vector3.Distance(position, Input.mousePosition) < 60)
					{
						hint = targets[i].placeName.GetString();
						break;
						
					}
				}
			}
			
			{
				// The tooltip sits 15 units left of and 30 below the cursor. Screen y (bottom-up)
				// is flipped into GUI y (top-down), the viewport offset is removed and the result
				// is divided by the GUI scale factor. Its size comes from style 48 for the target
				// hint.
				Rect r = new Rect((Input.mousePosition.x - 15 - ResolutionController.gameViewport.x) / ResolutionController.guiScaleFactor.x, 
					(ResolutionController.gameViewport.height - Input.mousePosition.y) / ResolutionController.guiScaleFactor.y + 30, 
					skin.customStyles[48].CalcSize(new GUIContent(hint)).x,
					skin.customStyles[48].CalcSize(new GUIContent(hint)).y);
				
				Color oldColor = GUI.color;
				{
					GUI.color = Color.black;
					
					for (int i=-1; i <= 1; i++)
					{
						for (int j=-1; j <= 1; j++)
						{
							if (i == j && i == 0)
								continue;
							
							Rect r2 = r;
							
							r2.x += i*1;
							r2.y += j*1;
							
							GUI.Label(r2, hint, skin.customStyles[48]);
						}
					
					}

					GUI.color = Color.white;
					GUI.Label(r, hint, skin.customStyles[48]);
				}
				
				// A second pass gives map lockers the same outlined tooltip, reusing the rectangle
				// sized for the target hint.
				GUI.color = Color.black;
				hint = "";
				
				{
					for (int i=0; i < mapLockers.Length; i++)
					{
						if (!mapLockers[i].gameObject.active)
							continue;
					
						Vector3 position = cameraComponent.WorldToScreenPoint(mapLockers[i].transform.position);
						
						position.z = Input.mousePosition.z;
						
						if (Vector3.Distance(position, Input.mousePosition) < 60)
						{
							hint = mapLockers[i].GetTooltip();
							break;
						}
					}
				}
				
				for (int i=-1; i <= 1; i++)
				{
					for (int j=-1; j <= 1; j++)
					{
						if (i == j && i == 0)
							continue;
						
						Rect r2 = r;
						
						r2.x += i*1;
						r2.y += j*1;
						
						GUI.Label(r2, hint, skin.customStyles[48]);
					}
				
				}
				
				GUI.color = Color.white;
				GUI.Label(r, hint, skin.customStyles[48]);
				
				GUI.color = oldColor;
			}
		}
		
		else if (Utilities.HasShaders() && usingProfile && overlayTexts.Length > 0)
		{
			// Only the first overlay text is shown.
			int id = 0;
			
			if (id<overlayTexts.Length)
			{
				string text = overlayTexts[id].GetString();
				
				// The shadow text fades in over the first half second, reaching alpha 0.5; at 0.2
				// s it is 0.2, and the global fade multiplier then scales it.
				float a = Mathf.Clamp(Time.timeSinceLevelLoad - timeSinceStart, 0f, 0.5f);
				
				Color oldColor = GUI.color;
				Color shadowColor = Color.black;
				
				shadowColor.a = a*FadeController.guiFadeMultiplier;
				GUI.color = shadowColor;
				
				fullScreenRect.x = -ResolutionController.gameViewport.x;
				GUI.Label(fullScreenRect, text, skin.customStyles[21]);
				
				GUI.color = oldColor;
			}
		}
	
		ResolutionController.EndGui();
	}
}
