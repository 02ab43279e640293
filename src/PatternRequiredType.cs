/*
 * Pattern requirements by plant tier from two to six, or a monolith.
 */
using UnityEngine;

public enum PatternRequiredType
{
    Plant2,
    Plant3,
    Plant4,
    Plant5,
    Plant6,
    Monolith,
}
