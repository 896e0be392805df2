/*
 * Controls one difference made of child click areas and child renderer helpers. At startup it
 * hides each helper's material and the optional drawing, and hands the helpers the push and pull
 * particle templates; IsFound reports progress. DifferenceFound is reached by the DifferenceFound
 * message from a child click helper, or by the space key when cheats are on. It broadcasts
 * OnDifferenceFound to the children, registers with the calculator, marks the difference found
 * and, after two seconds, fades the drawing in.
 */
using UnityEngine;
using System.Collections;

public class DifferenceTriggerController : TriggerController
{
    //----------------------------------------------------
    //  CONTENT:
    //----------------------------------------------------

    //  PUBLIC VARIABLES
    public Texture2D elementTexture = null;
    public GameObject onPushEmitter = null;
    public GameObject onPullEmitter = null;
    public GameObject differenceDrawing = null;

    //  PRIVATE VARIABLES
    private Material guiDrawingMaterial = null;
    private LevelAudioController levelAudioController = null;
    private bool found = false;

    //----------------------------------------------------
    //  PUBLIC METHODS
    //----------------------------------------------------

    //  CONSTRUCTOR
    // none

    //  PUBLIC METHODS

    public override void GetHintTransforms(out Transform[] hintTransforms)
    {
        // Needs at least two click helpers among the children, and the first two found become the
        // hint targets.
        hintTransforms = new Transform[2];
        Component[] components = GetComponentsInChildren(typeof(DifferenceTriggerOnTriggerEnterHelper));
        hintTransforms[0] = components[0].transform;
        hintTransforms[1] = components[1].transform;
    }

    private void DifferenceFound()
    {
        // Renderer helpers receive a delay of 1 second. One already triggered by a direct click
        // ignores it, so the other helper animates one second after the clicked one.
        BroadcastMessage("OnDifferenceFound",1f);
        LevelTransitionsController.references.calculator.CollectPicture(this);
        // Setting found before the coroutine starts stops the cheat key in Update from calling
        // this a second time.
        found = true;
        StartCoroutine("DifferenceAcceptedCoroutine");
    }

    private IEnumerator DifferenceAcceptedCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
        // The factor is stepped with TimerController.deltaTime, and each step writes its current
        // value as the drawing's _Alpha until DoLoop returns false.
        FactorComponent factor = new FactorComponent(1.0f);
        levelAudioController.TriggerEvent("DrawDifference");
        while(factor.DoLoop(TimerController.deltaTime))
        {
        	if (guiDrawingMaterial)
            	guiDrawingMaterial.SetFloat("_Alpha",factor.GetFactorValue());
        	yield return 0;		
        }
        // Forces full opacity at the end, whatever the last factor value was.
        if (guiDrawingMaterial)
       		guiDrawingMaterial.SetFloat("_Alpha",1.0f);
       	yield return 0;		
    }

    //  PRIVATE METHODS

    private void Start()
    {
        // Each renderer helper starts invisible, gets the element texture and identity world
        // rotation, and receives the templates it spawns on push and pull.
        Component[] components = transform.GetComponentsInChildren(typeof(DifferenceTriggerRendererHelper));
        foreach (Component component in components)
        {
            DifferenceTriggerRendererHelper helper = (DifferenceTriggerRendererHelper)component;
            // Reading renderer.material gives each renderer its own material instance, so alpha
            // changes stay per element.
            Material material = helper.renderer.material;
            material.SetFloat("_Alpha", 0.0f);
            material.SetTexture("_MainTex", elementTexture);
            helper.gameObject.transform.rotation = Quaternion.identity;
            helper.SetParticleTemplates(onPushEmitter, onPullEmitter);
        }
        // Looked up once here and used later by DifferenceAcceptedCoroutine for the DrawDifference
        // sound.
        levelAudioController = (LevelAudioController)FindObjectOfType(typeof(LevelAudioController));
        if (differenceDrawing)
        {
            guiDrawingMaterial = differenceDrawing.renderer.material;
            guiDrawingMaterial.SetFloat("_Alpha", 0.0f);
        }
    }

    //  IMPLEMENT TRIGGERCONTROLLER ABSTRACT METHODS

    public override bool IsFound()
    {
        return found;
    }

    private void Update()
    {
        // Every unfound controller in the scene checks the same key press, so one press of space
        // finds all remaining differences at once.
        if (Input.GetKeyDown(KeyCode.Space) && LevelTransitionsController.cheatsEnabled && !IsFound())
        {
            DifferenceFound();
        }
    }
}
