/*
 * Static helpers for logging and for hardware capability checks through SystemInfo.
 */
using UnityEngine;

public class Utilities
{
    public static void DebugLog( string text )
    {
    }

    public static void DebugLogError( string text )
    {
        Debug.LogError( text );
    }
	
	public static bool HasShaders()
	{
		// graphicsShaderLevel is shader model times ten, so 20 means shader model 2.0.
		return SystemInfo.graphicsShaderLevel >= 20;
	}
	
	public static bool HasImageEffects()
	{
		return SystemInfo.supportsImageEffects;
	}
	
	public static bool HasPoorProcessingPower()
	{
		// Only a single processor counts as poor.
		return SystemInfo.processorCount == 1;
	}
	
	/// <summary>
	/// Starts from HasShaders, then returns false for NVIDIA devices whose name contains "fx" and
	/// one of 5200, 5300, 5500, 5600, 5700 or 5750. For example, "NVIDIA GeForce FX 5200" gives
	/// false.
	/// </summary>
	public static bool SupportsPixelLights()
	{
		bool result = HasShaders();
		
		// Lowercased, so the substring checks ignore case.
		string graphicsName = SystemInfo.graphicsDeviceName.ToLower();
		string graphicsVendor = SystemInfo.graphicsDeviceVendor.ToLower();
		
		if(graphicsName.Contains("fx") && graphicsName.Contains("5200") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		else if(graphicsName.Contains("fx") && graphicsName.Contains("5300") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		else if(graphicsName.Contains("fx") && graphicsName.Contains("5500") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		else if(graphicsName.Contains("fx") && graphicsName.Contains("5600") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		else if(graphicsName.Contains("fx") && graphicsName.Contains("5700") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		else if(graphicsName.Contains("fx") && graphicsName.Contains("5750") && graphicsVendor.Contains("nvidia"))
		{
			result = false;
		}
		
		return result;
	}
}
