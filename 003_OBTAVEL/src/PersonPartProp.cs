/// <summary>
/// Sorting layer and order for one body part; SortingLayer here is the project's own enum.
/// </summary>
[System.Serializable]
public struct PersonPartProp
{
    public PersonSortingPart part;
    public SortingLayer sortingLayer;
    public int sortingOrder;
}
