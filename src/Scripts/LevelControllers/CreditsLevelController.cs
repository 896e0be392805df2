/*
 * Builds a scrolling credits roll out of 3D text, then fades in a logo and completes the level
 * once the roll has passed. Start fills creditsSections with localized titles and fixed names. It
 * then instantiates one text prefab per title and per name under a single mover object, stacking
 * them along z with localPosition as a running cursor. Update slides the mover toward negative z
 * and starts ShowLogoCoroutine a single time when the far end of the roll crosses a cutoff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreditsLevelController : NoProgressLevelController {
	GUISkin guiSkin;
	
	public Object outline3dTextPrefab;
	public MeshRenderer jodieLogoRenderer;
	
	GameObject moverObject;
	
	[System.Serializable]
	public class CreditsSection {
		public string title;
		public List<string> names = new List<string>();
	}
	
	/// <summary>
	/// Sections in display order; Start fills it, and the names in index 0 get the orange tint.
	/// </summary>
	List<CreditsSection> creditsSections = new List<CreditsSection>();
	
	/// <summary>
	/// Running layout cursor in the mover's local space; after Start its z is the far end of the
	/// last entry, which Update uses to detect the end of the roll.
	/// </summary>
	Vector3 localPosition = Vector3.zero;
	
	public float topLine = 1024;
	
	void Start() {
		moverObject = new GameObject("moverObject");
		
		CreditsSection cs1 = new CreditsSection();
		cs1.title = LocManager.GetTextBySTRID(61);
		cs1.names.Add("Lantern Forge Studio");
		cs1.names.Add("Ralvofen");
		creditsSections.Add(cs1);

		CreditsSection cs2 = new CreditsSection();
		cs2.title = LocManager.GetTextBySTRID(62);
		cs2.names.Add("Alex Carter");
		cs2.names.Add("Ben Foster");
		creditsSections.Add(cs2);


		CreditsSection cs7 = new CreditsSection();
		cs7.title = LocManager.GetTextBySTRID(63);
		cs7.names.Add("Chris Doyle");
		cs7.names.Add("Dana Ellis");
		cs7.names.Add("Evan Grant");
		creditsSections.Add(cs7);

		CreditsSection csBuilds = new CreditsSection();
		csBuilds.title = LocManager.GetTextBySTRID(65);
		csBuilds.names.Add("Chris Doyle");
		creditsSections.Add(csBuilds);

		CreditsSection cs3 = new CreditsSection();
		cs3.title = LocManager.GetTextBySTRID(64);
		cs3.names.Add("Frank Hale");
		cs3.names.Add("Gary Irwin");
		cs3.names.Add("Dana Ellis");
		cs3.names.Add("Evan Grant");
		creditsSections.Add(cs3);
		
		CreditsSection cs4 = new CreditsSection();
		cs4.title = LocManager.GetTextBySTRID(74);
		cs4.names.Add("Henry Jones");
		creditsSections.Add(cs4);

        CreditsSection csUI = new CreditsSection();
        csUI.title = LocManager.GetTextBySTRID(89);
        csUI.names.Add("Ian Keller");
        creditsSections.Add(csUI);

		CreditsSection cs5 = new CreditsSection();
		cs5.title = LocManager.GetTextBySTRID(66);
		cs5.names.Add("StockMusic.com");
		creditsSections.Add(cs5);

		CreditsSection cs6 = new CreditsSection();
		cs6.title = LocManager.GetTextBySTRID(67);
		cs6.names.Add("Jack Lawson");
		cs6.names.Add("Kate Morgan");
		cs6.names.Add("Leo Nash");
		creditsSections.Add(cs6);

		CreditsSection cs8 = new CreditsSection();
		cs8.title = LocManager.GetTextBySTRID(68);
		cs8.names.Add("Mia Owens");
		cs8.names.Add("Nora Price");
		cs8.names.Add("Olivia Quinn");
		creditsSections.Add(cs8);

		CreditsSection cs9 = new CreditsSection();
		cs9.title = LocManager.GetTextBySTRID(69);
		cs9.names.Add("Paul Reed");
		cs9.names.Add("Quentin Shaw");
		cs9.names.Add("Ryan Stone");
		cs9.names.Add("Sara Turner");
		creditsSections.Add(cs9);

		// The cursor starts at (0,1,4), one unit up and four ahead, so the roll begins in the
		// distance.
		localPosition += Vector3.up + Vector3.forward * 4f;
		for(int i=0; i < creditsSections.Count; i++) {
			CreditsSection cs = creditsSections[i];
			
			GameObject prefabInstance = GameObject.Instantiate(outline3dTextPrefab) as GameObject;
			// Every TextMesh in the prefab hierarchy gets the text, but only the root MeshRenderer
			// is recoloured.
			Component[] components = prefabInstance.GetComponentsInChildren(typeof(TextMesh));
			foreach(TextMesh tm in components) {
				tm.text = cs.title;
			}
			MeshRenderer mr = prefabInstance.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			mr.material.SetColor("_Color", Color.yellow);
			prefabInstance.transform.position = Vector3.up;
			prefabInstance.transform.parent = moverObject.transform;
			
			// A title sits 0.4 past the cursor, each name 0.3 further, and a 0.4 gap follows, so a
			// section with two names spans 0.4 + 0.6 + 0.4 = 1.4 units.
			localPosition += Vector3.forward * 0.4f;
			
			prefabInstance.transform.localPosition = localPosition;
			
			for(int j=1; j <= cs.names.Count; j++) {				
				GameObject prefabInstanceName = GameObject.Instantiate(outline3dTextPrefab) as GameObject;
				Component[] nameComponents = prefabInstanceName.GetComponentsInChildren(typeof(TextMesh));
				foreach(TextMesh tm in nameComponents) {
					tm.text = cs.names[j-1];
				}
				
				if(i == 0) {
					MeshRenderer mrt = prefabInstanceName.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
					// Only the first section's names are tinted, to (1, 0.5, 0) with red's alpha
					// of 1; other names keep the prefab colour.
					Color c = Color.red;
					c.r = 1;
					c.g = 0.5f;
					c.b = 0;
					mrt.material.SetColor("_Color", c);
				}
				
				prefabInstanceName.transform.parent = moverObject.transform;
				
				localPosition += Vector3.forward * 0.3f;
				
				prefabInstanceName.transform.localPosition = localPosition;
			}
			
			localPosition += Vector3.forward * 0.4f;
		}
		
	}
	 
	void Update() {
		// Moves 0.25 units per second toward negative z; scaling by Time.deltaTime keeps the speed
		// independent of frame rate.
		moverObject.transform.position -= Vector3.forward * Time.deltaTime * 0.25f;
		
		if(!logoVisible) {
			// With 11 sections and 25 names the cursor ends at z = 4 + 11*0.8 + 25*0.3 = 20.3, so
			// this fires once the mover passes z = -21.8, after about 87 seconds.
			if((moverObject.transform.position.z + localPosition.z) < -1.5f) {
				logoVisible = true;
				
				StartCoroutine(ShowLogoCoroutine());
			}
		}
	}
	
	/// <summary>
	/// Set before the coroutine starts, so the logo fade and the level completion happen only once.
	/// </summary>
	bool logoVisible = false;
	
	IEnumerator ShowLogoCoroutine() {
		FactorComponent fc = new FactorComponent(2);
		
		// Drives the logo shader's _Alpha from the factor value each frame until DoLoop reports
		// that the loop is done.
		while(fc.DoLoop(Time.deltaTime)) {
			jodieLogoRenderer.material.SetFloat("_Alpha", fc.GetFactorValue());
			yield return 0.0f;
		}
		
		// Holds the logo on screen for three seconds before completing the level.
		yield return new WaitForSeconds(3);
		LevelTransitionsController.references.calculator.CompleteLevel();
	}
}
