// A behaviour that hands out its localised strings one by one; obj is null when there are no more
public interface ILocalizedBehaviour
{
	void NextLocObject(ref LocObject obj);
}
