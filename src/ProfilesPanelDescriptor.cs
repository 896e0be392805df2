/*
 * Lists the saved profiles on a book page and lets the player choose, create, rename or remove
 * one. Start builds a name-sorted copy of the database's profiles, and selection indexes into that
 * list, with -1 meaning none. DoOverlay draws the list and the selected profile's details. Its
 * buttons open modal boxes and subscribe the callbacks below, which change ProfilesDatabase,
 * rebuild or trim the list and make the resulting profile active. While any modal is open, every
 * control is drawn as a plain label so it cannot be clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LM = LocManager;
using LTC = LevelTransitionsController;

public class ProfilesPanelDescriptor : PanelDescriptor, IBookOverlay
{
	[Serializable]
	public class ProfileInfo
	{
		public string name;

		public int chapter;

		public string sceneFileName;

		public string sceneFullName;

		public Texture2D scenePreviewTexture;
	}

	/// <summary>
	/// Sorts by name using string.CompareTo, which compares by the current culture.
	/// </summary>
	public class ProfileComparer : IComparer<ProfileInfo>
	{
		public int Compare(ProfileInfo a, ProfileInfo b)
		{
			return a.name.CompareTo(b.name);
		}
	}

	public Texture2D selectionTexture;
	public Texture2D selectionColorTexture;
	private GUISkin skin;
	private string profilesPanel;
	private string removeProfileButton;
	private string chooseProfileButton;
	private string editProfileButton;
	private string newProfileButton;
	/// <summary>
	/// Index into profileInfos, or -1 when nothing is selected. Every index read below depends on
	/// it staying within the list.
	/// </summary>
	private int selection = -1;
	private List<ProfileInfo> profileInfos = new List<ProfileInfo>();
	private string chapterText;
	private UnityEngine.Object panelToExpose;

	private void Start()
	{
		this.skin = LTC.references.guiController.inGameGUISkin;
		this.profilesPanel = LM.GetTextBySTRID(90);
		this.chooseProfileButton = LM.GetTextBySTRID(91);
		this.removeProfileButton = LM.GetTextBySTRID(92);
		this.newProfileButton = LM.GetTextBySTRID(93);
		this.editProfileButton = LM.GetTextBySTRID(94);
		this.chapterText = LM.GetTextBySTRID(1080001);
		this.CreateProfileNamesList();
		this.SelectActiveProfile();
	}

	/// <summary>
	/// Rebuilds the list from the database, taking each profile's saved scene and chapter and the
	/// scene's full name and preview. The list is sorted afterwards, so its indices no longer match
	/// the database's order.
	/// </summary>
	private void CreateProfileNamesList()
	{
		this.profileInfos.Clear();
		int numberOfProfiles = ProfilesDatabase.instance.GetNumberOfProfiles();
		if (numberOfProfiles > 0)
		{
			for (int i = 0; i < numberOfProfiles; i++)
			{
				ProfileInfo profileInfo = new ProfileInfo();
				profileInfo.name = ProfilesDatabase.instance.GetProfileName(i);
				ProfilesDatabase.instance.GetProfileInfo(i, out profileInfo.sceneFileName, out profileInfo.chapter);
				LevelsDatabase.instance.GetSceneProperties(profileInfo.sceneFileName, out profileInfo.sceneFullName, out profileInfo.scenePreviewTexture);
				this.profileInfos.Add(profileInfo);
			}
			this.profileInfos.Sort(new ProfileComparer());
		}
	}

	/// <summary>
	/// Selects the list row whose name matches the active profile. If nothing matches, selection is
	/// left unchanged.
	/// </summary>
	private void SelectActiveProfile()
	{
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		if (activeProfile != null)
		{
			string name = activeProfile.name;
			for (int i = 0; i < this.profileInfos.Count; i++)
			{
				if (ProfilesDatabase.CompareProfileNames(name, this.profileInfos[i].name))
				{
					this.selection = i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unlike SelectActiveProfile, this clears selection to -1 when no name matches.
	/// </summary>
	private void SelectProfileByName(string selectionName)
	{
		for (int i = 0; i < this.profileInfos.Count; i++)
		{
			if (ProfilesDatabase.CompareProfileNames(selectionName, this.profileInfos[i].name))
			{
				this.selection = i;
				return;
			}
		}
		this.selection = -1;
	}

	public int DoOverlay()
	{
		int result = BookOverlayFlags.Command_Empty;
		GUI.Label(new Rect(130f, 190f, 370f, 20f), this.profilesPanel, this.skin.customStyles[10]);
		int count = this.profileInfos.Count;
		for (int i = 0; i < count; i++)
		{
			string name = this.profileInfos[i].name;
			if (InputHandler.modalsActive == 0)
			{
				// Rows are 39 px apart from y 233, so row 2 sits at 311. Clicking a row only
				// selects it; nothing becomes active until Choose is pressed.
				if (GUI.Toggle(new Rect(134f, 233f + i * 39f, 350f, 39f), this.selection == i, new GUIContent(name, i.ToString()), this.skin.customStyles[15]))
				{
					this.selection = i;
				}
			}
			else
			{
				GUI.Label(new Rect(134f, 233f + i * 39f, 350f, 39f), new GUIContent(name, i.ToString()), this.skin.customStyles[15]);
			}
		}
		if (InputHandler.modalsActive == 0)
		{
			if (GUI.Button(new Rect(527f, 550f, 355f, 32f), new GUIContent(this.newProfileButton, "new"), this.skin.customStyles[17]))
			{
				EnterProfileNameBox.instance.EnterProfileNameBoxClosed += new EnterProfileNameBox.EnterProfileNameBoxDelegate(this.EnterProfileNameResult);
				// Existing names are passed to the box as invalid, so a new profile cannot repeat
				// one.
				for (int j = 0; j < count; j++)
				{
					EnterProfileNameBox.instance.invalidNames.Add(this.profileInfos[j].name);
				}
				// With no profiles yet, the box is shown in its OK-only form.
				if (count == 0)
				{
					EnterProfileNameBox.instance.AskWithOkOnly();
				}
				else
				{
					EnterProfileNameBox.instance.Ask();
				}
			}
		}
		else
		{
			GUI.Label(new Rect(527f, 550f, 355f, 32f), new GUIContent(this.newProfileButton, "new"), this.skin.customStyles[17]);
		}
		if (this.selection != -1)
		{
			// The highlight and marker are drawn after the rows, over the selected one, at the
			// same 39 px spacing.
			GUI.DrawTexture(new Rect(134f, 233f + this.selection * 39f, 350f, 39f), this.selectionColorTexture);
			GUI.DrawTexture(new Rect(449f, 236f + this.selection * 39f, 35f, 35f), this.selectionTexture);
			if (this.profileInfos[this.selection].scenePreviewTexture != null)
			{
				GUI.DrawTexture(new Rect(580f, 200f, 256f, 256f), this.profileInfos[this.selection].scenePreviewTexture);
			}
			string text = "";
			// The chapter line is shown only for a positive chapter and a scene that is not
			// "credits".
			if (this.profileInfos[this.selection].chapter > 0 && this.profileInfos[this.selection].sceneFileName != "credits")
			{
				text = this.chapterText + " " + this.profileInfos[this.selection].chapter.ToString();
				GUI.Label(new Rect(580f, 390f, 256f, 30f), text, this.skin.customStyles[16]);
			}
			text = this.profileInfos[this.selection].sceneFullName;
			GUI.Label(new Rect(580f, 430f, 256f, 50f), text, this.skin.customStyles[16]);
			GUI.Label(new Rect(580f, 490f, 256f, 30f), this.profileInfos[this.selection].name, this.skin.customStyles[17]);
			if (InputHandler.modalsActive == 0)
			{
				if (GUI.Button(new Rect(711f, 590f, 170f, 32f), new GUIContent(this.removeProfileButton, "remove"), this.skin.customStyles[17]))
				{
					AreYouSureMessageBox.instance.AreYouSureClosed += new AreYouSureMessageBox.AreYouSureClosedDelegate(this.AreYouSureResult);
					AreYouSureMessageBox.instance.Ask();
				}
				if (GUI.Button(new Rect(527f, 590f, 170f, 32f), new GUIContent(this.editProfileButton, "edit"), this.skin.customStyles[17]))
				{
					EnterProfileNameBox.instance.EnterProfileNameBoxClosed += new EnterProfileNameBox.EnterProfileNameBoxDelegate(this.EditProfileNameResult);
					// The selected profile's own name is left off the invalid list, so a rename
					// may keep the same name.
					for (int k = 0; k < count; k++)
					{
						if (this.selection != k)
						{
							EnterProfileNameBox.instance.invalidNames.Add(this.profileInfos[k].name);
						}
					}
					EnterProfileNameBox.instance.initialText = this.profileInfos[this.selection].name;
					EnterProfileNameBox.instance.Ask();
				}
				if (GUI.Button(new Rect(527f, 630f, 355f, 32f), new GUIContent(this.chooseProfileButton, "choose"), this.skin.customStyles[17]))
				{
					result |= BookOverlayFlags.Command_CloseThePanel;
					ProfilesDatabase.instance.SetProfileActive(this.profileInfos[this.selection].name);
				}
			}
			else
			{
				GUI.Label(new Rect(711f, 590f, 170f, 32f), new GUIContent(this.removeProfileButton, "remove"), this.skin.customStyles[17]);
				GUI.Label(new Rect(527f, 590f, 170f, 32f), new GUIContent(this.editProfileButton, "edit"), this.skin.customStyles[17]);
				GUI.Label(new Rect(527f, 630f, 355f, 32f), new GUIContent(this.chooseProfileButton, "choose"), this.skin.customStyles[17]);
			}
		}
		return result;
	}

	/// <summary>
	/// On Yes, removes the selected profile and keeps selection within the shorter list. For
	/// example, with three profiles and the last (index 2) removed, selection becomes 1 and that
	/// profile is made active. Removing the only profile leaves selection at -1 and forces a
	/// new-profile prompt.
	/// </summary>
	private void AreYouSureResult(AreYouSureMessageBox.eResult result)
	{
		if (result == AreYouSureMessageBox.eResult.Yes)
		{
			ProfilesDatabase.instance.RemoveProfile(this.profileInfos[this.selection].name);
			this.profileInfos.Remove(this.profileInfos[this.selection]);
			if (this.selection > this.profileInfos.Count - 1)
			{
				this.selection = this.profileInfos.Count - 1;
			}
			if (this.selection != -1)
			{
				ProfilesDatabase.instance.SetProfileActive(this.profileInfos[this.selection].name);
			}
			if (this.profileInfos.Count == 0)
			{
				EnterProfileNameBox.instance.EnterProfileNameBoxClosed += new EnterProfileNameBox.EnterProfileNameBoxDelegate(this.EnterProfileNameResult);
				EnterProfileNameBox.instance.AskWithOkOnly();
			}
		}
	}

	/// <summary>
	/// After creating the profile, rebuilds the sorted list so that the new name can be found and
	/// selected by name.
	/// </summary>
	private void EnterProfileNameResult(EnterProfileNameBox.eResult result)
	{
		if (result == EnterProfileNameBox.eResult.Yes)
		{
			ProfilesDatabase.instance.CreateNewProfile(EnterProfileNameBox.instance.enteredText);
			this.CreateProfileNamesList();
			this.SelectProfileByName(EnterProfileNameBox.instance.enteredText);
			ProfilesDatabase.instance.SetProfileActive(EnterProfileNameBox.instance.enteredText);
		}
	}

	/// <summary>
	/// Activates the selected profile first, so that GetActiveProfile returns the profile being
	/// renamed. It then renames it, saves, rebuilds the list and selects the new name.
	/// </summary>
	private void EditProfileNameResult(EnterProfileNameBox.eResult result)
	{
		if (result == EnterProfileNameBox.eResult.Yes)
		{
			ProfilesDatabase.instance.SetProfileActive(this.profileInfos[this.selection].name);
			ProfilesDatabase.instance.GetActiveProfile().name = EnterProfileNameBox.instance.enteredText;
			ProfilesDatabase.instance.SaveProfiles();
			this.CreateProfileNamesList();
			this.SelectProfileByName(EnterProfileNameBox.instance.enteredText);
			ProfilesDatabase.instance.SetProfileActive(EnterProfileNameBox.instance.enteredText);
		}
	}

	public object FetchCommandArgument()
	{
		return this.panelToExpose;
	}

	/// <summary>
	/// Returns true only when there are no profiles.
	/// </summary>
	public bool OnKeyPressed(KeyCode key)
	{
		return this.profileInfos.Count == 0;
	}

	public void OnShow()
	{
	}
}
