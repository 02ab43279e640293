/*
 * Inventory drag callbacks: a start carries the piece definition, an end carries nothing.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public delegate void InventoryDragEnded();
public delegate void InventoryDragStarted(GamePieceDefinition pieceDefinition);
