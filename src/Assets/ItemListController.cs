/*
 * Keeps the on-screen list of items the player must find. AddItemName collects descriptors into
 * the allObjects pool and merges repeats of the same string id into one counted entry.
 * CalculateLayout then moves up to 12 random entries into onScreenObjects, lays them out in
 * columns and enables their colliders. CollectFotoObject and Update count items down and cross
 * them off. OnGUI draws the slots and, once a crossed-off item has faded, refills that slot from
 * the pool through ReplaceItemOnGui. Level and phase events clear everything through Setup and
 * Reset, so registration and layout must run again after each one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemListController : MonoBehaviour
{
	/// <summary>
	/// This is a value type, so every change to a copy taken from a list must be written back into
	/// its slot, as the code does with onScreenObjects[i] = node; otherwise the change is lost.
	/// </summary>
	private struct OnScreenObjectDescriptor
	{
		public float timeFoundLastItem;
		public float timeFoundItem;
		public string name;
		public string nameUpper;
		public string numberPrefix;
		public int totalCount;
		public int currentCount;
		public string displayedName;
		public float displayWidth;
		public float numberWidth;
		public float itemWidth;
		public Vector2 placement;
		public bool displayCount;

		/// <summary>
		/// States as the code uses them: Inactive when registered, Appearing when a slot is
		/// refilled, Active after the 0.5 s appear animation or a partial collect, Blinking before
		/// a collect, Deleting after the last copy is collected, and Inactive again one second
		/// later with count 0.
		/// </summary>
		public enum ControlState {Inactive, Appearing, Active, Blinking, Deleting};
		public ControlState state;
		public float stateChangeTime;
		
		/// <summary>
		/// The timestamp lets OnGUI and Update measure how long the item has been in its current
		/// state.
		/// </summary>
		public void ChangeState(ControlState newState)
		{
			state = newState;
			stateChangeTime = Time.timeSinceLevelLoad;
		}

		/// <summary>
		/// Builds the prefix only when more than one was counted or displayCount is set, and a
		/// current count below 2 is shown as 2. Example: totalCount 3 and currentCount 3 give "3x
		/// ", currentCount 1 with totalCount 3 gives "2x ", and totalCount 1 without displayCount
		/// gives "".
		/// </summary>
		public static string GenerateNumberPrefix(OnScreenObjectDescriptor desc)
		{
			int val = 0;
			if ((desc.totalCount > 1) || desc.displayCount)
			{
				if (desc.currentCount < 2)
				{
					val = 2;
				}
				else
				{
					val = desc.currentCount;
				}
			}
			
			if (val > 0)
			{
				return val.ToString() + "x ";
			}
			else
			{
				return "";
			}
		}

		public static string GenerateDisplayedNameWithNoNumber(OnScreenObjectDescriptor desc)
		{
			return desc.nameUpper;
		}

		/// <summary>
		/// Called only at registration, while numberPrefix is still empty.
		/// </summary>
		public static string GenerateDisplayedName(OnScreenObjectDescriptor desc)
		{
			return desc.numberPrefix + desc.nameUpper;
		}
	};

	/// <summary>
	/// Pool of registered items not yet shown. strIdToIndex holds positions in this list, so those
	/// positions stay valid only until CalculateLayout removes entries.
	/// </summary>
	private List<OnScreenObjectDescriptor> allObjects = new List<OnScreenObjectDescriptor>();
	/// <summary>
	/// Visible slots; slot i sits in column i / numRows and row i % numRows.
	/// </summary>
	private List<OnScreenObjectDescriptor> onScreenObjects = new List<OnScreenObjectDescriptor>();

	public Texture2D deleteTexture;

	private int itemCounter = 0;
	/// <summary>
	/// With 12 rows and CalculateLayout taking at most 12 items, the initial layout fills a single
	/// column.
	/// </summary>
	private int numRows = 12;
	public Color itemNotFoundColor;
	public Color itemFoundColor;
	public Color itemTransparentColor;

	public int guiDepth = 5;

	public GUISkin inGameGUISkin;

	/// <summary>
	/// Set while a fade-out coroutine is running.
	/// </summary>
	private bool fadingOut = false;
	/// <summary>
	/// Overall alpha from 0 to 1, applied to every colour OnGUI draws. The fade coroutines drive
	/// it, and Reset sets it to 0.
	/// </summary>
	public float fadeInMultiplier = 0.0f;

	/// <summary>
	/// While false, OnGUI returns before drawing anything.
	/// </summary>
	bool isEnabled = false;

	Rect fullScreenRect;
	/// <summary>
	/// Scratch rect reused each frame for the count prefix label.
	/// </summary>
	Rect r;

	/// <summary>
	/// Row spacing; each label is drawn twice this height.
	/// </summary>
	[HideInInspector]
	public float elementLabelHeight = 25;

	public float elementsLeftMargin = 30;
	public float elementsTopMargin = 65;

	// layout parameters

	[System.Serializable]
	public class RegularColumns
	{
		public bool centered = true;
		public float columnWidth = 120;
		public float columnSeparation = 65.0f;
	};

	// params for regular columns layout
	public RegularColumns columnsLayout = new RegularColumns();

	/// <summary>
	/// Maps a localization string id to its descriptor's index in allObjects, so AddItemName can
	/// merge repeated registrations.
	/// </summary>
	Dictionary<int, int> strIdToIndex = new Dictionary<int, int>();

	/// <summary>
	/// Gap in pixels between columns, set by CalculateLayout.
	/// </summary>
	int separationValue;

	/// <summary>
	/// Widest displayWidth per column index. CalculateLayout fills it, and ReplaceItemOnGui reads
	/// it to centre refilled items.
	/// </summary>
	Dictionary<int, float> colWidths = new Dictionary<int, float>();

	/// <summary>
	/// Subscribes to the level transition events; the handlers below enable, reset and fade the
	/// list per phase.
	/// </summary>
	public void Start()
	{
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
		LevelTransitionsController.references.PhaseStarted += OnPhaseStarted;
		LevelTransitionsController.references.PhaseEnded += OnPhaseEnded;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
	}

	void OnLevelUnloading()
	{
		Enable(false);
	}
	
	void OnPhaseEnded(int phase)
	{
		StartCoroutine(FadeOutCoroutine());
	}
	
	/// <summary>
	/// Each frame sets fadeInMultiplier to 1 minus the FactorComponent value, then pins it at 0
	/// when the loop ends.
	/// </summary>
	IEnumerator FadeOutCoroutine()
	{
		if (!fadingOut)
		{
			fadingOut = true;

			FactorComponent factor = new FactorComponent(0.3f);
			while(factor.DoLoop(Time.deltaTime))
			{
				fadeInMultiplier = 1.0f - factor.GetFactorValue();
				yield return null;
			}

			fadeInMultiplier = 0.0f;
		}
		fadingOut = false;
	}

	/// <summary>
	/// Stops any running fade and empties the pool, slots, id map and column widths, so nothing
	/// from the previous phase is drawn or merged.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();

		strIdToIndex.Clear();
		onScreenObjects.Clear();
		colWidths.Clear();

		allObjects.Clear();

		itemCounter = 0;
		fadeInMultiplier = 0.0f;
	}

	public void FadeIn()
	{
		StartCoroutine(FadeInCoroutine());
	}

	/// <summary>
	/// Linear ramp from 0 to 1 over about one second of frame time, then snapped to exactly 1.
	/// </summary>
	IEnumerator FadeInCoroutine()
	{
		float val = 0.0f;

		while (val < 1.0f)
		{
			val += Time.deltaTime;
			fadeInMultiplier = val;
			yield return null;
		}

		fadeInMultiplier = 1.0f;
	}

	public void Enable(bool enable)
	{
		isEnabled = enable;
	}

	/// <summary>
	/// Refills a slot with the first pooled item, keeps the old row and recentres x for the new
	/// width. Example with 12 rows: slot 14 is column 1, so xPos = colWidths[0] + separationValue.
	/// It sets Appearing, enables the item's collider and plays a sound. It does nothing when the
	/// pool is empty.
	/// </summary>
	void ReplaceItemOnGui(int onScreenIndex)
	{
		OnScreenObjectDescriptor newDescriptor = onScreenObjects[onScreenIndex];

		if (allObjects.Count > 0)
		{
			int colNum = onScreenIndex / numRows;
			float xPos = 0.0f;
			for(int i = 0; i < colNum; ++i)
			{
				xPos += colWidths[i] + GetColumnSeparationValueAfterColumn(i);
			}

			// Keeps the old slot's y, because only the new item's width changes its horizontal
			// position.
			Vector2 temp = newDescriptor.placement;
			newDescriptor = allObjects[0];
			// Unlike CalculateLayout, this adds the left margin directly and always centres,
			// whatever columnsLayout.centered says.
			temp.x = elementsLeftMargin + xPos + (colWidths[colNum] - newDescriptor.displayWidth) / 2.0f;
			newDescriptor.placement = temp;

			newDescriptor.ChangeState(OnScreenObjectDescriptor.ControlState.Appearing);
			newDescriptor.timeFoundLastItem = 0.0f;
			newDescriptor.timeFoundItem = 0.0f;

			allObjects.RemoveAt (0);

			onScreenObjects[onScreenIndex] = newDescriptor;

			LevelTransitionsController.references.calculator.EnableItemCollider(newDescriptor.name, true);

			LevelTransitionsController.references.commonAudioController.TriggerEvent("ListDing");
		}
	}

	/// <summary>
	/// Finishes a deletion one second after it starts: the count drops to 0, the slot turns
	/// Inactive, and timeFoundLastItem is stamped. That stamp starts OnGUI's colour fade, the
	/// strike-through fade and the countdown to refilling the slot.
	/// </summary>
	void Update ()
	{
		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			OnScreenObjectDescriptor node = onScreenObjects[i];
			if (node.state == OnScreenObjectDescriptor.ControlState.Deleting)
			{
				if ((Time.timeSinceLevelLoad - node.stateChangeTime) > 1.0f)
				{
					node.currentCount = 0;
					node.timeFoundLastItem = Time.timeSinceLevelLoad;
					node.ChangeState(OnScreenObjectDescriptor.ControlState.Inactive);
					node.numberPrefix = OnScreenObjectDescriptor.GenerateNumberPrefix(node);
					onScreenObjects[i] = node;
				}
			}
		}
	}

	/// <summary>
	/// Draws every slot on each GUI event. A slot's colour is blink × appear progress ×
	/// fadeInMultiplier × branch colour × FadeController.guiFadeMultiplier. It also changes state:
	/// Appearing slots turn Active here, and finished slots are refilled from the pool.
	/// </summary>
	void OnGUI()
	{
		if (!isEnabled)
		{
			return;
		}

		ResolutionController.BeginGui();

		GUI.depth = guiDepth;

		Color origCol = GUI.color;

		for(int i = 0; i < onScreenObjects.Count; ++i)
		{
			OnScreenObjectDescriptor node = onScreenObjects[i];

			// min is the appear progress from 0 to 1 and also serves as an alpha factor; it stays
			// 1 outside Appearing.
			float min = 1.0f;
			float scalingCoefficient = 1.0f;
			if (node.state == OnScreenObjectDescriptor.ControlState.Appearing)
			{
				float fadeInTime = 0.5f;

				if ((Time.timeSinceLevelLoad - node.stateChangeTime) / fadeInTime < min)
				{
					min = (Time.timeSinceLevelLoad - node.stateChangeTime) / fadeInTime;
				}

				// Pop-in scale 1 + sin(-π/2 + 1.5π·min). At min 0 it is clamped to 0.1, at 1/3 it
				// is 1, at 2/3 it peaks at 2, and at 1 it settles back to 1.
				scalingCoefficient = Mathf.Max(0.1f, 1.0f + Mathf.Sin(-Mathf.PI/2 + min*3.0f/2.0f*Mathf.PI));

				if (min >= 1.0f)
				{
					node.ChangeState(OnScreenObjectDescriptor.ControlState.Active);
				}

				// Written back so the Active state survives; the branches below read
				// onScreenObjects[i].
				onScreenObjects[i] = node;
			}

			float blinkMultiplier = 1.0f;
			// Hidden for every other third of a second. Example: t = 0.5 gives val 1, which is
			// odd, so the slot is hidden.
			if (node.state == OnScreenObjectDescriptor.ControlState.Blinking)
			{
				float t = Time.timeSinceLevelLoad - node.stateChangeTime;
				float frequency = 3.0f;
				int val = (int)(t * frequency);
				blinkMultiplier = val % 2 == 0 ? 1.0f : 0.0f;
			}

			// Counted item: the prefix label is drawn at the slot's x and the name box is offset
			// right by width.
			if (onScreenObjects[i].displayCount)
			{
				string num = OnScreenObjectDescriptor.GenerateNumberPrefix(onScreenObjects[i]);
				float width = node.numberWidth;
				float originalWidth = width;

				// The prefix fades from the not-found to the transparent colour over one second
				// after timeFoundItem. While timeFoundItem is 0 the lerp factor is 0.
				Color col = Color.Lerp(itemNotFoundColor, itemTransparentColor, node.timeFoundItem != 0.0f ? Time.timeSinceLevelLoad - node.timeFoundItem : 0.0f);
				col *= FadeController.guiFadeMultiplier;

				GUI.color = blinkMultiplier * min * fadeInMultiplier * col * FadeController.guiFadeMultiplier;
				r.x = node.placement.x;
				r.y = node.placement.y;
				r.width = node.numberWidth;
				r.height = elementLabelHeight*2;

				GUI.Label(r, num, inGameGUISkin.customStyles[5]);

				Color dark = blinkMultiplier * min * fadeInMultiplier * itemNotFoundColor * FadeController.guiFadeMultiplier;
				GUI.color = dark;

				col = dark;

				// Count 0: the name lerps to itemFoundColor over one second, sits at half the
				// prefix width, and the slot is refilled once that second has passed and the pool
				// is not empty.
				if (node.currentCount == 0)
				{
					col = Color.Lerp(itemNotFoundColor, itemFoundColor, Time.timeSinceLevelLoad - node.timeFoundLastItem) * FadeController.guiFadeMultiplier;

					if (allObjects.Count > 0)
					{
						if ((Time.timeSinceLevelLoad - node.timeFoundLastItem) > 1.0f)
						{
							ReplaceItemOnGui(i);
						}
					}

					width = originalWidth / 2.0f;
				}

				if (node.currentCount == 1)
				{
					// Count 1: the name slides left from the full prefix width to half of it over
					// one second, while the prefix fades out.
					width = Mathf.Lerp(originalWidth, originalWidth / 2.0f, Time.timeSinceLevelLoad - node.timeFoundItem);
				}

				GUI.color = blinkMultiplier * min * fadeInMultiplier * col * FadeController.guiFadeMultiplier;
				string displayedName = OnScreenObjectDescriptor.GenerateDisplayedNameWithNoNumber(onScreenObjects[i]);

				// scale around pivot
				Vector2 pivot = new Vector2(node.placement.x + node.displayWidth/2.0f, node.placement.y + elementLabelHeight/2.0f);
				
				// note that the new GUI rotation and the new GUI scaling are absolute new states,
				// not changes (for the scaling this means: you cannot scale back to 1 anymore)
				Matrix4x4 oldMat = GUI.matrix;
				Vector2 scale = new Vector2(scalingCoefficient, scalingCoefficient);
				GUIUtility.ScaleAroundPivot(scale, pivot);

				Rect rect = new Rect(node.placement.x + width, node.placement.y, node.itemWidth, elementLabelHeight*2);
				GUI.Box(rect, displayedName, inGameGUISkin.customStyles[5]);

				// Restores the matrix so this slot's scale does not carry over into the next
				// slots.
				GUI.matrix = oldMat;
			}
			else
			{
				// Uncounted item: at count 0 it fades to the found colour over 0.5 s and is drawn
				// at column width, and the slot is refilled after that time. Otherwise it is drawn
				// in the not-found colour at its own width.
				OnScreenObjectDescriptor d = onScreenObjects[i];
				if (d.currentCount == 0)
				{
					float fadeTime = 0.5f;
					Color col = Color.Lerp(itemNotFoundColor, itemFoundColor, (Time.timeSinceLevelLoad - onScreenObjects[i].timeFoundLastItem)/fadeTime);
					col *= FadeController.guiFadeMultiplier;

					GUI.color = blinkMultiplier * min * fadeInMultiplier * col * FadeController.guiFadeMultiplier;
					Vector2 pivot = new Vector2(node.placement.x + node.displayWidth/2.0f, node.placement.y + elementLabelHeight/2.0f);
					
					Matrix4x4 oldMatToPush = GUI.matrix;    
					Vector2 scale = new Vector2(scalingCoefficient, scalingCoefficient);
					GUIUtility.ScaleAroundPivot(scale, pivot);

					Rect rect = new Rect(node.placement.x, node.placement.y, columnsLayout.columnWidth, elementLabelHeight*2);
					GUI.Box (rect, new GUIContent(onScreenObjects[i].displayedName), inGameGUISkin.customStyles[5]);
					GUI.matrix = oldMatToPush;

					if (allObjects.Count > 0)
					{
						if ((Time.timeSinceLevelLoad - node.timeFoundLastItem) > fadeTime)
						{
							ReplaceItemOnGui(i);
						}
					}
				}
				else
				{
					GUI.color = blinkMultiplier * min * fadeInMultiplier * itemNotFoundColor * FadeController.guiFadeMultiplier;
					Vector2 pivot = new Vector2(node.placement.x + node.displayWidth/2.0f, node.placement.y + elementLabelHeight/2.0f);
					
					Matrix4x4 oldMatToPush = GUI.matrix;    
					Vector2 scale = new Vector2(scalingCoefficient, scalingCoefficient);
					GUIUtility.ScaleAroundPivot(scale, pivot);

					Rect rect = new Rect(node.placement.x, node.placement.y, node.displayWidth, elementLabelHeight*2);

					GUI.Box (rect, new GUIContent(onScreenObjects[i].displayedName), inGameGUISkin.customStyles[5]);

					GUI.matrix = oldMatToPush;
				}
			}

			// Strike-through, drawn only at count 0. It grows across displayWidth over 1/3 s from
			// stateChangeTime and fades out over one second after timeFoundLastItem. Example: 1/6
			// s after the change it covers half the width.
			if ((node.state == OnScreenObjectDescriptor.ControlState.Deleting) || (node.currentCount == 0))
			{
				const float maxTime = 1.0f/3.0f;
				float val = Mathf.Min(1.0f, (Time.timeSinceLevelLoad - node.stateChangeTime) / maxTime);

				if (node.currentCount == 0)
				{
					Color deleteRectColor = Color.white;
					deleteRectColor.a = (1.0f - Mathf.Clamp01(Time.timeSinceLevelLoad - node.timeFoundLastItem)) * FadeController.guiFadeMultiplier * fadeInMultiplier;
					GUI.color = deleteRectColor;
					
					Rect deleteRect = new Rect(node.placement.x, node.placement.y, node.displayWidth * val, elementLabelHeight);
					GUI.DrawTexture(deleteRect, deleteTexture, ScaleMode.ScaleAndCrop);
				}
			}
		}

		// Restores the GUI colour so later GUI code is not tinted.
		GUI.color = origCol;

		ResolutionController.EndGui();
	}

	public void AddItem(string name)
	{
		itemCounter++;
	}

	// slow function
	public void AddItemName(int stringId, bool itemFound)
	{
		// Registers one occurrence of an item. A repeated id updates its pool entry: both counts
		// rise by one unless itemFound, then the prefix and widths are recomputed. A new id
		// appends an entry with counts 1, or counts 0 and a found timestamp when itemFound.
		// Example: three unfound registrations give currentCount 3 and prefix "3x ".
		string name = LocManager.GetTextBySTRID(stringId);

		bool isStored = false;

		// The mapped index points into allObjects, so merging relies on registrations coming
		// before CalculateLayout removes entries.
		if (strIdToIndex.ContainsKey(stringId))
		{
			if (allObjects[strIdToIndex[stringId]].name != name)
			{
				Debug.LogError("Name " + name + " does not match mapped id name, which is " + allObjects[strIdToIndex[stringId]].name);
			}

			int index = strIdToIndex[stringId];
			OnScreenObjectDescriptor desc = allObjects[index];

			if (!itemFound)
			{
				desc.currentCount += 1;
				desc.totalCount += 1;
			}
			desc.displayedName = OnScreenObjectDescriptor.GenerateDisplayedNameWithNoNumber(desc);
			desc.displayWidth = 0.0f;
			desc.numberPrefix = OnScreenObjectDescriptor.GenerateNumberPrefix(desc);;

			// Widths are measured in custom style 5, the same style OnGUI draws with. The name
			// gets 5 px of padding, and displayWidth covers the prefix plus the name.
			desc.itemWidth = inGameGUISkin.customStyles[5].CalcSize(new GUIContent(desc.name)).x + 5.0f;
			desc.numberWidth = inGameGUISkin.customStyles[5].CalcSize(new GUIContent(desc.numberPrefix)).x;
			desc.displayWidth = desc.itemWidth + desc.numberWidth;
			// The count is only shown once more than one copy is outstanding.
			desc.displayCount = desc.currentCount > 1;
			allObjects[index] = desc;
			isStored = true;

			Utilities.DebugLog("Adding object " + desc.displayedName + " with count = " + desc.currentCount + " and displayCount = " + desc.displayCount);
		}

		if (!isStored)
		{
			// it was not found
			OnScreenObjectDescriptor descr = new OnScreenObjectDescriptor();

			descr.name = name;
			descr.nameUpper = name.ToUpper();
			descr.totalCount = 1;
			descr.currentCount = 1;
			
			descr.timeFoundLastItem = 0.0f;
			descr.timeFoundItem = 0.0f;
			if (itemFound)
			{
				descr.currentCount = 0;
				descr.totalCount = 0;
				descr.timeFoundLastItem = Time.timeSinceLevelLoad;
			}
			descr.displayCount = false;
			descr.placement = Vector2.zero;
			descr.displayWidth = 0.0f;
			descr.itemWidth = 0.0f;
			descr.numberWidth = 0.0f;
			descr.numberPrefix = "";
			descr.displayedName = "";
			descr.state = OnScreenObjectDescriptor.ControlState.Inactive;
			descr.stateChangeTime = 0.0f;

			descr.displayedName = OnScreenObjectDescriptor.GenerateDisplayedName(descr);

			// New entries have an empty prefix, so displayWidth equals itemWidth.
			descr.itemWidth = inGameGUISkin.customStyles[5].CalcSize(new GUIContent(descr.name)).x + 5.0f;
			descr.displayWidth = descr.itemWidth + descr.numberWidth;

			descr.ChangeState(OnScreenObjectDescriptor.ControlState.Inactive);

			allObjects.Add(descr);

			// update dictionary
			strIdToIndex.Add(stringId, allObjects.Count-1);
		}

		itemCounter++;
	}

	/// <summary>
	/// Returns the same gap for every column.
	/// </summary>
	int GetColumnSeparationValueAfterColumn(int column)
	{
		return separationValue;
	}

	/// <summary>
	/// Call after all AddItemName calls. Picks up to 12 random pool entries as slots, disables the
	/// colliders of the rest and sorts the slots by name length. It then measures each column,
	/// spends the space left of a 480 px budget on gaps, assigns positions and enables the
	/// colliders of the visible items.
	/// </summary>
	public void CalculateLayout()
	{
		// get first n
		for (int i = 0;  i < 12;  ++i)
		{
			if (allObjects.Count == 0)
			{
				break;
			}

			int selectedIndex = Random.Range(0, allObjects.Count);
			onScreenObjects.Add(allObjects[selectedIndex]);
			allObjects.RemoveAt(selectedIndex);
		}

		for (int i = 0;  i < allObjects.Count;  ++i)
		{
			LevelTransitionsController.references.calculator.EnableItemCollider(allObjects[i].name, false);

			OnScreenObjectDescriptor desc = allObjects[i];
			if (desc.currentCount == 0)
			{
				desc.displayCount = false;
			}
			allObjects[i] = desc;
		}

		onScreenObjects.Sort(new CompareByLength());

		float itemsWidth = 0.0f;

		// calculate widths of columns
		float maxWidth = 0.0f;
		// Running maximum per column, reset after every numRows items. Example with 15 slots:
		// colWidths[0] is the widest of slots 0 to 11, colWidths[1] the widest of slots 12 to 14.
		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			int col = i / numRows;

			if (onScreenObjects[i].displayWidth > maxWidth)
			{
				maxWidth = onScreenObjects[i].displayWidth;
			}

			colWidths[col] = maxWidth;

			if (((i + 1) % numRows) == 0)
			{
				maxWidth = 0.0f;
			}
		}

		// get items width
		for (int i = 0;  i < colWidths.Count;  ++i)
		{
			itemsWidth += colWidths[i];
		}

		const float width = 520 - 40; 
		float remainingWidth = width - itemsWidth;
		
		// A third of the leftover width, truncated. Example: 300 px of columns leave 180, so the
		// gap is 60. It goes negative when the columns exceed 480.
		separationValue = (int)((remainingWidth)/3);

		float xPos = 0.0f;
		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			int row = i;
			int col = row / numRows;
			OnScreenObjectDescriptor node = onScreenObjects[i];

			float width2 = node.displayWidth;
			// Centred items are offset by half their slack within the column; otherwise width2
			// equals the column width and the offset is 0. Example: a 150 px item in a 200 px
			// column starts 25 px in.
			if (!columnsLayout.centered)
			{
				width2 = colWidths[col];
			}

			node.placement.x = xPos + (colWidths[col] - width2) / 2.0f;
			node.placement.y = elementsTopMargin + (row % numRows) * elementLabelHeight;
			onScreenObjects[i] = node;

			// After a column's last row, moves xPos past that column and its gap.
			if ((row % numRows) == (numRows-1))
			{
				xPos += colWidths[col] + GetColumnSeparationValueAfterColumn(col);
			}
		}

		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			OnScreenObjectDescriptor node = onScreenObjects[i];
			node.placement.x += elementsLeftMargin;
			onScreenObjects[i] = node;
		}

		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			LevelTransitionsController.references.calculator.EnableItemCollider(onScreenObjects[i].name, true);
		}
	}

	/// <summary>
	/// Marks visible slots whose localized name matches as Blinking.
	/// </summary>
	public void OnAboutToCollectFotoObject(int stringId)
	{
		string name = LocManager.GetTextBySTRID(stringId);

		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			OnScreenObjectDescriptor node = onScreenObjects[i];

			if (name == node.name)
			{
				node.ChangeState(OnScreenObjectDescriptor.ControlState.Blinking);
			}
			onScreenObjects[i] = node;
		}
	}

	/// <summary>
	/// Collects one copy. The last copy moves the slot to Deleting and plays a sound, and Update
	/// zeroes the count a second later. Otherwise the count drops, the prefix and its width are
	/// recomputed, and the slot returns to Active. When one copy remains, timeFoundItem is stamped
	/// so OnGUI fades the prefix. Example: 3 becomes 2 with prefix "2x ".
	/// </summary>
	public void CollectFotoObject(int stringId)
	{
		string name = LocManager.GetTextBySTRID(stringId);

		for (int i = 0;  i < onScreenObjects.Count;  ++i)
		{
			OnScreenObjectDescriptor node = onScreenObjects[i];

			if (name == node.name)
			{
				if (node.currentCount - 1 == 0)
				{
					node.ChangeState(OnScreenObjectDescriptor.ControlState.Deleting);
					LevelTransitionsController.references.commonAudioController.TriggerEvent("Pencil");
				}
				else
				{
					node.currentCount -= 1;
					node.numberPrefix = OnScreenObjectDescriptor.GenerateNumberPrefix(node);
					node.numberWidth = inGameGUISkin.customStyles[5].CalcSize(new GUIContent(node.numberPrefix)).x;

					if (node.currentCount == 1)
					{
						node.ChangeState(OnScreenObjectDescriptor.ControlState.Active);
						node.timeFoundItem = Time.timeSinceLevelLoad;
					}
					else
					{
						node.ChangeState(OnScreenObjectDescriptor.ControlState.Active);
					}
				}
				onScreenObjects[i] = node;
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	/// Notifications.
	/////////////////////////////////////////////////////////////////////////////
	
	public void OnLevelStarted (int phaseNumber)
	{
		// Sets up for the level's first phase as reported by LevelTransitionsController.
		Setup(LevelTransitionsController.instance.GetFirstPhaseNumber());
	}
	
	public void OnPhaseSwitched (int newPhase)
	{
		Setup(newPhase);
	}

	public void OnPhaseStarted (int newPhase)
	{
		// Fades in only for ItemList phases, while OnPhaseEnded fades out in every phase.
		ObjectsCalculator.eMechanicType Type = LevelTransitionsController.references.calculator.GetMechanicType (newPhase);
		if(Type == ObjectsCalculator.eMechanicType.ItemList)
		{
			FadeIn();
		}
	}
	
	private void Setup (int phase)
	{
		// Drawing is enabled only for the ItemList mechanic; Reset then clears the previous
		// phase's items.
		ObjectsCalculator.eMechanicType Type = LevelTransitionsController.references.calculator.GetMechanicType (phase);
		Enable (Type == ObjectsCalculator.eMechanicType.ItemList);
		Reset();
	}

	public bool IsItemActive (int stringId)
	{
		// Returns false while the name still waits in the pool, and true for shown items and for
		// names never registered.
		string name = LocManager.GetTextBySTRID(stringId);
		
		foreach (OnScreenObjectDescriptor node in allObjects)
		{
			if (node.name == name)
			{
				return false;
			}
		}
		
		return true;
	}
	
	// Orders the elements by the length of the displayed name, which includes the 'x3' prefix.
	class CompareByLength : IComparer<OnScreenObjectDescriptor>
	{
		public int Compare(OnScreenObjectDescriptor a, OnScreenObjectDescriptor b)
		{
			// Sorts in ascending order, so shorter names come first.
			return a.displayedName.Length.CompareTo(b.displayedName.Length);
		}
	}
}
