/// <summary>
/// ソート画面（SorterBase）で並べ替えられるクラスに実装するinterface。
/// A marker only: each sorter reads the fields it compares from its own concrete type.
/// </summary>
public interface ISortable
{
}
