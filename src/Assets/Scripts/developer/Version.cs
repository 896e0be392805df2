/*
 * Holds the build version text as one static string.
 */
using UnityEngine;

public class Version {
	public static string value = "1.0.7 (2010-11-08 17:39)";
}
