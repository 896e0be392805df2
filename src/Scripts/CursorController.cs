using UnityEngine;
using System.Runtime.InteropServices;
using System;

/// <summary>
/// Class responsible for managing cursors of all three standard types.
/// </summary>
public class CursorController : MonoBehaviour
{
	public static CursorController instance; //< instance of CursorController
	public enum CursorType {StandardCursor, MirrorCursor, FlashlightCursor, ClonedCursor}; //< type of cursors reserved for future extensions
	public float horizontalCursorDivider = 0.5f; //< used for setting horizontal cursor according to current mouse position (particularly for MirrorCursor and FlashlightCursor)

	[HideInInspectorAttribute] private CursorController.CursorType cursorType; //< current type of cursor (standard/mirror/flashlight)
	public Texture2D cursorTexture; //< texture for standard cursor (only used when hardware cursor is off)

	private GameObject mirrorCursorInstance = null; //< mirror cursor prefab
	private Transform mirrorCursorTransform; //< instance of a transform component of mirror cursor prefab for speed
	private GameObject clonedCursorInstance = null; //< cloned cursor prefab
	private Transform clonedCursorTransform; //< instance of a transform component of cloned cursor prefab for speed
	private GameObject flashlightCursorInstance = null; //< flashlight cursor prefab
	private Transform flashTransform; //< instance of a transform component of flashlight cursor prefab for speed
	private CursorState cursorStateManager = new CursorState(); //< cursor state manager (for minimizing repetitions)
	private float layer19Position = 19f; //< height of projector layer of the current level
	
	public GameObject mirrorCursorPrefab; //< prefab of a mirror cursor
	public GameObject flashlightCursorPrefab; //< prefab of a flashlight cursor

	public int guiDepth = -100; //< GUI depth for rendering GUI cursor
	private bool showCursor = true; //< while blocked by GUI screens it's useful not to change cursor type, otherwise disabled GUI buttons will stay in rollover state
	public static bool hardwareCursor = true;

	[DllImport("user32", EntryPoint = "SetClassLong")]
	public static extern int SetClassLongA(int hwnd, int nIndex, IntPtr dwNewLong);


	[DllImport("user32.dll", EntryPoint = "SetCursor", ExactSpelling = true, CharSet = CharSet.Auto)]
	public static extern IntPtr SetCursor(IntPtr hCursor);

	static IntPtr cursorLoaded = IntPtr.Zero;

	/// <summary>
	/// Loads arrow.cur from the data folder and makes it the hardware cursor. Nothing changes if
	/// loading returns zero.
	/// </summary>
	public static void LoadArrowCursor() 
	{
		cursorLoaded = LoadCursorFromFile(Application.dataPath + "/arrow.cur");
		if (cursorLoaded != IntPtr.Zero) 
		{
			SetCursor(cursorLoaded);
			const int GCL_HCURSOR = -12;
			int foregroundHWND = GetForegroundWindow();
			// Setting the window class cursor keeps Windows from restoring the class default
			// whenever the pointer moves over the window.
			SetClassLongA(foregroundHWND, GCL_HCURSOR, cursorLoaded);
		}
	}

