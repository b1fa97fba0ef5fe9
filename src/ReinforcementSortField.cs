/// <summary>
/// Copies the chosen enum value into SortField as an int whenever the inspector validates.
/// </summary>
public class ReinforcementSortField : SortFieldBase
{
    public ReinforcementSorter.Field reinforcementSortField;

    void OnValidate() {
        SortField = (int)reinforcementSortField;
    }
}
