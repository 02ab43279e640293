/*
 * Every piece kind, including terrain, plant tiers, gems and hazards. Values are implicit, so
 * inserting a member renumbers every later one.
 */
using UnityEngine;

public enum PieceType
{
    Empty,
    Rock,
    Water,
    Plant1,
    Plant2,
    Plant3,
    Plant4,
    Plant5,
    Plant6,
    Grass,
    RollingStone,
    Griefer,
    RabbitHole,
    Monolith,
    TriGem,
    Meta_Dirt,
    Meta_GemRed,
    Meta_GemBlue,
    Meta_GemYellow,
    Meta_Gem4,
    InactiveGameBoard,

    //Special Slots for info presentation, not for actual in-game use
    Unspecified,
    SpecialSlot1,
    SpecialSlot2,
    SpecialSlot3,
    SpecialSlot4,

    Plant_Meta3,
    Plant_Meta5,

    Test = Empty,
    None = Empty,
    Plant_03 = Plant1,
    Plant_08 = Plant6,
}
