using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Plays the logo sequence described in Title/intro.xml. After the last logo it waits for
/// LoadReady, then destroys its own GameObject.
/// </summary>
public class LogoController : InputHandler {


	public Texture2D whiteTexture;
	public Texture2D blackTexture;


	public static LogoController instance;


	private LogoSequence logoSequence = new LogoSequence();

	private bool loadCompleted;

	private bool skipRequest;

	private int currentIndex = -1;

	private Color backgroundColor = Color.white;

	private float fadeAlpha = 1;


	private bool skippable;

	void Awake () {
		instance = this;
	}

	public IEnumerator LoadTextures() {
		WWW www = new WWW(LevelManager.GetStreamingAssetsResource("Title/intro.xml"));
		yield return www;

		XmlDocument doc = new XmlDocument();
		// Every Logo element needs all six attributes. A missing one makes Attributes[...] null,
		// and reading InnerText then throws.
		doc.LoadXml(www.text);

		XmlNodeList logos = doc.GetElementsByTagName("Logo");

		// Invariant culture makes "0.5" parse the same way on every system locale.
		IFormatProvider ifp = NumberFormatInfo.InvariantInfo;

		foreach (XmlNode logo in logos) {

			LogoElement element = new LogoElement();
			element.backgroundColor = ParsersUtils.ParseColor(logo.Attributes["background"].InnerText);
			element.fadeIn = float.Parse(logo.Attributes["fade-in"].InnerText, ifp);
			element.fadeOut = float.Parse(logo.Attributes["fade-out"].InnerText, ifp);
			element.duration = float.Parse(logo.Attributes["duration"].InnerText, ifp);
			element.delayBefore = float.Parse(logo.Attributes["delay-before"].InnerText, ifp);
			element.skippable = bool.Parse(logo.Attributes["skippable"].InnerText);

			// Every child node is treated as a layer and must carry position and resource
			// attributes.
			XmlNodeList layers = logo.ChildNodes;

			foreach(XmlNode layer in layers) {

				// Position is "x y", split on single spaces. Fewer than two parts throws.
				var splittedPos = layer.Attributes["position"].InnerText.Split(new char[]{' '});

				LogoTexture tex = new LogoTexture();
				tex.position = new Vector2(float.Parse(splittedPos[0], ifp),
				                           float.Parse(splittedPos[1], ifp));

				element.textures.Add(tex);

				var levelController = LevelTransitionsController.references.levelController;
				// Without a level controller, the single-player path is taken and the resource
				// path is used as written.
				GameType gameType = levelController != null ? levelController.gameType : GameType.SINGLE_PLAYER;

				Debug.Log("Load picture with gameType "+gameType);

				var serverData = levelController != null ? levelController.serverData : null;

				string resourcePath = layer.Attributes["resource"].InnerText;
				switch(gameType) {
					case GameType.SINGLE_PLAYER:
						Debug.Log("Load picture: common single player : "+resourcePath);
						break;
					case GameType.MULTI_PLAYER: {
						XmlNode n = layer.Attributes["use-skin"];
						if (n != null) {
							//Client!
							if (NetworkController.instance.networkMode == 0) {
								var skin = serverData.GetLocalParticipant().GetUserCurrentSkin();
								var choices = serverData.CreateSkinChoices(skin);
								if (choices.ContainsKey(n.InnerText)) {
									resourcePath = choices[n.InnerText];
								} else {
									Debug.Log("Poor client doesn't have "+n.InnerText);
								}
							} else {
								//Server!
								int p=0;
								int pos = -1;
								foreach(var participant in serverData.serverParticipants) {
									if (!participant.isBot) {
										if (participant.colorIndex == 0) {
											pos = p;
											break;
										}
									}
									++p;
								}
								if (pos > -1) {
									var skin = serverData.serverParticipants[pos].userSkin;
									var choices = serverData.CreateSkinChoices(skin);
									if (choices.ContainsKey(n.InnerText)) {
										resourcePath = choices[n.InnerText];
									} else {
										Debug.Log("Server doesn't have "+n.InnerText+" in its skin");
									}
								}
							}
						}
						break;
					}
				}

				WWW layerWww = new WWW(LevelManager.GetStreamingAssetsResource(resourcePath));
				yield return layerWww;

				// The 4x4 texture is only a target: LoadImageIntoTexture resizes it to the loaded
				// image. OnGUI uses that size for the draw rect.
				tex.tex = new Texture2D(4, 4);
				layerWww.LoadImageIntoTexture(tex.tex);
			}
			Debug.Log("got "+element.textures.Count+" chidren");
			logoSequence.elements.Add(element);
		}
	}

	public void LoadReady() {
		loadCompleted = true;
	}


