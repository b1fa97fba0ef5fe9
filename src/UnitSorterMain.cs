/// <summary>
/// Specializes SorterMainBase for Unit items using UnitSorter and UnitSortField, and adds no
/// members of its own.
/// </summary>
public class UnitSorterMain : SorterMainBase<Unit, UnitSorter, UnitSortField>
{
	public UnitSorterMain() : base()
	{
	}
}
