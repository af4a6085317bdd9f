/// <summary>
/// The project's sorting-layer names, Default = 0 through UI = 7, separate from
/// UnityEngine.SortingLayer.
/// </summary>
public enum SortingLayer
{
    Default,
    DraggableObject,
    Dialogues,
    Back,
    Middle,
    Front,
    Cakes,
    UI
}
