using System;

// A localised string set in the inspector by its id
[Serializable]
public class LocObject : IComparable<LocObject>
{
	public int stringId;

	public string GetString()
	{
		return LocManager.GetTextBySTRID(stringId);
	}

	public override string ToString()
	{
		return GetString();
	}

	public int CompareTo(LocObject other)
	{
		return string.Compare(GetString(), other.GetString(), StringComparison.CurrentCulture);
	}
}
