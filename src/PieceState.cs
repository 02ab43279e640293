/// <summary>
/// The state a piece is spawned in; INACTIVE is how every piece starts, a monolith included,
/// until something activates it.
/// </summary>
public enum PieceState
{
    INACTIVE,
}
