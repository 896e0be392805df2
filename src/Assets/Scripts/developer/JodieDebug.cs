/*
 * Global static switches: cheat mode defaults on, speed-run mode off.
 */
using UnityEngine;

public class JodieDebug {
    public static bool cheating = true;
    public static bool speedRun = false;
}
