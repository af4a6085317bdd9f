/// <summary>
/// Kinds of wearable items, also used as CostumeElement keys.
/// </summary>
public enum DressItemType
{
    BrownHat,
    Lounger,
    Backpack,
    Shoes,
    Flag,
    Tie
}
