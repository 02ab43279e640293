/*
 * Pairs a drop target's transform with the handler that judges and accepts drops.
 */
using UnityEngine;

public struct DragDestination
{
    public Transform destTransform;
    public DragDestinationHandler dragHandler;
}
