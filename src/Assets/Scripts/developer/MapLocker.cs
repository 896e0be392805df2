using UnityEngine;

// A place of the world map that is not open yet: hovering it tells why
public class MapLocker : MonoBehaviour
{
	public LocObject tooltip;

	public string GetTooltip()
	{
		return tooltip.GetString();
	}
}
