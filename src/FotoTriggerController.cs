/*
 * Runs a clickable hidden-object spot that, once clicked, glows and then either shows a polaroid
 * of the item or spawns particle effects, and finally flies that polaroid or those effects in a
 * curved path to the photo album's screen position. Start must find the ObjectsCalculator, the
 * LevelAudioController, a "LayerN - Photographs" object and "PhotoAlbum" before a click, because
 * OnMouseClick and the flights read the layer height and album position it stores. After a click,
 * TakeAPicture chains the GlowObject, RotateAndScalePhoto, FadeInPhoto, FadeOutItem and
 * CollectPicture coroutines, or it chains GlowObject, FadeOutItem and EmitFlashAndCollectSparks,
 * and each step sets the state field through ChangeState. The static combo counters are shared by
 * every instance. OnGUI draws the item name over the polaroid using the label rect, pivot point
 * and text alpha that the coroutines keep updating.
 */
using System;
using System.Collections;
using UnityEngine;

public class FotoTriggerController : TriggerController, ILocalizedBehaviour
{
    private MeshRenderer polaroidRenderer;
    private MeshRenderer spotRenderer = null;
    private Collider spotCollider = null;
    private LevelAudioController levelAudioController = null;
    private ObjectsCalculator calculator;
    private GameObject polaroidInstance;
    private Transform polaroidTransform;

    /// <summary>
    /// Pivot for the label's scale and rotation in OnGUI, in GUI coordinates where y grows
    /// downward; FadeInPhoto and CollectPicture write it.
    /// </summary>
    private Vector2 polaroidScreenPos;
    /// <summary>
    /// Label area, 100 by 30 and centred horizontally on the polaroid; it is recomputed on every
    /// flight frame so the name travels with the picture.
    /// </summary>
    private Rect polaroidLabelRect;

    public PolaroidInfo polaroidParameters;

    [Serializable]
    public class PolaroidInfo
    {
        public Texture2D polaroidBlackPictureTexture;
        public Texture2D polaroidPictureTexture;
        public GameObject polaroidPrefab;
    }

    public EmitterInfo fxParameters;

    [Serializable]
    public class EmitterInfo
    {
        public Texture2D onFindObjectGlowTexture;
        public GameObject onShowPhotographEmitter;
        public GameObject onMovePhotographEmitter;
    }

    public Rotation rotationParameters;

    [Serializable]
    public class Rotation
    {
        public float length = 1.0f;
        /// <summary>
        /// The final yaw is picked uniformly in [-finalAngle, +finalAngle]; with 15 the polaroid
        /// settles between -15 and 15 degrees.
        /// </summary>
        public float finalAngle = 15f;   // Angle of rotation
        /// <summary>
        /// Number of full turns during the spin-in: the fraction 0..1 is multiplied by 360 and by
        /// this value, so 5 gives 1800 degrees over 0.35 seconds.
        /// </summary>
        public float rotationSpeed = 5f; // Speed of rotation
    }

    public Collecting collectionParameters;

    [Serializable]
    public class FadeIn
    {
        public float length = 1.0f;
    }

    public FadeIn fadeInParameters;

    [Serializable]
    public class Collecting
    {
        /// <summary>
        /// Also cubed to normalise the flight curve, so the distance covered grows as (t/length)^3
        /// whatever the duration.
        /// </summary>
        public float length = 1.0f;      // Duration of collection process
    }

    /// <summary>
    /// Screen-space target of both flights, computed once in Start with z set to 0.
    /// </summary>
    private Vector3 photoAlbumScreenPosition;
    private string myItemName;
    private bool visited = false;
    /// <summary>
    /// Moves from Active to ShowingPolaroid, ShowingLabel and MovingToAlbum (or straight to
    /// MovingToAlbum without a polaroid), then ends at Inactive.
    /// </summary>
    public ControlState state = ControlState.Active;

    public enum ControlState
    {
        Active = 0,
        ShowingPolaroid = 1,
        ShowingLabel = 2,
        MovingToAlbum = 3,
        /// <summary>
        /// Takes the value 4, following the explicit values above.
        /// </summary>
        Inactive, // Not visible and not able to interact.
    }

    private void ChangeState(ControlState newState)
    {
        state = newState;
    }

