/*
 * Plays a timed "stage/level completed" overlay over a 1024x768 reference layout.
 * StageCompletedCoroutine first gathers the chapter's places through CollectLocations, then builds
 * one photo per visited place and steps shared fields (mainAlpha, textAlpha, picturesAlpha,
 * specialAlpha, scale, angle, visible) across fade-in, hold and fade-out phases. OnGUI only reads
 * those fields each frame and draws the chapter heading, the photo strip and the scaled, rotated
 * level picture with its outlined caption. Start must run before the coroutine, because it loads
 * the localized strings the coroutine measures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageCompletedController : MonoBehaviour
{
    public GameObject stageCompletedBackgroundPrefab;
    public GameObject stageCompletedEmitterPrefab;
    public GameObject stageCompletedGlowPrefab;
    public Texture2D emptyTex=null;
	public int depth=0;
	public GUISkin skin=null;
	
	/// <summary>
	/// Both captions are filled by Start; textWidth and textHeight are measured again in
	/// StageCompletedCoroutine for whichever caption isStage selects.
	/// </summary>
	string stageCompletedString="";
	string levelCompletedString="";
	float textWidth=0.0f;
	float textHeight=0.0f;
	string chapterText="";
    float textAlpha=0.0f;
    float mainAlpha=0.0f;
    float angle=0.0f;
    float scale=1.0f;
    Texture2D texture=null;
    bool isStage=false;

    [System.Serializable]
    public class PhotoDesc
    {
        public Rect drawRect;
	    public Texture2D tex=null;
        public float angle=0.0f;
    }

    /// <summary>
    /// Matched in this order with Contains, and the first hit wins, so a longer prefix must come
    /// before any shorter prefix it contains.
    /// </summary>
    string[] placePrefixes={"Tw_City_","Por_town_","Por_Inland_","Libet_","San_steppe_","Steppe_","Art_"};
    string[] tibetanPrefixes={"Libet_","San_"};
    PhotoDesc[] photos=null;

    float picturesAlpha=0.0f;
    
    Rect initialPhotoRect;
    Rect targetPhotoRect;
    Rect groupRect;
    Rect initialGroupRect;
    Rect targetGroupRect;
    
    /// <summary>
    /// Index of the photo that fades in with the text instead of with the other photos; -1 means no
    /// photo gets that treatment.
    /// </summary>
    int specialPhoto=-1;
    float specialAlpha=0.0f;
    
    bool visible=false;
    Vector2 screenCenter;
	Rect photoRect;

    void Start()
    {
        stageCompletedString=LocManager.GetTextBySTRID(5);
        levelCompletedString=LocManager.GetTextBySTRID(3);
        textWidth=skin.customStyles[6].CalcSize(new GUIContent(stageCompletedString)).x;
        textHeight=skin.customStyles[6].CalcSize(new GUIContent(stageCompletedString)).y;
    }

    /// <summary>
    /// Builds the chapter heading and splits the levels of the current chapter into visited and
    /// not-yet-saved scenes. Both visitedNames and unknownNames come back null rather than empty
    /// when they have no entries.
    /// </summary>
    void CollectLocations(out string [] placeNames, out string [] visitedNames, out string [] unknownNames)
    {
        int lastUnlockedChapter=ProfilesDatabase.instance.GetActiveProfile().currentChapter;

        // Starts the heading as a localized label followed by "N / 6", and a place suffix may be
        // appended below.
        chapterText=LocManager.GetTextBySTRID(1080001)+" "+lastUnlockedChapter+" / 6";
        
        string currentLocation=Application.loadedLevelName;

        string currentChapterPrefix="";

        for (int i=0; i<placePrefixes.Length; i++)
        {
            // A match on "Art_" sets the prefix but adds no place suffix, since the switch has no
            // case for it.
            if (currentLocation.Contains(placePrefixes[i]))
            {
                currentChapterPrefix=placePrefixes[i];
                switch (i)
                {
                    case 0:     // "Tw_City_"
                    chapterText+=" - "+LocManager.GetTextBySTRID(1099994);
                    break;

                    case 1:     // "Por_town_"
                    chapterText+=" - "+LocManager.GetTextBySTRID(1099995);
                    break;
                    
                    case 2:     // "Por_Inland_"
                    chapterText+=" - "+LocManager.GetTextBySTRID(1099996);
                    break;
                    
                    case 3:     // "Libet_"
                    bool found=false;
                    for (int j=0; j<tibetanPrefixes.Length; j++)
                    {
                        if (currentLocation.Contains(tibetanPrefixes[j]))
                        {
                            found=true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        chapterText+=" - "+LocManager.GetTextBySTRID(1099997);
                    }
                    else
                    {
                        chapterText+=" - "+LocManager.GetTextBySTRID(1099997)+", "+LocManager.GetTextBySTRID(1150000);
                    }
                    break;
                    
                    case 4:     // "San_steppe_"
                    chapterText+=" - "+LocManager.GetTextBySTRID(1099998);
                    break;

                    case 5:     // "Steppe_"
                    chapterText+=" - "+LocManager.GetTextBySTRID(1099993);
                    break;
                }
                break;                
            }
        }

        // If no prefix matched, currentChapterPrefix stays "" and Contains("") is true for every
        // entry, so every level in levelOrder is collected.
        List<string> tempList=new List<string>();
        for (int i=0; i<LevelsDatabase.instance.levelOrder.Length; i++)
        {
            if (LevelsDatabase.instance.levelOrder[i].Contains(currentChapterPrefix))
            {
                tempList.Add(LevelsDatabase.instance.levelOrder[i]);
            }
        }
        placeNames=new string[tempList.Count];
        tempList.CopyTo(placeNames, 0);
        List<string> visitedList=new List<string>();
        List<string> unknownList=new List<string>();
        for (int j=0; j<tempList.Count; j++)
        {
            // A level counts as visited only if the active profile has saved progress for that
            // scene.
            if (ProfilesDatabase.instance.IsSceneSavedInProgress(tempList[j]))
            {
                visitedList.Add(tempList[j]);
            }
            else
            {
                unknownList.Add(tempList[j]);
            }
        }
        if (visitedList.Count==0)
        {
            visitedNames=null;
        }
        else
        {
            visitedNames=new string[visitedList.Count];
            visitedList.CopyTo(visitedNames, 0);
        }
        if (unknownList.Count==0)
        {
            unknownNames=null;
        }
        else
        {
            unknownNames=new string[unknownList.Count];
            unknownList.CopyTo(unknownNames, 0);
        }
    }
    
    // Shows the level's picture with the completed text and the chapter's places, then hides them
    public IEnumerator StageCompletedCoroutine(bool stage)
    {
        isStage=stage;
        Vector2 textSize=skin.customStyles[6].CalcSize(new GUIContent(isStage?stageCompletedString:levelCompletedString));
        textWidth=textSize.x;
        textHeight=textSize.y;
        texture=LevelTransitionsController.references.levelController.onStageCompletedPicture;

        string[] placeNames, visitedNames, unknownNames;
        CollectLocations(out placeNames, out visitedNames, out unknownNames);

        // CollectLocations returns null when nothing is visited, so the count falls back to 0 and
        // the photo loop is skipped.
        int count=visitedNames!=null?visitedNames.Length:0;
        photos=new PhotoDesc[count];
        for (int i=0; i<count; i++)
        {
            string fullName;
            photos[i]=new PhotoDesc();
            LevelsDatabase.instance.GetSceneProperties(visitedNames[i], out fullName, out photos[i].tex);
            if (photos[i].tex==null)
            {
                // Scenes without a picture fall back to emptyTex so OnGUI never draws a null
                // texture.
                photos[i].tex=emptyTex;
            }
            // Photos are laid out left to right, 150 units apart starting at x=60. For example,
            // the third photo (i=2) starts at x=360, and odd and even photos tilt by opposite
            // 5-degree angles.
            photos[i].drawRect=new Rect(60.0f+i*150.0f, 560.0f, 128.0f, 96.0f);
            photos[i].angle=(i%2==0)?-5.0f:5.0f;
        }
        // The last visited place, in levelOrder order, is the one highlighted with specialAlpha.
        specialPhoto=count-1;

        screenCenter=new Vector2(512.0f, 384.0f);
        // Centres the level picture on the 1024x768 reference centre using the texture's own pixel
        // size.
        photoRect=new Rect(screenCenter.x-texture.width*0.5f, screenCenter.y-texture.height*0.5f, texture.width, texture.height);
        groupRect=new Rect(0.0f, 0.0f, Constants.screenWidth, Constants.screenHeight);

        GameObject background=stageCompletedBackgroundPrefab!=null?(GameObject)Instantiate(stageCompletedBackgroundPrefab):null;
        GameObject emitter=stageCompletedEmitterPrefab!=null?(GameObject)Instantiate(stageCompletedEmitterPrefab):null;

        visible=true;
        // Over about one second, alpha rises from 0 to 1, scale grows from 0.5 to 1, and the angle
        // unwinds from 0.2 radians to 0. The loop exits before t reaches 1, so the end values are
        // set explicitly afterwards.
        for (float t=0.0f; t<1.0f; t+=Time.deltaTime)
        {
            mainAlpha=t;
            picturesAlpha=t;
            scale=0.5f+t*0.5f;
            angle=(1.0f-t)*0.2f;
            yield return 0;
        }
        mainAlpha=1.0f;
        picturesAlpha=1.0f;
        scale=1.0f;
        angle=0.0f;

        for (float t=0.0f; t<1.0f; t+=Time.deltaTime)
        {
            textAlpha=t;
            specialAlpha=t;
            yield return 0;
        }
        textAlpha=1.0f;
        specialAlpha=1.0f;

        // The fully shown overlay holds for two seconds before fading.
        yield return new WaitForSeconds(2.0f);

        for (float t=1.0f; t>0.0f; t-=Time.deltaTime)
        {
            mainAlpha=textAlpha=picturesAlpha=specialAlpha=t;
            yield return 0;
        }
        // Clearing visible stops OnGUI from drawing before the spawned background and emitter are
        // destroyed.
        visible=false;

        if (background!=null)
        {
            DestroyObject(background);
        }
        if (emitter!=null)
        {
            DestroyObject(emitter);
        }
    }

    void OnGUI()
    {
        // Nothing is drawn until a coroutine has set texture and visible.
        if ((texture==null) || (!visible))
        {
            return;
        }
        
        ResolutionController.BeginGui();

        Color previousColor=GUI.color;

        Color c=GUI.color;

        int cornerOffset=1;

        float w=Constants.screenWidth;
        float h=Constants.screenHeight;

        c=Color.black;
        c.a=picturesAlpha*1.0f;
        GUI.color=c;

        // Draws the black outline pass by offsetting the label one unit around its position. The
        // i!=j test skips the centre and both diagonal corners (-1,-1) and (1,1), so six copies
        // are drawn.
        for (int i=-cornerOffset; i<=cornerOffset; i++)
        {
            for (int j=-cornerOffset; j<=cornerOffset; j++)
            {
                if (i!=j)
                {
                    Rect textRect=new Rect(0.0f+i*cornerOffset,100.0f+j*cornerOffset,w,150.0f);
                    GUI.Label(textRect, chapterText, skin.customStyles[47]);
                }
            }
        }
        
        c=Color.white;
        c.a=picturesAlpha*1.0f;
        GUI.color=c;

            Rect textRect0=new Rect(0.0f,100.0f,w,150.0f);
            GUI.Label(textRect0, chapterText, skin.customStyles[47]);

        c=previousColor;
        c.a=picturesAlpha*1.0f;
        GUI.color=c;

        // Each photo is rotated about its own top-left corner, and the opposite rotation
        // afterwards restores the GUI matrix for the next photo.
        for (int i=0; i<photos.Length; i++)
        {
            Vector2 pos=new Vector2(photos[i].drawRect.x,photos[i].drawRect.y);
            GUIUtility.RotateAroundPivot(photos[i].angle, pos);

            c.a=picturesAlpha*1.0f;
            if (i==specialPhoto)
            {
                c.a=specialAlpha;
            }

            GUI.color=c;
            GUI.DrawTexture(photos[i].drawRect, photos[i].tex);

            GUIUtility.RotateAroundPivot(-photos[i].angle, pos);
        }    
        
        GUI.BeginGroup(groupRect);
        
        Vector2 scaleVector=new Vector2(scale, scale);
        // Scale and rotation pivot on the reference screen centre multiplied by
        // ResolutionController.guiScaleFactor, so the picture zooms and turns in place. The angle
        // is kept in radians and converted here.
        GUIUtility.ScaleAroundPivot(scaleVector, new Vector2(w*0.5f*ResolutionController.guiScaleFactor.x,h*0.5f*ResolutionController.guiScaleFactor.y));
        
        GUIUtility.RotateAroundPivot(angle*Mathf.Rad2Deg, new Vector2(w*0.5f*ResolutionController.guiScaleFactor.x,h*0.5f*ResolutionController.guiScaleFactor.y));

		GUI.depth=depth;

        // draw bg photo
        c=Color.white;
        c.a=mainAlpha;

        GUI.color=c;
        GUI.DrawTexture(photoRect, texture);
        
        // draw text
        c=Color.black;
        c.a=textAlpha;
        GUI.color=c;
        
        for (int i=-cornerOffset; i<=cornerOffset; i++)
        {
            for (int j=-cornerOffset; j<=cornerOffset; j++)
            {
                if (i!=j)
                {
                    // Places the caption horizontally centred and a quarter of the picture's
                    // height below the screen centre, using the same six-offset outline as the
                    // heading.
                    Rect textRect=new Rect(w*0.5f-textWidth*0.5f+i*cornerOffset,h*0.5f-textHeight*0.5f+texture.height*0.25f+j*cornerOffset,textWidth,100.0f);
                    GUI.Label(textRect, isStage?stageCompletedString:levelCompletedString, skin.customStyles[6]);
                }
            }
        }
        
        c=Color.white;
        c.a=textAlpha;
        GUI.color=c;

            Rect textRect2=new Rect(w*0.5f-textWidth*0.5f,h*0.5f-textHeight*0.5f+texture.height*0.25f,textWidth,100.0f);
            GUI.Label(textRect2, isStage?stageCompletedString:levelCompletedString, skin.customStyles[6]);
        
        GUI.color=previousColor;

        GUI.EndGroup();
        
        ResolutionController.EndGui();
    }
}
