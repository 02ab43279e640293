/*
 * Drives one draggable inventory item in the UI. Init records the inventory, slot index and item
 * definition, then spawns a stripped-down 3D preview of the piece under itemSpawnRoot. While
 * draggingItem is set, Update calls UpdateDrag every frame. UpdateDrag moves the item to the mouse
 * on the UI camera's plane. It then either hit-tests the slots of dragTargetInventory or, when
 * there is no target inventory, treats the world object or hovered game piece under the mouse as
 * the drag destination. Starting, stopping and reaching a slot are handed to the owning
 * UI_InventoryDisplay, which is also told when this item is destroyed. highlightedPieces lists
 * every handler this item has recolored, so ResetHighlights can return them all to Default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TapticPlugin;

#region pragma
#pragma warning disable S101
public class UI_InventoryItemDisplay : MonoBehaviour
    #pragma warning restore S101
#endregion
{
    public delegate void DragEvent(UI_InventoryItemDisplay draggedItem);
    public Transform itemSpawnRoot;

    [HideInInspector]
    public Transform myInventorySlot;
    [HideInInspector]
    public GamePieceDefinition itemDefinition;
    [HideInInspector]
    public Inventory myInventory;
    [HideInInspector]
    public int inventoryIndex;

    public ParticleSystem dragParticles;

    /// <summary>
    /// Assigned only by Init. StartDrag, StopDrag and TeleportToSlot call it without a null check,
    /// so Init must have run with a non-null definition first.
    /// </summary>
    UI_InventoryDisplay myInventoryDisplay;
    /// <summary>
    /// Null means the item is being dragged out into the world, and UpdateDrag looks for world drag
    /// destinations instead of inventory slots.
    /// </summary>
    public UI_InventoryDisplay dragTargetInventory;

    //if dragging within the same inventory, this slot may start null
    [System.NonSerialized]
    public UI_InventoryItemSlot dragTargetUnderMouse;
    public bool interpolatingToSlot;

    /// <summary>
    /// Every handler recolored by this item, so ResetHighlights can set each one back to Default
    /// and then empty the list.
    /// </summary>
    List<DragDestinationHandler> highlightedPieces = new List<DragDestinationHandler>();
    /// <summary>
    /// At most one destination preview exists at a time; it is destroyed before a new one is made
    /// and again in ResetHighlights.
    /// </summary>
    GameObject dragDestinationPreviewObject;

    [System.NonSerialized]
    public MonoBehaviour
        hoveredObject;

    [System.NonSerialized]
    public bool itemIsDisabled;

    static float LERP_FINISH_DIST = 10f;
    [System.NonSerialized]
    public bool draggingItem;

    [System.NonSerialized]
    public bool hoveredPieceIsValidTarget;

    private static void DisableShadows(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in renderers)
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    public void Init(int InventoryIndex, Inventory Inv, GamePieceDefinition ItemDefinition, UI_InventoryDisplay parentInventory, UI_InventoryDisplay TargetInventory)
    {
        // A null definition leaves every field unset and spawns no preview, so later drag calls on
        // this item would fail on myInventoryDisplay.
        if (ItemDefinition == null) return;

        myInventoryDisplay = parentInventory;
        itemDefinition = ItemDefinition;
        inventoryIndex = InventoryIndex;
        myInventory = Inv;
        dragTargetInventory = TargetInventory;

        GameObject preview = SpawnGamePiecePreview(itemDefinition, itemSpawnRoot);
        if (dragParticles)
        {
            dragParticles.Play();
        }
    }

    public static GameObject SpawnGamePiecePreview(GamePieceDefinition itemDefinition, Transform previewRoot)
    {
        // A dedicated UI prefab, when the definition has one, is preferred over the in-world spawn
        // prefab.
        GameObject srcObject = itemDefinition.uiOverridePrefab != null
            ? itemDefinition.uiOverridePrefab
            : itemDefinition.spawnPrefab.gameObject;
        GameObject previewItem = Instantiate(srcObject);
        previewItem.name = "preview";
        DisableShadows(previewItem);
        // Parenting with worldPositionStays false, then zeroing position and rotation, places the
        // preview exactly at the root's origin regardless of where the copy was spawned.
        previewItem.transform.SetParent(previewRoot, false);
        previewItem.transform.localPosition = Vector3.zero;
        previewItem.transform.localRotation = Quaternion.identity;
        // The single uiPrefabScale value is applied to all three axes, so the preview keeps the
        // prefab's proportions.
        previewItem.transform.localScale = new Vector3(itemDefinition.uiPrefabScale, itemDefinition.uiPrefabScale, itemDefinition.uiPrefabScale);


        // Instead of forcing all prefabs in the world to have a UI state bool
        // we just set it true in the preview object, since this is for UI.
        Animator anim = previewItem.GetComponentInChildren<Animator>(true);
        if (anim && !string.IsNullOrEmpty(itemDefinition.uiPrefabAnimationBool))
        {
            anim.SetBool(itemDefinition.uiPrefabAnimationBool, true);
        }

        // Disable any colliders so the preview doesn't block clicks/gameplay
        Collider collider = previewItem.GetComponentInChildren<Collider>();
        if(collider)
        {
            Destroy(collider);
        }

        // The GamePiece component on the copy's root is removed so the preview is only a visual
        // and not a live game piece.
        GamePiece piece = previewItem.GetComponent<GamePiece>();
        if(piece)
        {
            Destroy(piece);
        }

        // reset object layer (could have been set to WorldUI if preview is a specially made ui prefab)
        Transform[] children = previewItem.GetComponentsInChildren<Transform>();
        // Every child is moved to previewRoot's layer, so whatever camera draws the root also
        // draws the preview.
        foreach(Transform t in children)
        {
            t.gameObject.layer = previewRoot.gameObject.layer;
        }

        return previewItem;
    }

    public void UpdateDrag(bool checkForMouseRelease)
    {
        // Development builds only: while a drag is in progress, the dragged slot is expected to
        // still hold at least one item.
        if(Debug.isDebugBuild)
        {
            int count = myInventory.GetItemCount(inventoryIndex);
            if(count == 0)
            {
                Debug.LogError("Inventory had count of " + count + " while dragging item");
            }
        }
        //update drag.
        if(checkForMouseRelease)
        {
            // Releasing the left button ends the drag. Passing checkForMouseRelease as false lets
            // a caller move the item without this check.
            if(!Input.GetMouseButton(0))
            {
                StopDrag();
                return;
            }
        }

        Camera uiCam = UIManager.Instance().UICamera;
        Vector3 mousePos = Input.mousePosition;
        // The screen point is converted on the UI camera, then given the item's own z, so the item
        // follows the cursor without changing depth.
        Vector3 wp      = uiCam.ScreenToWorldPoint(mousePos);
        float z         = transform.position.z;

        wp.z            = z;
        transform.position = wp;
        if(dragTargetInventory == null)
        {
            // If mouse is outside inventory UI, handle behavior for using items 'in the world'
            GameObject mouseObject = WorldInteraction.Instance().underMouseObject;
            DragDestinationHandler handler = mouseObject != null
                ? mouseObject.GetComponent<DragDestinationHandler>()
                : null;
            // A hovered game piece takes priority over any handler found on the raw object under
            // the mouse.
            if(WorldInteraction.Instance().HoveredGamePiece != null)
                handler = WorldInteraction.Instance().HoveredGamePiece;
            Transform hoveredTransform = (mouseObject ? mouseObject.transform : null);
            SetHoveredDragDestination(handler, hoveredTransform);
        }
        else
        {
            // Item is still in an inventory, we need to find the slot we're hovering over.
            UpdateUnderMouseInventorySlot();
            // Valid slots are re-highlighted every frame while the drag stays inside an inventory.
            dragTargetInventory.HighlightValidTargetSlots(this);
        }
    }

    void Update()
    {
        if(draggingItem)
        {
            UpdateDrag(true);
        }
    }

    public void StartDrag()
    {
        myInventoryDisplay.TryDragStart(this);
    }

    public void StopDrag(bool forceReturnToInventory = false)
    {
        myInventoryDisplay.StopDrag(this, forceReturnToInventory);
    }

    /// <summary>
    /// Used when the hover leaves a target. A still-valid target goes back to the drag-wide
    /// ValidTarget look and is tracked again; any other target goes back to Default.
    /// </summary>
    private void ResetObjectHighlight(DragDestinationHandler handler)
    {
        if(handler.IsValidDragTargetFor(itemDefinition))
        {
            handler.SetHighlightState(HighlightState.ValidTarget);
            highlightedPieces.Add(handler);
        }
        else
        {
            handler.SetHighlightState(HighlightState.Default);
        }
    }

    public void HighlightInteractablePieces()
    {
        ResetHighlights();
        // Playing-state destinations are used during play. Outside play, meta destinations are
        // used only when this item comes from the meta inventory; otherwise nothing is highlighted
        // after the reset.
        bool isPlaying = GardenGame.Instance().mGameState == GameState.Playing;
        bool isMetaGarden = myInventory == GardenGame.Instance().metaInventory;

        if(isPlaying || isMetaGarden)
        {
            GameState state = isPlaying ? GameState.Playing : GameState.Meta;
            List<DragDestination> usableObjects = WorldInteraction.Instance().GetDragDestinations(state);
            for(int i = 0; i < usableObjects.Count; i++)
            {
                if (usableObjects[i].dragHandler == null)
                {
                    // A destination without a handler is logged and skipped, so the remaining
                    // destinations still get highlighted.
                    Debug.LogError("Found a null drag destination! This shouldn't happen.");
                }
                else
                {
                    DragDestinationHandler handler = usableObjects[i].dragHandler;
                    if(handler.IsValidDragTargetFor(itemDefinition))
                    {
                        handler.SetHighlightState(HighlightState.ValidTarget);
                        highlightedPieces.Add(handler);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the drag-wide highlights first, then highlights each occupied coordinate returned by
    /// GetRingLocations around the location.
    /// </summary>
    private void HighlightRadiusPieces(GridCoordAxial location, int radius)
    {
        ResetHighlights();
        HexGrid grid = WorldInteraction.Instance().currentGrid;

        List<GridCoordAxial> ringPieces = new List<GridCoordAxial>();
        GridUtilities.GetRingLocations(location, 1, ringPieces);
        foreach (GridCoordAxial coord in ringPieces)
        {
            GamePiece piece = grid.GetGamePieceAt(coord, false);
            if(piece != null)
            {
                piece.SetHighlightState(HighlightState.ValidTarget);
                highlightedPieces.Add(piece);
            }
        }
    }

    public void ResetHighlights()
    {
        if(dragDestinationPreviewObject)
        {
            Destroy(dragDestinationPreviewObject);
            dragDestinationPreviewObject = null;
        }

        foreach (DragDestinationHandler handler in highlightedPieces)
        {
            // Casting to MonoBehaviour makes the check use Unity's null, which also catches
            // handlers whose objects have been destroyed.
            if((handler as MonoBehaviour) != null)
            {
                handler.SetHighlightState(HighlightState.Default);
            }
            else
            {
                Debug.LogError("Found a null handler in UI_InventoryItemDisplay.highlightedPieces");
            }
        }

        highlightedPieces.Clear();
    }

    public void SetHoveredDragDestination(DragDestinationHandler hovered, Transform hoveredTransform)
    {
        // Hovering the same object as last frame changes nothing, so highlights, preview and
        // haptics are not repeated every frame.
        if((hovered as Object) == hoveredObject) { return; }

        MonoBehaviour lastHoveredObject = hoveredObject;
        hoveredObject = hovered as MonoBehaviour;
        // A null hover always counts as not valid.
        hoveredPieceIsValidTarget = hovered != null && hovered.IsValidDragTargetFor(itemDefinition);

        if(hovered != null && hoveredPieceIsValidTarget)
        {
            if(dragDestinationPreviewObject != null)
            {
                Destroy(dragDestinationPreviewObject);
            }

            if(lastHoveredObject != null)
            {
                // The previous hover loses its InventoryDragHover look before the new target takes
                // it.
                ResetObjectHighlight(lastHoveredObject as DragDestinationHandler);
            }

            GamePiece piece = hovered as GamePiece;
            // The area-of-effect highlight is drawn only for items with a positive
            // areaOfEffectRadius and only when the hovered handler is a GamePiece.
            if(itemDefinition.areaOfEffectRadius > 0 && piece)
            {
                HighlightRadiusPieces(piece.gridLocation, itemDefinition.areaOfEffectRadius);
            }

            // The hovered handler chooses what preview to show for this item; if it returns none,
            // only the highlight and haptic feedback are applied.
            GameObject preview = hovered.GetDragHoverPreviewPrefab(itemDefinition);
            if(preview)
            {
                dragDestinationPreviewObject = Instantiate(preview);
                GamePiece gp = dragDestinationPreviewObject.GetComponent<GamePiece>();
                // The preview copy's GamePiece and root collider are removed, so it neither acts
                // as a piece nor intercepts the mouse hit tests.
                Destroy(gp);
                Collider col = dragDestinationPreviewObject.GetComponent<Collider>();
                if(col)
                    Destroy(col);

                // offset y so it doesn't occlude our target
                Vector3 previewLoc = hoveredTransform.TransformPoint(new Vector3(0, .08f, 0));
                dragDestinationPreviewObject.transform.position = previewLoc;
                dragDestinationPreviewObject.transform.rotation = hoveredTransform.rotation;
            }

            // The new target gets the hover highlight and is tracked so a later reset clears it.
            hovered.SetHighlightState(HighlightState.InventoryDragHover);
            highlightedPieces.Add(hovered);
            WorldInteraction.Instance().SetInventoryDragTarget(hovered as GamePiece);

            TapticManager.Impact(ImpactFeedback.Light);
        }

        // Any non-valid hover, including none at all, rebuilds the highlights of all valid targets
        // while dragging. This also destroys any destination preview.
        if(!hoveredPieceIsValidTarget)
        {
            if(draggingItem)
                HighlightInteractablePieces();
        }

        if(itemSpawnRoot)
        {
            // The item's own preview is hidden while a valid target is hovered, leaving the
            // destination preview in its place. It is shown when nothing is hovered or the target
            // is invalid.
            itemSpawnRoot.gameObject.SetActive(hovered == null || hoveredPieceIsValidTarget == false);
        }
    }

    /// <summary>
    /// Snaps the item onto its slot immediately and reports arrival, just as a finished move would.
    /// </summary>
    public void TeleportToSlot()
    {
        transform.localPosition = Vector3.zero;
        myInventoryDisplay.ItemReachedParentSlot(this);
    }

    void OnDisable()
    {
        // When disabled mid-move or mid-drag, the item is finished off right away so the inventory
        // display is not left waiting for an arrival or a drop.
        if(interpolatingToSlot)
        {
            TeleportToSlot();
            interpolatingToSlot = false;
        }
        if (draggingItem)
        {
            StopDrag();
        }
    }

    /// <summary>
    /// Shared by every instance and cleared on each call, so the per-frame hit test reuses one list
    /// instead of allocating a new one.
    /// </summary>
    static List<RaycastResult> raycasts = new List<RaycastResult>();
    void UpdateUnderMouseInventorySlot()
    {
        dragTargetUnderMouse = null;
        raycasts.Clear();
        PointerEventData pEvent = new PointerEventData(EventSystem.current)
        {
            pointerId = -1
        };
        pEvent.position = Input.mousePosition;
        EventSystem.current.RaycastAll(pEvent, raycasts);

        int len = raycasts.Count;
        // If several slots are hit, the last match in the result list wins.
        for(int i = 0; i < len; ++i)
        {
            GameObject obj = raycasts[i].gameObject;
            UI_InventoryItemSlot slot = obj.GetComponent<UI_InventoryItemSlot>();
            // Only slots inside the drag target inventory count, so slots of other inventory
            // panels under the mouse are ignored.
            if (slot != null && slot.transform.IsChildOf(dragTargetInventory.transform))
            {
                dragTargetUnderMouse = slot;
            }
        }
    }

    public void EnableDrag()
    {
        // Clearing itemIsDisabled and enabling the Button make the item respond to clicks again;
        // DisableDrag below does the reverse.
        itemIsDisabled = false;
        Button btn = GetComponent<Button>();
        if(btn)
        {
            btn.enabled = true;
        }
    }

    public void DisableDrag()
    {
        itemIsDisabled = true;
        Button btn = GetComponent<Button>();
        if(btn)
        {
            btn.enabled = false;
        }
    }

    void OnDestroy()
    {
        // Lets the owning display drop its reference to this item, for example when the item is
        // destroyed mid-drag.
        if(myInventoryDisplay)
        {
            myInventoryDisplay.OnDragItemDestroyed(this);
        }
    }
}