    GameObject photoLayer;
    /// <summary>
    /// Static, so clicks on any photo spot in the scene feed one combo chain; each instance's Start
    /// resets both counters.
    /// </summary>
    static int successInARow;
    static float lastTimePictureTaken;
    /// <summary>
    /// Set at click time before any animation, so later clicks and the cheat key are ignored and
    /// IsFound reports true at once.
    /// </summary>
    private bool pictureTaken;
    /// <summary>
    /// Created in FadeInPhoto or EmitFlashAndCollectSparks and switched off when the flight ends.
    /// </summary>
    private ParticleEmitter onShowPhotographEmitterInstanceEmitter;
    private GameObject onMovePhotographEmitterInstance;

    void Start()
    {
        // Each failed lookup below returns early, so every field assigned after that point stays
        // unset.
        calculator = FindObjectOfType(typeof(ObjectsCalculator)) as ObjectsCalculator;
        myItemName = objectName.GetString();

        if (!calculator)
        {
            Debug.LogError("There is no object with ObjectsCalculator component attached!");
            return;
        }
        levelAudioController = FindObjectOfType(typeof(LevelAudioController)) as LevelAudioController;
        if (!levelAudioController)
        {
            Debug.LogError("There is no object with LevelAudioController component attached!");
            return;
        }
        // The first MeshRenderer in this hierarchy is taken as the visible spot; alpha starts at 1
        // so FadeOutItem can lower it to 0.
        spotRenderer = GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
        spotRenderer.material.SetFloat("_Alpha", 1.0f);
        spotCollider = GetComponentInChildren(typeof(Collider)) as Collider;

        if (polaroidParameters.polaroidPrefab)
        {
            // The polaroid is spawned at the spot, loaded with both the black and the real
            // picture, and kept hidden until TakeAPicture enables its renderer; FadeInPhoto later
            // ramps the material's _Factor from 0 to 1.
            polaroidInstance = Instantiate(polaroidParameters.polaroidPrefab, spotRenderer.transform.position, Quaternion.identity) as GameObject;
            polaroidTransform = polaroidInstance.transform;
            polaroidRenderer = polaroidInstance.GetComponent("MeshRenderer") as MeshRenderer;
            polaroidRenderer.material.SetTexture("_MainTex", polaroidParameters.polaroidBlackPictureTexture);
            polaroidRenderer.material.SetTexture("_SecondTex", polaroidParameters.polaroidPictureTexture);
            polaroidRenderer.enabled = false;
        }

        //find layer of photographs:
        bool layerFound = false;
        // Tries "Layer1 - Photographs" through "Layer99 - Photographs" and keeps the first match.
        for(int i = 1; !layerFound && i < 100; ++i)
        {
            photoLayer = GameObject.Find("Layer" + i + " - Photographs");
            if (photoLayer)
            {
                layerFound = true;
            }
        }
        if( !layerFound )
        {
            Debug.LogError("Photographs layer not found. Please create one, it should be named: LayerXX - Photographs!");
            return;
        }


        //Force polaroid picture to be on photographs layer:
        if (polaroidInstance)
        {
            // Only the height changes, which puts the polaroid on the photographs layer while x
            // and z stay at the spot.
            float layerHeight = photoLayer.transform.position.y;
            Vector3 newPos = polaroidTransform.position;
            newPos.y = layerHeight;
            polaroidTransform.position = newPos;
        }

        //Get Photo Album screen position:
        GameObject photoAlbumObject = GameObject.Find("PhotoAlbum");
        if (photoAlbumObject == null)
        {
            Debug.LogError("PhotoAlbum object not found!");
            return;
        }
        // Zeroing z keeps later distances and directions in the screen plane, with no depth.
        photoAlbumScreenPosition = Camera.mainCamera.WorldToScreenPoint(photoAlbumObject.transform.position);
        photoAlbumScreenPosition.z = 0;

        lastTimePictureTaken = 0;
        successInARow = 0;
        ChangeState(ControlState.Active);
    }

    public override void EnableCollisions(bool enable)
    {
        if (spotCollider != null)
        {
            // This toggles the collider's whole GameObject, and IsColliderEnabled reads the same
            // flag.
            spotCollider.gameObject.active = enable;
        }
    }

