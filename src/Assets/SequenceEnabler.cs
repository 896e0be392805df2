/*
 * Shows the objects one at a time, each for oneElementDisplayDuration, looping. If no objects are
 * assigned, it uses the direct children.
 */
using UnityEngine;

public class SequenceEnabler : MonoBehaviour
{
    public GameObject[] objects;
    public float oneElementDisplayDuration = 0.1f;
    int enabledElement;
    float switchTime;

    void Start()
    {
        if (objects.Length == 0)
        {
            int childrenCount = this.transform.GetChildCount();
            objects = new GameObject[childrenCount];
            for (int i = 0; i < childrenCount; ++i)
                objects[i] = this.transform.GetChild(i).gameObject;
        }	

        // Everything starts inactive.
        foreach(GameObject g in objects)
            g.active = false;
    }

    void Update()
    {
        // switchTime starts at 0, so the first switch happens once level time passes the duration.
        // The first object shown is index 1, and index 0 appears after the wrap; with 3 objects
        // the order is 1, 2, 0, 1.
        if ((Time.timeSinceLevelLoad - switchTime) > oneElementDisplayDuration)
        {
            switchTime = Time.timeSinceLevelLoad;

            objects[enabledElement].active = false;

            ++enabledElement;
            enabledElement = enabledElement % objects.Length;

            objects[enabledElement].active = true;
        }
    }
}
