/*
 * Multiplier levels from single to triple, plus an unspecified value.
 */
using System;

public enum PieceMultiplierType
{
    Single,
    Double,
    Triple,
    Unspecified
}