    public override void OnMyPhaseCompleted()
    {
        EnableCollisions(false);
        
        if (guiShape)
        {
            guiShape.Destroy();
        }
    }

    public override void OnMyPhaseStarted()
    {
        // Clicks come back only if the GUI controller still lists this item as active.
        if (LevelTransitionsController.references.guiController.IsItemActive(objectName.stringId))
        {
            EnableCollisions(true);
        }
        
        if (guiShape)
        {
            guiShape.Appear();
        }
    }

    // Collider detected mouse click on this object!
    public override void OnMouseClick()
    {
        // A spot is collected once; collisions are also switched off below, but this flag covers
        // the cheat key as well.
        if (pictureTaken)
        {
            return;
        }
        //Move the stone to the right layer:
        Vector3 newPosition = transform.position;
        // Puts the spot 0.15 below the photographs layer height, so the polaroid spawned at layer
        // height ends up above it.
        newPosition.y = photoLayer.transform.position.y - 0.15f;
        transform.position = newPosition;

        // A picture within 4 seconds of the last one from any spot advances the combo, wrapping
        // modulo 5: a quick chain counts 0,1,2,3,4, shows the super snapshot on the fifth click,
        // then wraps to 0. Since Start sets the last time to 0, a click in the first 4 seconds of
        // the level also counts as quick.
        if (TimerController.timeSinceLevelLoad - lastTimePictureTaken < 4.0f)
        {
            successInARow = (successInARow + 1) % 5;        
        }
        else
        {
            successInARow = 0;
        }
        lastTimePictureTaken = TimerController.timeSinceLevelLoad;

        ProfilesDatabase.instance.ActiveProfileHit();

        // Done before the coroutine starts so that nothing can trigger a second capture during the
        // animation.
        EnableCollisions(false);
        pictureTaken = true;
        
        if (successInARow == 4)
        {
            LevelTransitionsController.references.guiController.ShowSuperSnapshotComboAtPoint(transform.position);
        }

        LevelTransitionsController.references.guiController.FotoObjectAboutToBeCollected(objectName.stringId);
        if (guiShape)
        {
            guiShape.OnItemAboutToBeFound();
        }

        StartCoroutine("TakeAPicture");
    }