	[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
	static extern int GetForegroundWindow();

	[DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
	static extern IntPtr LoadCursorFromFile(string lpFileName);

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sets cursor type.
	/// </summary>
	/// <param name="c">cursor type</param>
	/// <param name="horizontalDivider">horizontal x (normally between 0 and 1) cursor position (used particularly for MirrorCursor and FlashlightCursor) according to current mouse position</param>
	public void SetCursorType(CursorType c, float horizontalDivider)
	{
		cursorType = c;
		horizontalCursorDivider = horizontalDivider;
	}

	void Start()
	{
		if (cursorTexture == null)
		{
			Debug.LogWarning("No cursor texture set for CursorController in " + name);
		}

		// Update overwrites this every frame with hardwareCursor.
		Screen.showCursor = false;
	
		mirrorCursorInstance = (GameObject) Instantiate(mirrorCursorPrefab, Vector3.zero, Quaternion.identity);
		mirrorCursorTransform = mirrorCursorInstance.transform;

		// The cloned cursor is a second instance of the mirror prefab, and ClonedCursor shows
		// both.
		clonedCursorInstance = (GameObject) Instantiate(mirrorCursorPrefab, Vector3.zero, Quaternion.identity);
		clonedCursorTransform = clonedCursorInstance.transform;

		mirrorCursorInstance.SetActiveRecursively(false);
		clonedCursorInstance.SetActiveRecursively(false);

		flashlightCursorInstance = (GameObject) Instantiate(flashlightCursorPrefab, Vector3.zero, Quaternion.identity);
		flashTransform = flashlightCursorInstance.transform; 

		flashlightCursorInstance.SetActiveRecursively(false);

		// These are created only once, here, so they must survive level loads.
		DontDestroyOnLoad(mirrorCursorInstance);
		DontDestroyOnLoad(clonedCursorInstance);
		DontDestroyOnLoad(flashlightCursorInstance); 

		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
		LevelTransitionsController.references.PhaseEnded += OnPhaseEnded;

		CursorController.LoadArrowCursor();
	}

	void OnPhaseEnded(int phase)
	{
		SetCursorType(CursorType.StandardCursor, 0.5f);
	}

	void OnLevelStarted(int phaseNumber)
	{
		CursorController.CursorType cType = LevelTransitionsController.references.calculator.GetCursorType(LevelTransitionsController.instance.GetFirstPhaseNumber());
		float hDivider = LevelTransitionsController.references.calculator.GetHorizontalCursorDivider(LevelTransitionsController.instance.GetFirstPhaseNumber());
		SetCursorType(cType, hDivider);

		// If no object carries this tag, the height from the previous level (initially 19) stays.
		if (GameObject.FindGameObjectWithTag("Layer 19")!=null)
		{
			layer19Position = GameObject.FindGameObjectWithTag("Layer 19").transform.position.y;
		}
	
	}

	void OnPhaseSwitched(int phase)
	{
		CursorController.CursorType cType = LevelTransitionsController.references.calculator.GetCursorType(phase);
		float hDivider = LevelTransitionsController.references.calculator.GetHorizontalCursorDivider(phase);
		SetCursorType(cType, hDivider);
	}

	void OnGUI()
	{
		// Software cursor: GUI y runs top-down while mouse y runs bottom-up, hence hei - y. The
		// texture's top-left corner sits at the pointer.
		if (!showCursor || CursorController.hardwareCursor) return;
		GUI.depth = guiDepth;
		float hei = Screen.height;
		if (Screen.fullScreen)
			hei = Screen.currentResolution.height;
		cursorRect.x = x;
		cursorRect.y = hei - y;
		cursorRect.width = cursorTexture.width;
		cursorRect.height = cursorTexture.height;

		GUI.DrawTexture(cursorRect, cursorTexture); 
	}

	Rect cursorRect = new Rect();
	float x;
	float y;

	void Update ()
	{
		if (!showCursor) return;
		Screen.showCursor = CursorController.hardwareCursor;
		// Objects are toggled only on a type change. Because states are recorded at the end of
		// Update, a new type takes effect one frame after it is set.
		if (cursorStateManager.HasStateChangedSinceLastUpdate())
		{
			mirrorCursorInstance.SetActiveRecursively(cursorType == CursorType.MirrorCursor || cursorType == CursorType.ClonedCursor);
			clonedCursorInstance.SetActiveRecursively(cursorType == CursorType.ClonedCursor);
			flashlightCursorInstance.SetActiveRecursively(cursorType == CursorType.FlashlightCursor);
		}
		x = Input.mousePosition.x;
		y = Input.mousePosition.y;

		if (cursorType == CursorType.MirrorCursor)
		{
			Vector3 oPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Mirrors the pointer about world x = 0 at a fixed height of -1.
			oPos.x = -oPos.x;
			oPos.y = -1f;
			mirrorCursorTransform.position = oPos;
		}
		else if (cursorType == CursorType.FlashlightCursor)
		{
			Vector3 oPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			oPos.y = layer19Position;
			flashTransform.position = oPos;
		}
		else if (cursorType == CursorType.ClonedCursor)
		{
			Vector3 oPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Example: divider 0.5 places the two cursors at x + 5 and x - 5, symmetric about the
			// pointer.
			oPos.x += horizontalCursorDivider * 10f;
			oPos.y = -1f;
			mirrorCursorTransform.position = oPos;
			oPos.x -= horizontalCursorDivider * 20f;
			clonedCursorTransform.position = oPos;
		}

		cursorStateManager.Update(this);
	}

	public void HideAdditionalCursors()
	{
	}

	public void ShowCursor(bool show)
	{
		showCursor = show;
	}

	/// <summary>
	/// Holds the cursor type seen by the last two Update calls, with states[0] the older one. Both
	/// start as StandardCursor, so a first change away from it is detected.
	/// </summary>
	private class CursorState
	{
		private struct State
		{
			public CursorType type;

			public void Update(CursorController ctrl)
			{
				type = ctrl.cursorType;
			}

			public bool Equal(State rhs)
			{
				return type == rhs.type;
			}
		}

		State[] states = new State[2];

		public void Update(CursorController ctrl)
		{
			states[0] = states[1];
			states[1].Update(ctrl);
		}

		public bool HasStateChangedSinceLastUpdate()
		{
			return !states[0].Equal(states[1]);
		}
	}
}
