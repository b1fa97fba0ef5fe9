/// <summary>
/// Binds the generic sorter screen to Reinforcement records, their sorter and their field
/// component.
/// </summary>
public class ReinforcementSorterMain : SorterMainBase<Reinforcement, ReinforcementSorter, ReinforcementSortField>
{

}
