using UnityEngine;

public static class Constants
{
    public static float screenWidth = 1024.0f;
    public static float screenHeight = 768.0f;
    public static float screenAspect = 1.3333334f;
    public static float oneAbove1024 = 1 / 1024.0f;
    public static float oneAbove768 = 1 / 768.0f;
    public static int guiDepth = 10;
}