    //Events management:
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The Space key acts as a click only with cheats on and while the collider is still
            // active, which blocks repeats after the first capture.
            if (IsColliderEnabled() && LevelTransitionsController.cheatsEnabled)
            {
                OnMouseClick();
            }
        }
    }

    public override bool IsFound()
    {
        return pictureTaken;
    }

    public override bool IsColliderEnabled()
    {
        return (spotCollider != null) && spotCollider.gameObject.active;
    }

    /// <summary>
    /// Steps are awaited one after another, except FadeOutItem, which runs beside the final flight;
    /// the audio event gets the combo count, and a missing polaroid prefab selects the
    /// particle-only path.
    /// </summary>
    public IEnumerator TakeAPicture()
    {
        ChangeState(ControlState.ShowingPolaroid);

        if (polaroidInstance)
        {
            LevelTransitionsController.references.commonAudioController.TriggerEvent("ObjectPhotographed", successInARow);
            yield return StartCoroutine(GlowObject(1));

            polaroidRenderer.enabled = true; //show polaroid
            yield return StartCoroutine(RotateAndScalePhoto());

            yield return StartCoroutine(FadeInPhoto());

            // Not awaited, so the spot and the label fade during the first half second of the
            // flight.
            StartCoroutine(FadeOutItem());
            yield return StartCoroutine("CollectPicture");
        }
        else
        {
            LevelTransitionsController.references.commonAudioController.TriggerEvent("ObjectCollected", successInARow);
            yield return StartCoroutine(GlowObject(1));

            StartCoroutine(FadeOutItem());
            yield return StartCoroutine("EmitFlashAndCollectSparks");
        }
    }

    public IEnumerator EmitFlashAndCollectSparks()
    {
        // An empty carrier object; both emitters are parented to it so that moving it drags their
        // particles along to the album.
        GameObject spawnedObject = new GameObject();

        spawnedObject.transform.position = transform.position;
        GameObject onShowPhotographEmitterInstance = null;
        if (fxParameters.onShowPhotographEmitter)
        {
            onShowPhotographEmitterInstance = Instantiate(fxParameters.onShowPhotographEmitter, transform.position, transform.rotation) as GameObject;
            onShowPhotographEmitterInstance.transform.parent = spawnedObject.transform;
            onShowPhotographEmitterInstanceEmitter = (ParticleEmitter)onShowPhotographEmitterInstance.GetComponentInChildren(typeof(ParticleEmitter));
            onShowPhotographEmitterInstanceEmitter.emit = true;
        }


        ParticleEmitter onMoveObjectEmitterInstanceEmitter = null;
        if (fxParameters.onMovePhotographEmitter)
        {
            onMovePhotographEmitterInstance = Instantiate(fxParameters.onMovePhotographEmitter, transform.position, transform.rotation) as GameObject;
            onMovePhotographEmitterInstance.transform.parent = spawnedObject.transform;
            onMoveObjectEmitterInstanceEmitter = (ParticleEmitter)onMovePhotographEmitterInstance.GetComponentInChildren(typeof(ParticleEmitter));
            onMoveObjectEmitterInstanceEmitter.emit = true;
        }

        // The flash plays in place for half a second before the flight begins.
        yield return new WaitForSeconds(0.5f);

        GuiShapesContainerController guiShapeContainer = null;
        if(guiShape != null)
        {
            guiShapeContainer = guiShape.transform.parent.GetComponent(typeof(GuiShapesContainerController)) as GuiShapesContainerController;
        }

        // Collect picture (object flies to album).
        Vector3 startPosition = Camera.mainCamera.WorldToScreenPoint(spawnedObject.transform.position);
        startPosition.z = 0;
        float totalPathLength = Vector3.Distance(photoAlbumScreenPosition, startPosition);
        float angle = 0;
        float radialDistanceScaleFactor = 0.0f;
        // A new GameObject has unit scale, so this check only logs when its scale is changed
        // elsewhere.
        if (spawnedObject.transform.localScale.x != spawnedObject.transform.localScale.y
            || spawnedObject.transform.localScale.y != spawnedObject.transform.localScale.z)
        {
            Debug.LogError("Every scale component in " + name + " should be equal!");
        }
        Vector3 pathDirection = photoAlbumScreenPosition - startPosition;
        // Vector3.Angle is unsigned (0 to 180), so the sign of each axis is supplied by the two
        // direction scales below.
        float startingAngle = Vector3.Angle(Vector3.right, pathDirection);
        float directionScale = 1;
        float directionScaleVertical = 1;
        //orient the vertical scaling to have the shape fly up in case the album is above:
        if (startPosition.y > photoAlbumScreenPosition.y)
        {
            // Screen y grows upward; when the start is higher than the album, the vertical motion
            // is flipped to go down.
            directionScaleVertical *= -1;
        }
        ChangeState(ControlState.MovingToAlbum);
        //change fly direction to clockwise:
        if (startPosition.x > Camera.mainCamera.pixelWidth * 0.5f)
        {
            // On the right half of the screen the angle is measured from -x and x is mirrored, so
            // the curve bends the other way but still ends at the album.
            directionScale *= -1;
            startingAngle = Vector3.Angle(-Vector3.right, pathDirection);
        }

        // Radius = totalPathLength * (t/length)^3 while the angle grows linearly to startingAngle,
        // so the path leaves horizontally, speeds up and ends along the straight line to the
        // album; with length 1 and a 400 px path, t = 0.5 gives a radius of 50 px at half the
        // angle.
        double cubedLength = collectionParameters.length * collectionParameters.length * collectionParameters.length;
        float flipFactor = (float)(totalPathLength / cubedLength);
        // The z of this point holds the carrier's depth and is never changed, so
        // ScreenToWorldPoint puts it back at the same distance from the camera.
        Vector3 newScreenPosition = Camera.mainCamera.WorldToScreenPoint(spawnedObject.transform.position);
        // Time advances by TimerController.deltaTime, and the loop exits once t passes length, so
        // the last frame may stop slightly short of the album.
        for (float t = 0; t <= collectionParameters.length; t += TimerController.deltaTime)
        {
            float dAlpha = t * t * t;
            radialDistanceScaleFactor = flipFactor * dAlpha;

            angle = startingAngle * t / collectionParameters.length;
            newScreenPosition.x = startPosition.x + directionScale * Mathf.Cos(angle * Mathf.Deg2Rad) * radialDistanceScaleFactor;
            newScreenPosition.y = startPosition.y + directionScaleVertical * Mathf.Sin(angle * Mathf.Deg2Rad) * radialDistanceScaleFactor;
            spawnedObject.transform.position = Camera.mainCamera.ScreenToWorldPoint(newScreenPosition);
            yield return 0;
        }
        //Object collected:
        if (onMoveObjectEmitterInstanceEmitter)
        {
            onMoveObjectEmitterInstanceEmitter.emit = false;
        }
        if (onShowPhotographEmitterInstanceEmitter)
        {
            onShowPhotographEmitterInstanceEmitter.emit = false;
        }

        // The calculator is told about the collection only after the flight ends.
        calculator.CollectPicture(this);
        if(guiShape)
        {
            guiShape.OnItemFound();
            if (guiShapeContainer != null)
            {
                guiShapeContainer.TriggerGlow();
            }
        }
        ChangeState(ControlState.Inactive);
        yield return 0;
    }

    public IEnumerator GlowObject(int numTimes)
    {
        // A copy of the spot mesh, raised 100 units in y (the axis this code uses for layer
        // height) and parented here, carries the glow texture.
        GameObject copyObject = Instantiate(spotRenderer.gameObject, spotRenderer.transform.position + Vector3.up * 100.0f, spotRenderer.transform.rotation) as GameObject;
        copyObject.transform.parent = transform;
        copyObject.renderer.material.SetTexture("_MainTex", fxParameters.onFindObjectGlowTexture);
        copyObject.renderer.material.SetFloat("_Alpha", 0f);

        float alpha;
        float time = 0;
        float totalDuration = 0.5f;
        float semiTime;
        // Alpha follows |sin(pi * time / 0.5)|, one pulse per half second: numTimes 1 gives one
        // 0.5 s pulse, and ShowHint's 6 gives 3 seconds.
        while (time < totalDuration * numTimes)
        {
            time += TimerController.deltaTime;
            semiTime = time * Mathf.PI / totalDuration;
            alpha = Mathf.Abs(Mathf.Sin(semiTime));

            copyObject.renderer.material.SetFloat("_Alpha", alpha);
            yield return 0f;
        }
        // Forced to 0 because the last frame may stop at a nonzero alpha before the copy is
        // destroyed.
        copyObject.renderer.material.SetFloat("_Alpha", 0f);
        DestroyObject(copyObject);
        yield break; // End of glow object.
    }

    public IEnumerator RotateAndScalePhoto()
    {
        ChangeState(ControlState.ShowingPolaroid);

        Vector3 rotationVector = polaroidTransform.localEulerAngles;
        Vector3 initialScale = polaroidTransform.localScale;
        Vector3 startPosition = polaroidTransform.position;
        Vector3 finalPosition = startPosition;
        // The polaroid drifts toward a point with x clamped to [-4, 4] and z to [-2, 3] world
        // units, keeping its height.
        finalPosition.x = Mathf.Clamp(finalPosition.x, -4f, 4f);
        finalPosition.z = Mathf.Clamp(finalPosition.z, -2f, +3f);


        float about = 0; // 0: 0%, 1: 100%
        float t = 0;
        float length = 0.35f;
        while (t < length)
        {
            t += TimerController.deltaTime;
            about = t / length;
            // The y component holds the 0..1 progress here; the whole vector, including any
            // starting x and z, is then multiplied by 360 times rotationSpeed.
            rotationVector.y = about;

            polaroidTransform.localEulerAngles = rotationVector * 360 * rotationParameters.rotationSpeed;
            // Scale grows linearly from 0 to the prefab's scale; it is set exactly after the loop
            // because the last step can pass 1.
            polaroidTransform.localScale = initialScale * about;
            polaroidTransform.position = Vector3.Lerp(startPosition, finalPosition, about);

            yield return 0;
        }

        // Replaces the spin with a random resting yaw on world axes.
        rotationVector.y = (UnityEngine.Random.value - 0.5f) * rotationParameters.finalAngle * 2f;
        polaroidTransform.eulerAngles = rotationVector;
        polaroidTransform.localScale = initialScale;
    }

    public IEnumerator FadeInPhoto()
    {
        ChangeState(ControlState.ShowingLabel);

        // Photo Appeared.
        if (fxParameters.onShowPhotographEmitter)
        {
            GameObject onShowPhotographEmitterInstance = Instantiate(fxParameters.onShowPhotographEmitter, polaroidTransform.position, polaroidInstance.transform.rotation) as GameObject;
            onShowPhotographEmitterInstance.transform.parent = polaroidTransform;
            onShowPhotographEmitterInstanceEmitter = (ParticleEmitter)onShowPhotographEmitterInstance.GetComponentInChildren(typeof(ParticleEmitter));
            onShowPhotographEmitterInstanceEmitter.emit = true;
        }

        float factor = 0, t = 0;
        Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(polaroidTransform.position);
        // Screen y grows upward and GUI y grows downward, hence the flip; e.g. a viewport 768
        // high, screen y 300 and scale 1 give rect.y = 768 - 275 = 493, 25 px below the polaroid
        // centre.
        polaroidLabelRect.x = screenPos.x - 50;
        polaroidLabelRect.y = ResolutionController.gameViewport.height - (screenPos.y - 25 * ResolutionController.guiScaleFactor.y);
        polaroidLabelRect.width = 100;
        polaroidLabelRect.height = 30;

        polaroidScreenPos.x = screenPos.x;
        polaroidScreenPos.y = ResolutionController.gameViewport.height - screenPos.y;

        float length = 0.5f;
        Material materialPicture = polaroidRenderer.material;
        // Picture factor and label alpha rise together from 0 over 0.5 seconds; the final set to 1
        // covers the frame the loop stops short of.
        while (t < length)
        {
            factor = t / length;
            materialPicture.SetFloat("_Factor", factor);
            guiTextAlpha = factor;
            t += TimerController.deltaTime;
            yield return 0;
        }
        materialPicture.SetFloat("_Factor", 1);
    }

    public IEnumerator FadeOutItem()
    {
        float factor = 0;
        float t = 0;

        float length = 0.5f;
        Material materialSpot = spotRenderer.material;
        // Over 0.5 seconds the spot alpha and the label alpha fall from 1 to 0, then both are set
        // exactly to 0.
        while (t < length)
        {
            factor = t / length;
            materialSpot.SetFloat("_Alpha", 1 - factor);
            t += TimerController.deltaTime;
            guiTextAlpha = 1 - factor;
            yield return 0;
        }

        // Alpha in spotRenderer to 0
        materialSpot.SetFloat("_Alpha", 0);
        guiTextAlpha = 0.0f;
    }


    public IEnumerator CollectPicture()
    {
        ChangeState(ControlState.MovingToAlbum);

        // Stops the flash started in FadeInPhoto before the flight begins.
        if (onShowPhotographEmitterInstanceEmitter)
        {
            onShowPhotographEmitterInstanceEmitter.emit = false;
        }

        ParticleEmitter onMoveObjectEmitterInstanceEmitter = null;
        if (fxParameters.onMovePhotographEmitter)
        {
            onMovePhotographEmitterInstance = Instantiate(fxParameters.onMovePhotographEmitter, polaroidTransform.position, polaroidTransform.rotation) as GameObject;
            onMovePhotographEmitterInstance.transform.parent = polaroidTransform;
            onMoveObjectEmitterInstanceEmitter = (ParticleEmitter)onMovePhotographEmitterInstance.GetComponentInChildren(typeof(ParticleEmitter));
            onMoveObjectEmitterInstanceEmitter.emit = true;
        }

        // Collect picture (object flies to album).
        Vector3 startPosition = Camera.mainCamera.WorldToScreenPoint(polaroidTransform.position);
        startPosition.z = 0;
        float totalPathLength = Vector3.Distance(photoAlbumScreenPosition, startPosition);
        float angle = 0;
        float radialDistanceScaleFactor = 0.0f;

        // The current alpha of the polaroid becomes the start of its fade during the flight.
        float initialAlpha = polaroidRenderer.material.GetFloat("_Alpha");
        float flipFactorAlpha, finalScale, flipFactorScale;
        finalScale = polaroidTransform.localScale.x;
        if (polaroidTransform.localScale.x != polaroidTransform.localScale.y
            || polaroidTransform.localScale.y != polaroidTransform.localScale.z)
        {
            Debug.LogError("Every scale component in " + name + " should be equal!");
        }
        Vector3 pathDirection = photoAlbumScreenPosition - startPosition;
        float startingAngle = Vector3.Angle(Vector3.right, pathDirection);
        float directionScale = 1;
        float directionScaleVertical = 1;
        //orient the vertical scaling to have the shape fly up in case the album is above:
        if (startPosition.y > photoAlbumScreenPosition.y)
        {
            directionScaleVertical *= -1;
        }
        //change fly direction to clockwise:
        if (startPosition.x > Camera.mainCamera.pixelWidth * 0.5f)
        {
            directionScale *= -1;
            startingAngle = Vector3.Angle(-Vector3.right, pathDirection);
        }

        Vector3 initialScale = polaroidTransform.localScale;
        float initialAlphaAux = initialAlpha;
        float initialScaleAux = 1.0f;
        float arrivalScale = 0.3f;  //Relative scale the polaroid has shrunk to on arrival

        double cubedLength = collectionParameters.length * collectionParameters.length * collectionParameters.length;
        float flipFactor = (float)(totalPathLength / cubedLength);
        // Alpha = a0 - a0*(t/length)^9, which stays almost full and then drops near the end: with
        // length 1 and a0 1 it is about 0.998 at t 0.5 and about 0.61 at t 0.9.
        flipFactorAlpha = (float)(initialAlphaAux / cubedLength / cubedLength / cubedLength);
        // Scale factor = 1 - 0.7*(t/length)^3: 0.9125 at half time and 0.3 at the end.
        flipFactorScale = (float)((initialScaleAux - arrivalScale) / cubedLength);
        Vector3 newScreenPosition = Camera.mainCamera.WorldToScreenPoint(polaroidTransform.position);

        for (float t = 0; t <= collectionParameters.length; t += TimerController.deltaTime)
        {
            float dAlpha = t * t * t;

            radialDistanceScaleFactor = flipFactor * dAlpha;
            angle = startingAngle * t / collectionParameters.length;
            newScreenPosition.x = startPosition.x + directionScale * Mathf.Cos(angle * Mathf.Deg2Rad) * radialDistanceScaleFactor;
            newScreenPosition.y = startPosition.y + directionScaleVertical * Mathf.Sin(angle * Mathf.Deg2Rad) * radialDistanceScaleFactor;
            finalScale = initialScaleAux - flipFactorScale * dAlpha;
            float alpha = (initialAlphaAux - flipFactorAlpha * dAlpha * dAlpha * dAlpha);

            polaroidTransform.position = Camera.mainCamera.ScreenToWorldPoint(newScreenPosition);
            polaroidTransform.localScale = initialScale * finalScale;

            //Label screen position:
            polaroidLabelRect.x = newScreenPosition.x - 50;
            polaroidLabelRect.y = ResolutionController.gameViewport.height - (newScreenPosition.y - 25 * ResolutionController.guiScaleFactor.y);
            polaroidLabelRect.width = 100;
            polaroidLabelRect.height = 30;
            polaroidScreenPos.x = newScreenPosition.x;
            polaroidScreenPos.y = ResolutionController.gameViewport.height - newScreenPosition.y;

            polaroidRenderer.material.SetFloat("_Alpha", alpha);

            yield return 0;
        }

        //Object collected:
        polaroidRenderer.material.SetFloat("_Alpha", 0.0f);
        if (onMoveObjectEmitterInstanceEmitter)
        {
            onMoveObjectEmitterInstanceEmitter.emit = false;
        }

        calculator.CollectPicture(this);
        if (guiShape)
        {
            guiShape.OnItemFound();
        }
        // The polaroid is only hidden after the calculator has counted it.
        polaroidInstance.active = false;
        ChangeState(ControlState.Inactive);
        yield return 0;
    }

    public IEnumerator FadeOutPicture()
    {
        Material materialPicture = polaroidRenderer.material;
        // Alpha falls from 1 at half speed, so the fade takes about 2 seconds.
        float t = 1.0f;
        while (t >= 0.0f)
        {
            t -= TimerController.deltaTime * 0.5f;
            materialPicture.SetFloat("_Alpha", t);
            yield return 0;
        }
    }


    //-------------------------
    //TriggerController functions:
    public override bool DestroyMe()
    {
        // Hides this spot and its children and removes its GUI shape; the result is true in every
        // case.
        gameObject.SetActiveRecursively(false);
        if (guiShape)
        {
            guiShape.Destroy();

            //Destroy its parent shape container beacause objects got from empties list are being removed.
            GuiShapesContainerController guiShapeContainer = guiShape.transform.parent.GetComponent(typeof(GuiShapesContainerController)) as GuiShapesContainerController;
            if (guiShapeContainer)
            {
                DestroyObject(guiShapeContainer);
            }
        }
        ChangeState(ControlState.Inactive);
        return true;
    }

    public override bool TreatAsFound()
    {
        // Removes the "ItemCollider" child and clears spotCollider, so EnableCollisions and
        // IsColliderEnabled do nothing afterwards.
        Transform itemCollider = transform.FindChild("ItemCollider");
        if (itemCollider != null)
        {
            DestroyObject(transform.FindChild("ItemCollider").gameObject);
        }

        gameObject.SetActiveRecursively(false);
        spotCollider = null;
        //destroy shapes container too because it might be just an empty container:
        bool destroyShapeContainer = LevelTransitionsController.references.calculator.GetMechanicType() != ObjectsCalculator.eMechanicType.Shapes;
        if(guiShape)
        {
            if (destroyShapeContainer)
            {
                guiShape.Destroy();

                //Destroy its parent shape container beacause objects got from empties list are being removed.
                GuiShapesContainerController guiShapeContainer = guiShape.transform.parent.GetComponent(typeof(GuiShapesContainerController)) as GuiShapesContainerController;
                if (guiShapeContainer)
                {
                    DestroyObject(guiShapeContainer);
                }
            }
            else
            {
                //shapes mechanic active, need to show it opaque gray 
                guiShape.OnItemFound();
                
                //Also, in case this shape belongs to a container, let it glow:
                GuiShapesContainerController guiShapeContainer = null;
                guiShapeContainer = guiShape.transform.parent.GetComponent(typeof(GuiShapesContainerController)) as GuiShapesContainerController;
                if (guiShapeContainer)
                {
                    guiShapeContainer.TriggerGlow();
                }
            }
        }
        
        ChangeState(ControlState.Inactive);
        return true;
    }

    public override void ShowHint()
    {
        // Six glow pulses, about 3 seconds.
        StartCoroutine(GlowObject(6));
    }
    //--------------------

    //Useful for Localization testing:
    public void NextLocObject(ref LocObject obj)
    {
        // Alternates between calls: first objectName, then null, then objectName again.
        if (visited)
            obj = null;
        else
            obj = objectName;
        visited = !visited;
    }

    float guiTextAlpha = 0.0f;
    void OnGUI()
    {
        // The name is drawn only with enough processing power, a nonzero label alpha, a localised
        // id, a spawned polaroid and no modal panel open.
        if(Utilities.HasPoorProcessingPower())
            return;
        
        if (guiTextAlpha == 0 || objectName.stringId == 0)
        {
            return;
        }
        
        if(polaroidInstance == null)
        {
            return; //no picture still
        }
        
        if(InGameGUI.modalPanelsActive > 0)
            return;

        //String drawn only while the object is being photographed and the picture is faded in.
        Color backup = GUI.color;
        Color controlledColor = backup;
        // The label alpha is multiplied by the global GUI fade, so screen fades also dim the name.
        controlledColor.a = guiTextAlpha * FadeController.guiFadeMultiplier;
        GUI.color = controlledColor;
        
        // Scaling and rotating around the polaroid's screen point make the label shrink and turn
        // with the picture during the flight.
        GUIUtility.ScaleAroundPivot(polaroidTransform.localScale * 7.8125f, polaroidScreenPos);
        GUIUtility.RotateAroundPivot(polaroidTransform.eulerAngles.y, polaroidScreenPos);
        
        GUI.Label(polaroidLabelRect, myItemName, LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[50]);
        
        // The colour is restored so that later GUI drawing is not tinted by the label alpha.
        GUI.color = backup;
    }
}
