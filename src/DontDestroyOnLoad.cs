/*
 * Keeps this component's GameObject alive across scene loads, from Start onward.
 */
using System;
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Start()
    {
		UnityEngine.Object.DontDestroyOnLoad(this);
    }
}
