/// <summary>
/// Kinds of random treasure; None means nothing is given.
/// </summary>
public enum RandomTreasureType
{
    None,
    WaterDrop,
    WaterTile,
    Stone,
    Rabbit
}
