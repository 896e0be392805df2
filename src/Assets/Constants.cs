/*
 * Shared layout numbers for a 1024x768 reference screen: its size, its aspect ratio, the
 * reciprocals that turn pixel values into 0..1 fractions, a GUI depth, and the comic dialog's
 * bubble and skip-button rectangles.
 */
using UnityEngine;

public static class Constants
{
    public static float screenWidth = 1024.0f;
    public static float screenHeight = 768.0f;
    /// <summary>
    /// 1024 / 768.
    /// </summary>
    public static float screenAspect = 1.3333334f;
    /// <summary>
    /// For example, 512 * oneAbove1024 = 0.5.
    /// </summary>
    public static float oneAbove1024 = 1 / 1024.0f;
    public static float oneAbove768 = 1 / 768.0f;
    public static int guiDepth = 10;
    // The comic dialog's speech bubble and its skip button
    public static float INCBOBBLE_TEXTCHAT_LEFT = 112.0f;
    public static float INCBOBBLE_TEXTCHAT_TOP = 560.0f;
    public static float INCBOBBLE_TEXTCHAT_WIDTH = 800.0f;
    public static float INCBOBBLE_TEXTCHAT_HEIGHT = 150.0f;
    /// <summary>
    /// The skip button ends at x = 992 and y = 756, inside the 1024x768 screen.
    /// </summary>
    public static float INCBOBBLE_TEXTCHAT_SKIP_LEFT = 832.0f;
    public static float INCBOBBLE_TEXTCHAT_SKIP_TOP = 716.0f;
    public static float INCBOBBLE_TEXTCHAT_SKIP_WIDTH = 160.0f;
    public static float INCBOBBLE_TEXTCHAT_SKIP_HEIGHT = 40.0f;
}
