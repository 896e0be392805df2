// Build switches
public static class Settings
{
	public static bool disableMusic = false;
}