	public IEnumerator ShowLogos() {
		// Matched by the decrement at the end, which is reached only after loading has completed.
		InGameGUI.modalPanelsActive++;
		
		for (int i=0; i<logoSequence.elements.Count; i++) {
			
			currentIndex = i;
			
			LogoElement currentLogo = logoSequence.elements[i];
			
			backgroundColor = currentLogo.backgroundColor;

			// During the delay fadeAlpha is still 1, so the overlay hides the logo while the new
			// background colour shows.
			yield return new WaitForSeconds(currentLogo.delayBefore);

			FactorComponent factorComponent = new FactorComponent(currentLogo.fadeIn);
			
			while (factorComponent.DoLoop(Time.deltaTime)) {
				fadeAlpha = Mathf.Lerp(1, 0, factorComponent.GetFactorValue());
				yield return 0;
			}
			
			fadeAlpha = 0;

			skippable = currentLogo.skippable;
			// The handler is registered only for the hold phase, the only time skippable can be
			// true.
			LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);

			float currentTimePoint = 0;
			// A skip only shortens the hold. The fade-out still plays in full.
			while (currentTimePoint<currentLogo.duration && !skipRequest) {
				currentTimePoint+=Time.deltaTime;
				yield return 0;
			}
			skippable = false;

			LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
			factorComponent.Reset(currentLogo.fadeOut);
			
			while (factorComponent.DoLoop(Time.deltaTime)) {
				fadeAlpha = Mathf.Lerp(0, 1, factorComponent.GetFactorValue());
				yield return 0;
			}
			// Cleared after the fade-out so a skip cannot carry over to the next logo.
			skipRequest = false;
			fadeAlpha = 1;
			
		}
		

		bool needWaiting = false;
		// The progress bar appears only if the logos finish before loading does.
		if (!loadCompleted) {
			ProgressBarController.instance.StartProgress();
			needWaiting = true;
		}
		while (!loadCompleted) {
			yield return 0;
		}
		if (needWaiting) {
			yield return StartCoroutine(ProgressBarController.instance.StopProgressCoroutine());
		}

		InGameGUI.modalPanelsActive--;
		DestroyObject(gameObject);
	}


	private class LogoSequence {
		public List<LogoElement> elements = new List<LogoElement>();
	}

	private class LogoElement {

		public Color backgroundColor;
		public float fadeIn;
		public float fadeOut;
		public float duration;
		public float delayBefore;
		public bool skippable;

		public List<LogoTexture> textures = new List<LogoTexture>();

	}

	private class LogoTexture {
		public Vector2 position;
		public Texture2D tex;
	}


	private void OnGUI() {
		// Any mouse or key event counts as a skip request. Skip ignores it unless the current logo
		// allows skipping.
		if (Event.current.type == EventType.MouseDown ||
			Event.current.type == EventType.MouseUp ||
			Event.current.type == EventType.KeyDown ||
			Event.current.type == EventType.KeyUp) {
			Skip();
		}
		ResolutionController.BeginGui();

		// Cache the last color
		Color last = GUI.color;
		
		// Set the background color
		Color temp = backgroundColor;
		GUI.color = temp;
		
		// Draw the background texture
		Rect backgroundRect = new Rect (0, 0, Constants.screenWidth, Constants.screenHeight);
		GUI.DrawTexture(backgroundRect, whiteTexture);
		
		// Set the text color
		GUI.color = Color.white;

		// currentIndex stays -1 until the first logo starts, so until then only the background and
		// overlay are drawn.
		if (currentIndex >-1) {
		
			for (int i=0; i<logoSequence.elements[currentIndex].textures.Count; i++) {
				
				LogoTexture tex = logoSequence.elements[currentIndex].textures[i];
				
				Rect rect = new Rect(tex.position.x, tex.position.y, tex.tex.width, tex.tex.height);
				
				GUI.DrawTexture(rect, tex.tex);
			}
		
		}

		// The overlay takes the logo background colour with alpha fadeAlpha. At 1 it hides the
		// logos, at 0 it is invisible.
		temp.a = fadeAlpha;
		GUI.color = temp;
		Rect rect2 = new Rect (0, 0, Constants.screenWidth, Constants.screenHeight);
		GUI.DrawTexture(rect2, blackTexture);
		
		// Reset the last color
		GUI.color = last;

		ResolutionController.EndGui();

	}

	private void Skip() {
		if (!skippable) return;
		// Clearing skippable lets only one skip through per logo.
		skippable = false;
		skipRequest = true;
	}


	#region GUI Navigation
	public override bool OnKeyPressed(KeyCode key) {
		Skip();
		// Returning true consumes the key.
		return true;
	}

	public override void OnMouseClick() {
		Skip();
	}
	#endregion

}
