/// <summary>
/// Visual highlight modes that a tile or drag target can show.
/// </summary>
public enum HighlightState
{
    Default,
    Hovering,
    ValidTarget,
    Selected,
    GameplayDragHover,
    InventoryDragHover,
}
