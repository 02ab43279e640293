/*
 * Turns pointer or gamepad input into hovering, selecting, dragging and moving hex-grid pieces,
 * and runs a turn after each move. Each Update works out whether play is interactive, finds what
 * lies under the cursor or gamepad hover, and passes hover changes to OnHoverNewPiece and presses
 * to OnPressDown and OnPressUp. Selection state (mSelectedPiece, mValidDragTargets, mDragTarget,
 * mHoveredGamePiece) is shared by SelectObject, DeselectObject and ResetPieceState, which decide
 * each piece's highlight. A finished interaction calls QueuePlayerDidAction, which waits for
 * running piece actions and then dispatches the turn events. Drop targets are kept in separate
 * lists for meta and gameplay modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TapticPlugin;

// handles the raw interactions with the game world
public class WorldInteraction : MonoBehaviour {

    // the number of total actions taken
    public static int playerActionIndex = 0;

    /// <summary>
    /// Raised by PlayerDidActionSequence only after both gameplay events for the turn have been
    /// dispatched.
    /// </summary>
    public delegate void OnPlayerDidAction();
    public delegate void OnSelectedItemChanged(GamePiece gp);

    /// <summary>
    /// Cached singleton; Start overwrites it and destroys any older instance.
    /// </summary>
    private static WorldInteraction instance;

    /// <summary>
    /// Finds the object lazily, so callers that run before Start still get a reference if one
    /// exists in the scene.
    /// </summary>
    public static WorldInteraction Instance() {
        if (instance == null) {
            instance = FindObjectOfType<WorldInteraction>();
        }
        return instance;
    }

    /// <summary>
    /// Each event starts with an empty handler, so raising it works even when no one has
    /// subscribed.
    /// </summary>
    public event OnPlayerDidAction onPlayerAction = delegate{};
    public event OnSelectedItemChanged onSelectedItemChanged = delegate{};
    public event InventoryDragStarted onInventoryDragStarted = delegate{};
    public event InventoryDragEnded onInventoryDragEnded = delegate{};

    // an optional object that appears behind objects that can be moved into place
    [System.NonSerialized]
    private GameObject highlightGlowObject;

    /// <summary>
    /// Holds the piece whose neighbours are currently highlighted as move targets; null when
    /// nothing is selected.
    /// </summary>
    [System.NonSerialized] // < -- so when you select a game in editor, reloading doesn't select the same object
    private GamePiece mSelectedPiece;
    /// <summary>
    /// The neighbour a drag is currently aimed at; OnPressUp performs the interaction with it when
    /// the press is released.
    /// </summary>
    [System.NonSerialized] // < -- so when you select a game in editor, reloading doesn't select the same object
    private GamePiece mDragTarget;
    /// <summary>
    /// Always six slots, one per hex neighbour; SelectObject fills it and nulls every slot the
    /// selected piece cannot interact with.
    /// </summary>
    [System.NonSerialized] // < -- so when you select a game in editor, reloading doesn't select the same object
    private GamePiece[] mValidDragTargets = new GamePiece[6];
    [System.NonSerialized] // < -- so when you select a game in editor, reloading doesn't select the same object
    private GamePiece mHoveredGamePiece;
    /// <summary>
    /// Set from outside through SetInventoryDragTarget; hovering this piece keeps the
    /// InventoryDragHover state instead of Hovering.
    /// </summary>
    private GamePiece mHoveredInventoryDragTarget;

    /// <summary>
    /// Layer 0 as a bit mask; the other masks shift 1 by the layer number.
    /// </summary>
    private static int LAYERMASK_DEFAULT = 1;
    private static int LAYERMASK_META_ARROWS = 1 << 9;
    private static int LAYERMASK_META_HINTS = 1 << 10;
    private static int LAYERMASK_META_PLANTS = 1 << 11;
    private static int LAYERMASK_POSTPROCESS = 1 << 12; // transparent object layer...
    private static int LAYERMASK_GAME_PLANTS = 1 << 14;
    /// <summary>
    /// Combines layers 0, 9, 10, 11 and 14; the post-process layer 12 is left out, so pointer
    /// raycasts pass through it.
    /// </summary>
    private static int LAYER_MASK_INTERACTION = LAYERMASK_DEFAULT | LAYERMASK_META_ARROWS | LAYERMASK_META_PLANTS | LAYERMASK_META_HINTS | LAYERMASK_GAME_PLANTS;

    public GameObject underMouseObject;
    public CameraOverrideTrigger underMouseCameraTrigger;
    /// <summary>
    /// Static so other code can read it through IsNonInteractiveMode without a reference; Update
    /// recomputes it every frame.
    /// </summary>
    private static bool nonInteractiveMode = false;
    private static bool canInteractWithArrows = false;

    public static bool IsNonInteractiveMode => nonInteractiveMode;
    public static bool CanInteractWithArrows => canInteractWithArrows;

    /// <summary>
    /// Static fields are not cleared when the object is destroyed, so this puts both flags back to
    /// false.
    /// </summary>
    public static void StaticReset() {
        nonInteractiveMode = false;
        canInteractWithArrows = false;
    }

    [System.NonSerialized]
    private GardenGame game;
    [System.NonSerialized]
    public HexGrid currentGrid; // the grid we're currently interacting with

    public GamePiece HoveredGamePiece {
        get { return mHoveredGamePiece; }
    }

    /// <summary>
    /// Drop targets are filed by game state; AddDragDestination accepts only Meta and Playing.
    /// </summary>
    List<DragDestination> dragDestinationsGamePlayMode = new List<DragDestination>();
    List<DragDestination> dragDestinationsMetaMode = new List<DragDestination>();

    /// <summary>
    /// Registers this object as the singleton and keeps it across scene loads, so only the newest
    /// instance survives.
    /// </summary>
    void Start() {

        // destroy a previous instance - if two exist, remove the old one.
        if (instance && instance != this) {
            Destroy(instance.gameObject);
        }
        instance = this;

        DontDestroyOnLoad(gameObject);

        // find the grid
        SetCurrentGrid(FindObjectOfType<HexGrid>());
        // Start requires a HexGrid in the scene at this point, since it is initialized right away.
        currentGrid.GridInitialize();

        game = GardenGame.Instance();
        game.OnGameStateChange += OnGameStateChanged;

        // The glow is created once and hidden; OnHoverNewPiece moves it onto whichever piece is
        // hovered.
        highlightGlowObject = Instantiate(game.validTargetHighlightPrefab);
        highlightGlowObject.SetActive(false);
        highlightGlowObject.transform.parent = game.transform;
        // Gamepad hover starts at the axial origin and moves one neighbour at a time from there.
        mControllerHover = new GridCoordAxial(0,0);
    }

    void OnDestroy() {
        if (game) {
            game.OnGameStateChange -= OnGameStateChanged;
        }
    }

    /// <summary>
    /// Runs a whole Update pass at once, outside the normal frame loop.
    /// </summary>
    public void ForceUpdate() {
        Update();
    }

    // Update is called once per frame
    void Update () {
        bool runningAction = GamePiece.AnyGamePieceRunningActionObject();
        bool oldCanInteractWithArrows = canInteractWithArrows;
        bool processingPatterns = BoardHandler.Instance() && BoardHandler.Instance().ProcessingPatterns();
        // Input is blocked during cinematics, running piece actions, pattern processing, the
        // pregame powerup choice and while time is paused.
        nonInteractiveMode = CinematicMode.IsActive || runningAction || processingPatterns || GardenGame.Instance().mGameState == GameState.PregamePowerupSelect || Time.timeScale == 0;

        // Ends any press that was in progress when input becomes blocked; if a drag target is set,
        // OnPressUp still performs that interaction.
        if (nonInteractiveMode && mouseDown) {
            OnPressUp();
        }

        MetaWorldCamera metaCam = MetaWorldCamera.Instance();
        canInteractWithArrows = !nonInteractiveMode && GardenGame.Instance().mGameState == GameState.Meta && metaCam && metaCam.ActiveCameraTrigger == null && !metaCam.IsDoingBlend;

        // Arrows are switched only when the flag changes, not every frame.
        if (oldCanInteractWithArrows != canInteractWithArrows) {
            MetaArrow.SetArrowsInteractive(canInteractWithArrows);
        }

        Vector3 hitPoint;
        underMouseObject = GetUnderMouseObject(out hitPoint);
        underMouseCameraTrigger = underMouseObject ? underMouseObject.GetComponent<CameraOverrideTrigger>() : null;
        // Camera override triggers only work outside the Playing state.
        if(GardenGame.Instance().mGameState == GameState.Playing) {
            underMouseCameraTrigger = null;
        }

        GamePiece underMouseGamePiece = GetTargetGamePieceForObject(underMouseObject);

        // In move mode all hover and press handling is skipped; only a mouse release is checked,
        // and it goes to OnMovingPressUp.
        if (mMovingMode) {
            if (Input.GetMouseButtonUp(0)) {
                OnMovingPressUp(underMouseGamePiece);
            }
            return;
        }

        if (nonInteractiveMode) {
            underMouseGamePiece = null;
            underMouseObject = null;
        }

        if (underMouseGamePiece != mHoveredGamePiece) {
            OnHoverNewPiece(underMouseGamePiece);
        }

        if (mHoveredGamePiece == null && highlightGlowObject != null && highlightGlowObject.activeSelf) {
            highlightGlowObject.SetActive(false);
        }

        if (!nonInteractiveMode) {
            rewiredPlayer = ControlMode.GetPlayer();

            bool pressDown = false;
            bool pressUp = false;
            if (rewiredPlayer != null) {
                pressDown = rewiredPlayer.GetButtonDown("Submit");
                pressUp = rewiredPlayer.GetButtonUp("Submit");
            }
            // For mouse or touch, the gamepad Submit result is replaced by the mouse button, and a
            // press over a UI element does not count.
            if (ControlMode.GetCurrentControllerMode() != ControlMode.InputMode.GAMEPAD) {
                pressDown = (EventSystem.current && Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && !EventSystem.current.IsPointerOverGameObject(0));
                pressUp = Input.GetMouseButtonUp(0);
            }
            if (pressDown) {
                OnPressDown(hitPoint);
            }

            if (pressUp) {
                OnPressUp();
            }
        }

        if(Debug.isDebugBuild) {
            if (Input.GetKeyDown(KeyCode.D)) {
                ToggleDebug();
            }
            if(Input.GetKeyDown(KeyCode.A) && mHoveredGamePiece && mHoveredGamePiece.mType == PieceType.Monolith) {
                GamePiece_Monolith mono = (GamePiece_Monolith)mHoveredGamePiece;
                mono.DoActivate();
            }
            // if delete key... Delete the piece...
            if (Input.GetKeyDown(KeyCode.Delete)) {
                // The debug delete only removes a hovered piece tagged as stacked.
                bool isInStack = mHoveredGamePiece && mHoveredGamePiece.gameObject.CompareTag(GamePiece.TAG_STACKED);
                if(mHoveredGamePiece && isInStack) {
                    mHoveredGamePiece.myGrid.DestroyGridObject(HoveredGamePiece.gameObject);
                }
            }
        }

        // Dragging is tracked only while the press that selected the piece is still held.
        if (mSelectedPiece && mouseDown) {
            UpdateDrag(hitPoint);
        }
	}

    /// <summary>
    /// Move mode stays on until OnMovingPressUp gets a piece that toMove can interact with.
    /// </summary>
    public void StartMoveMode(GamePiece toMove) {
        mMovingMode = true;
        mToMove = toMove;
    }

    /// <summary>
    /// A release on a piece that cannot be interacted with leaves move mode on, so the player can
    /// try again.
    /// </summary>
    public void OnMovingPressUp(GamePiece clicked) {
        if(mToMove.CanInteractWith(clicked)) {
            mMovingMode = false;
            mToMove.DoInteraction(clicked);
            DeselectObject();
            QueuePlayerDidAction();
        }
    }

    private bool mouseDown = false;

    private Vector3 dragStartPos;
    private bool mMovingMode = false;
    private GamePiece mToMove;

    private Rewired.Player rewiredPlayer;

    public void NotifyInventoryDragStarted(GamePieceDefinition pieceDefinition) {
        onInventoryDragStarted(pieceDefinition);
    }

    /// <summary>
    /// Heavy haptic feedback marks the drop before the subscribers are told.
    /// </summary>
    public void NotifyInventoryDragEnded() {
        TapticManager.Impact(ImpactFeedback.Heavy);
        if(onInventoryDragEnded != null) {
            onInventoryDragEnded();

        }
        else {
            Debug.LogError("onInventoryDragEnded was null!");
        }
    }

    /// <summary>
    /// lastChange holds the time of the last gamepad hover step; GetUnderMouseObject uses it to
    /// allow at most one step every 0.15 seconds.
    /// </summary>
    Vector3 m_StickDir = new Vector3();
    float lastChange = 0;
    /// <summary>
    /// Bends the selected piece toward the pointer and, once the drag is more than half a grid
    /// radius from where it began, aims at the neighbour in the direction of the drag.
    /// </summary>
    private void UpdateDrag(Vector3 hitPoint) {

        Vector3 difference = hitPoint - dragStartPos;
        BendController bc = mSelectedPiece.GetComponent<BendController>();

        if (bc) {
            bc.SetTargetBendPoint(mSelectedPiece.transform.position + difference, true);
        }

        // find direction to select neighbor...
        Vector3 dragDirection = difference;
        // Only the horizontal part of the drag counts when choosing a hex direction.
        dragDirection.y = 0;

        // max range based on the distance between hexes. Piece must be dragged radially away from centerpiece.
        if (mSelectedPiece) {
            if (dragDirection.magnitude > GridUtilities.GRID_RADIUS * 0.5f) {
                dragDirection.Normalize();
                GamePiece[] allNeighbors = new GamePiece[6];
                currentGrid.GetAdjacentPieces(mSelectedPiece.gridLocation, allNeighbors);

                Vector3 centerHex = mSelectedPiece.transform.position;
                int dir = -1;
                float dot = -1;
                // Picks the neighbour direction whose vector has the largest dot product with the
                // normalized drag; dot starts at -1, so the first direction tested that scores
                // higher than that wins until a better one is found.
                for (int i = 0; i < 6; ++i) {
                    // center point of the direction...
                    Vector3 neighbor_direction = GridUtilities.CubeDirToVectorDir(i, currentGrid.transform);
                    float dot_test = Vector3.Dot(neighbor_direction, dragDirection);
                    if (dot_test > dot) {
                        dot = dot_test;
                        dir = i;
                    }
                }

                if (dir != -1) {
                    // get the neighbor if applicable...
                    GridCoordCube cubeOrigin = GridUtilities.ConvertAxialToCube(mSelectedPiece.gridLocation);
                    GridCoordCube cubeDestination = GridUtilities.CubeNeighbor(cubeOrigin, dir);
                    GridCoordAxial neighborLocation = GridUtilities.ConvertCubeToAxial(cubeDestination);
                    GamePiece neighbor = currentGrid.GetGamePieceAt(neighborLocation, true);

                    // Aiming at an empty cell or a neighbour the piece cannot act on clears any
                    // current target.
                    if (neighbor && mSelectedPiece.CanInteractWith(neighbor)) {
                        SetDragTarget(neighbor);
                    } else {
                        UnsetDragTarget();
                    }
                }
            }
            else if (mDragTarget) {
                UnsetDragTarget();
            }
        }
    }

    /// <summary>
    /// Switching straight from one target to another gives a light haptic tick; the other valid
    /// targets drop to Default so only the aimed-at piece shows GameplayDragHover.
    /// </summary>
    private void SetDragTarget(GamePiece targetPiece) {
        if (mDragTarget && mDragTarget != targetPiece) {
            UnsetDragTarget();
            TapticManager.Impact(ImpactFeedback.Light);
        }
        mDragTarget = targetPiece;

        // un-set the recently un-targeted piece...
        for (int i = 0; i < mValidDragTargets.Length; ++i) {
            if (mValidDragTargets[i] != null && mValidDragTargets[i] != mDragTarget) {
                mValidDragTargets[i].SetHighlightState(HighlightState.Default);
            }
        }

        targetPiece.SetHighlightState(HighlightState.GameplayDragHover);
    }

    /// <summary>
    /// Returns the old target to ValidTarget, then reselects with force so SelectObject highlights
    /// every valid neighbour again after SetDragTarget dimmed them.
    /// </summary>
    private void UnsetDragTarget() {
        if (mDragTarget) {
            mDragTarget.SetHighlightState(HighlightState.ValidTarget);
            mDragTarget = null;
        }
        if (mSelectedPiece) {
            SelectObject(mSelectedPiece, true);
        }
    }

    void ToggleDebug() {
        if (GetComponent<GridDebugGUI>() != null) {
            Destroy(GetComponent<GridDebugGUI>());
        }
        else {
            gameObject.AddComponent<GridDebugGUI>();
        }
    }

    /// <summary>
    /// Releases the press: clears the bend and, if a drag target was set, performs the move and
    /// queues the turn.
    /// </summary>
    void OnPressUp() {

        mouseDown = false;
        if (mSelectedPiece) {
            BendController bc = mSelectedPiece.GetComponent<BendController>();
            if (bc) {
                bc.ResetBend();
            }

            if (mDragTarget) {
                mSelectedPiece.DoInteraction(mDragTarget);
                DeselectObject();
                QueuePlayerDidAction();
                mDragTarget = null;
            }
        }

        // In any mode other than mouse and keyboard, a release always clears the selection, so a
        // selection does not last past one press.
        if (ControlMode.GetCurrentControllerMode() != ControlMode.InputMode.MOUSE_KEYBOARD) {
            DeselectObject();
        }
    }

    /// <summary>
    /// Press logic: a camera trigger takes priority, then a debug spawn, then pressing an adjacent
    /// valid neighbour of the previous selection to move, else selecting the hovered piece.
    /// </summary>
    void OnPressDown(Vector3 hitPoint) {

        if (currentGrid == null) {
            return;
        }

        mouseDown = true;

        // Select new object
        GamePiece dragStartSelected = mSelectedPiece;
        // Selection is cleared first; pressing the already selected piece therefore leaves nothing
        // selected, because selected is true and it is not selected again.
        DeselectObject();

        if (underMouseCameraTrigger) {
            if (!MetaWorldCamera.Instance().IsDoingBlend) {
                underMouseCameraTrigger.DoOverride();
            }
        }
        else if (mHoveredGamePiece) {

            // In debug builds, Shift-click spawns the debug prefab on the hovered cell, and Alt is
            // passed as the last argument.
            if (Debug.isDebugBuild && Input.GetKey(KeyCode.LeftShift) && (game.mDebugPrefab != null)) {
                currentGrid.SpawnGamePiece(mHoveredGamePiece.gridLocation, game.mDebugPrefab, Input.GetKey(KeyCode.LeftAlt));
            }
            else {
                bool selected = mHoveredGamePiece == dragStartSelected;
                bool didInteraction = false;
                Vector3 interactionPos = mHoveredGamePiece.transform.position;
                // Tap-to-move: with A selected, pressing an adjacent piece B that A can interact
                // with runs A's interaction on B without a drag.
                if (!selected && dragStartSelected != null && GridUtilities.AreLocationsAdjacent(dragStartSelected.gridLocation, mHoveredGamePiece.gridLocation) && dragStartSelected.CanInteractWith(mHoveredGamePiece)) {
                    dragStartSelected.DoInteraction(mHoveredGamePiece);
                    BendController bc = dragStartSelected.GetComponent<BendController>();
                    if (bc) {
                        bc.SetTargetBendPoint(interactionPos, true);
                        bc.ResetBend();
                    }

                    didInteraction = true;
                    QueuePlayerDidAction();
                }

                if (!didInteraction && !selected && (mHoveredGamePiece.CanBeSelected())) {
                    SelectObject(mHoveredGamePiece);
                    // The drag offset is measured from this hit point in UpdateDrag.
                    dragStartPos = hitPoint;
                }
            }
        }
    }

    public void SetInventoryDragTarget(GamePiece newPiece) {
        mHoveredInventoryDragTarget = newPiece;
    }

    /// <summary>
    /// mHoveredGamePiece is cleared before the old piece is reset, so ResetPieceState does not give
    /// it back the Hovering state.
    /// </summary>
    void OnHoverNewPiece(GamePiece newPiece) {

        GamePiece oldPiece = mHoveredGamePiece;
        mHoveredGamePiece = null;
        if (oldPiece) {
            ResetPieceState(oldPiece);
        }

        mHoveredGamePiece = newPiece;

        if (newPiece) {
            // Hovering the selected piece again reselects it, which refreshes its neighbours'
            // highlights.
            if (newPiece == mSelectedPiece) {
                SelectObject(newPiece, true);
            }

            // Keeps gamepad hover in step with whatever the mouse or gamepad last hovered.
            mControllerHover = newPiece.gridLocation;
        }
        else {
            highlightGlowObject.SetActive(false);
        }

        // The hover highlight only shows while nothing is selected, and never on the current
        // inventory drop target.
        if (mSelectedPiece == null && newPiece && newPiece != mHoveredInventoryDragTarget) {
            newPiece.SetHighlightState(HighlightState.Hovering);
        }

        if(ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.MOUSE_KEYBOARD) {
            if(newPiece && newPiece.CanBeHighlighted()) {
                highlightGlowObject.transform.position = newPiece.transform.position;
                highlightGlowObject.transform.rotation = newPiece.transform.rotation;
                highlightGlowObject.SetActive(true);
            }
            else {
                highlightGlowObject.SetActive(false);
            }
            BendController bc = mSelectedPiece ? mSelectedPiece.GetComponent<BendController>() : null;
            if (bc && newPiece) {
                if (mSelectedPiece == newPiece) {
                    bc.ResetBend();
                }
                else if (newPiece && GridUtilities.AreLocationsAdjacent(newPiece.gridLocation, mSelectedPiece.gridLocation) && mSelectedPiece.CanInteractWith(newPiece)) {
                    Vector3 difference = newPiece.transform.position - mSelectedPiece.transform.position;
                    bc.SetTargetBendPoint(mSelectedPiece.transform.position + (0.5f*difference), true);
                }
                else {
                    bc.ResetBend();
                }
            }
        }
        else if( ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD && newPiece) {
            highlightGlowObject.transform.position = newPiece.transform.position;
            highlightGlowObject.transform.rotation = newPiece.transform.rotation;
            highlightGlowObject.SetActive(true);
        }
    }

    /// <summary>
    /// Waits for every running piece action to finish before the turn runs, polling once a frame.
    /// </summary>
    public void QueuePlayerDidAction() {
        StartCoroutine(QueuePlayerDidAction_Internal());
    }

    IEnumerator QueuePlayerDidAction_Internal() {

        while (GamePiece.AnyGamePieceRunningActionObject()) {
            yield return null;
        }
        PlayerDidAction();

    }
    void PlayerDidAction() {
        StartCoroutine(PlayerDidActionSequence());
    }

    /// <summary>
    /// Turn sequence: the board is told first, the action counter goes up, then both gameplay
    /// events are dispatched in order, each yielded on, before onPlayerAction fires.
    /// </summary>
    IEnumerator PlayerDidActionSequence() {

        // exceedingly small chance that among the loop, the game ends, and something tries to Re-generate the board in the middle of this coroutine loop...
        BoardHandler board = BoardHandler.Instance();
        if (board) {
            board.NotifyPlayerDidAction();
        }
        playerActionIndex++;

        yield return currentGrid.DispatchGameplayEvent(GameplayEventType.PlayerActionExecuted, null);
        yield return currentGrid.DispatchGameplayEvent(GameplayEventType.CustomEventName, "CheckAdjacent");

        onPlayerAction();
    }

    private bool IsCurrentValidDragTarget(GamePiece piece) {
        foreach (GamePiece val in mValidDragTargets) {
            if (val == piece) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks obj as Selected, replaces any other selection, and refills mValidDragTargets with the
    /// adjacent pieces obj can interact with; forceReselect reruns this for the piece that is
    /// already selected.
    /// </summary>
    private void SelectObject(GamePiece obj, bool forceReselect = false) {

        if (obj == mSelectedPiece && !forceReselect) {
            return;
        }

        // The highlight is set before DeselectObject runs on the previous piece.
        obj.SetHighlightState(HighlightState.Selected);
        if(mSelectedPiece && mSelectedPiece != obj) {
            DeselectObject();
        }

        // GetAdjacentPieces writes straight into the shared six-slot array, so the previous
        // targets are overwritten here.
        currentGrid.GetAdjacentPieces(obj.gridLocation, mValidDragTargets);
        for (int i = 0; i < mValidDragTargets.Length; ++i) {
            GamePiece target = mValidDragTargets[i];
            if (target && obj.CanInteractWith(target)) {
                target.SetHighlightState(HighlightState.ValidTarget);
            }
            else {
                mValidDragTargets[i] = null;
            }
        }

        mSelectedPiece = obj;
        if (obj) {
            onSelectedItemChanged(mSelectedPiece);
            TapticManager.Impact(ImpactFeedback.Light);
        }
        // Each selection also sends an OnMouseClick gameplay event to the piece.
        obj.OnGameplayEvent(GameplayEventType.OnMouseClick, obj.myGrid);
    }

    public void ForceDeselectObject() {
        DeselectObject();
    }

    /// <summary>
    /// Chooses the highlight by priority: Selected, then InventoryDragHover, then ValidTarget, then
    /// Hovering, otherwise Default.
    /// </summary>
    private void ResetPieceState(GamePiece piece) {
        // verify that the object is not a valid neighbor candidate
        HighlightState state = HighlightState.Default;
        if (piece == mSelectedPiece) {
            state = HighlightState.Selected;
        }
        else if(piece == mHoveredInventoryDragTarget) {
            state = HighlightState.InventoryDragHover;
        }
        else if (IsCurrentValidDragTarget(piece)) {
            state = HighlightState.ValidTarget;
        }
        else if (piece == mHoveredGamePiece) {
            state = HighlightState.Hovering;
        }
        piece.SetHighlightState(state);
    }

    public GamePiece GetSelectedPiece() {
        return mSelectedPiece;
    }

    [System.NonSerialized]
    private GridCoordAxial mControllerHover;

    /// <summary>
    /// Mouse mode: raycasts up to 50 units against the interaction layers and, if nothing is hit,
    /// still returns a point on a horizontal plane at the grid's height so a drag can follow the
    /// pointer. Gamepad mode: steps one hex per stick push and returns the hovered piece.
    /// </summary>
    private GameObject GetUnderMouseObject(out Vector3 hitPosition) {

        if (ControlMode.GetCurrentControllerMode() != ControlMode.InputMode.GAMEPAD) {
            hitPosition = Vector3.zero;
            RaycastHit hit = new RaycastHit();

            if (Camera.main) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // first try to get an object from a collider.
                Physics.Raycast(ray, out hit, 50.0f, LAYER_MASK_INTERACTION);

                if (hit.transform) {
                    hitPosition = hit.point;
                    return hit.transform.gameObject;
                }
                else if (currentGrid) {
                    // couldn't find it, see if we can at least hit the plane the grid is at
                    Plane p = new Plane(Vector3.up, currentGrid.transform.position.y);
                    float dist = 0;
                    if (p.Raycast(ray, out dist)) {
                        hitPosition = ray.GetPoint(dist);

                        return null;
                    }
                }
            }
        }
        else {
            rewiredPlayer = ControlMode.GetPlayer();
            float mv_horz = rewiredPlayer.GetAxis("Horizontal");
            float mv_vert = rewiredPlayer.GetAxis("Vertical");

            Vector3 mv_dir = new Vector3(mv_horz, 0, mv_vert);

            float MOVE_THRESHOLD = 0.5f;
            // The stick must pass half deflection, and 0.15 seconds must have passed since the
            // last step, before hover moves.
            if (mv_dir.magnitude > MOVE_THRESHOLD && Time.time - lastChange > 0.15f) {
                // let's find the closest direction...
                float step = 360f / 6;
                Vector3 camForward = new Vector3(1, 0, 0);

                int bestIndex = -1;
                // minDif starts at 60 degrees, so only a direction closer than that can win; a
                // push straight along +X picks index 0.
                float minDif = step;
                for (int i = 0; i < 6; i++) {
                    Quaternion quat = Quaternion.Euler(0, step * i, 0);
                    Vector3 dir = quat * camForward;
                    float dif = Mathf.Abs(Vector3.Angle(mv_dir, dir));
                    if (dif < minDif) {
                        bestIndex = i;
                        minDif = dif;
                    }
                }

                if (bestIndex > -1) {
                    // get it.
                    if (bestIndex != 0) {
                        // Maps index i to 6 - i while 0 stays 0, which reverses the numbering of
                        // the six 60-degree directions before CubeNeighbor is called; for example
                        // 1 becomes 5 and 2 becomes 4.
                        bestIndex = 6 - bestIndex;
                    }
                    GridCoordCube cubeOrigin = GridUtilities.ConvertAxialToCube(mControllerHover);
                    GridCoordCube cubeDestination = GridUtilities.CubeNeighbor(cubeOrigin, bestIndex);
                    GamePiece bestNeighbor = null;
                    if (cubeDestination != null && currentGrid) {
                        GridCoordAxial neighborLocation = GridUtilities.ConvertCubeToAxial(cubeDestination);
                        bestNeighbor = currentGrid.GetGamePieceAt(neighborLocation, false);
                    }
                    if (bestNeighbor != null) {
                        // Rocks cannot be hovered by the gamepad.
                        bestNeighbor = bestNeighbor.mType != PieceType.Rock ? bestNeighbor : null;
                        if (bestNeighbor != null) {
                            // make sure this is adjacent to the original selected piece
                            bool adjacentToSelected = mSelectedPiece != null ? GridUtilities.AreLocationsAdjacent(bestNeighbor.gridLocation, mSelectedPiece.gridLocation) : true;
                            if (adjacentToSelected) {
                                lastChange = Time.time;
                                hitPosition = bestNeighbor.transform.position;
                                return bestNeighbor.gameObject;
                            }
                        }
                    }
                }
            }
            // If the stick did not move the hover, the piece at the current hover cell, if any, is
            // returned again.
            GamePiece hitPiece = currentGrid ? currentGrid.GetGamePieceAt(mControllerHover, true) : null;
            if (hitPiece) {
                hitPosition = hitPiece.transform.position;
                return hitPiece.gameObject;
            }
        }

        hitPosition = Vector3.zero;
        return null;
    }

    /// <summary>
    /// Resolves a hit object to the clickable piece: it walks up the parents when the object has
    /// neither a GamePiece nor a DragDestinationHandler, then follows StackedGamePiece to the top
    /// of any stack.
    /// </summary>
    GamePiece GetTargetGamePieceForObject(GameObject underMouseObject) {
        if (underMouseObject == null) {
            return null;
        }

        Transform t = underMouseObject.transform;

        GamePiece piece = underMouseObject.GetComponent<GamePiece>();
        DragDestinationHandler dragDest = underMouseObject.GetComponent<DragDestinationHandler>();

        if(piece == null && dragDest == null) {
            // Climbs until a parent holding a GamePiece under the current grid is found, or the
            // root is reached.
            while (t.parent == true) { // if this is null we're at the top of the transform tree
                t = t.parent;
                piece = t.gameObject.GetComponent<GamePiece>();
                if (piece && !(currentGrid && piece.transform.IsChildOf(currentGrid.transform))) {
                    piece = null;
                    // Don't allow pieces from different grids to be clickable
                }

                if (piece) {
                    break;
                }
            }
        }

        // Follows the stack upward, so clicking any layer targets the topmost piece.
        while (piece) {
            GamePiece stacked = piece.StackedGamePiece();
            if (stacked) {
                piece = stacked;
            }
            else {
                break;
            }
        }

        return piece;
    }

    /// <summary>
    /// Clears the selected piece first, so ResetPieceState no longer gives it the Selected state;
    /// each target slot is emptied before it is reset for the same reason.
    /// </summary>
    public void DeselectObject() {
        if (mSelectedPiece) {
            GamePiece selected = mSelectedPiece;
            mSelectedPiece = null;
            ResetPieceState(selected);

            for (int i = 0; i < mValidDragTargets.Length; ++i) {
                GamePiece target = mValidDragTargets[i];
                if (target) {
                    mValidDragTargets[i] = null;
                    ResetPieceState(target);
                }
            }

            onSelectedItemChanged(null);
            BendController bc = selected.GetComponent<BendController>();
            if (bc) {
                bc.ResetBend();
            }
        }
    }

    /// <summary>
    /// Drops the selection reference without resetting highlights or raising onSelectedItemChanged.
    /// </summary>
    public void EnteredEditor() {
        
        mSelectedPiece = null;
    }

    public void SetCurrentGrid(HexGrid grid) {
        currentGrid = grid;
    }

    /// <summary>
    /// Clears selection and hover, then binds to whichever HexGrid is in the scene now.
    /// </summary>
    public void EnterMetaMode() {
        DeselectObject();
        OnHoverNewPiece(null);
        currentGrid = FindObjectOfType<HexGrid>();
    }

    private void OnGameStateChanged(GameState prevState, GameState state) {
        switch (state) {
            // At GameOver the grid is cleared, so OnPressDown ignores presses until a grid is set
            // again.
            case GameState.GameOver:
                DeselectObject();
                currentGrid = null;
                break;
        }
    }

    public void AddDragDestination(Transform obj, DragDestinationHandler handler, GameState forGameState) {
        DragDestination dragDestination = new DragDestination() {
            destTransform = obj,
            dragHandler = handler
        };

        switch(forGameState) {
            case GameState.Meta:
                this.dragDestinationsMetaMode.Add(dragDestination);
                break;
            case GameState.Playing:
                this.dragDestinationsGamePlayMode.Add(dragDestination);
                break;
            default:
                Debug.LogError("Invalid game mode for drag destination");
                break;
        }
    }

    /// <summary>
    /// Searches both lists and stops after the first matching entry in each.
    /// </summary>
    public void RemoveDragDestination(Transform obj) {
        for(int i = 0; i < dragDestinationsGamePlayMode.Count; i++) {
            if(dragDestinationsGamePlayMode[i].destTransform == obj) {
                dragDestinationsGamePlayMode.RemoveSwap(i);
                break;
            }
        }
        for(int i = 0; i < dragDestinationsMetaMode.Count; i++) {
            if (dragDestinationsMetaMode[i].destTransform == obj) {
                dragDestinationsMetaMode.RemoveSwap(i);
                break;
            }
        }
    }

    // not relevant, but could be used to do a standard different proccessing on another object (like BendController)
    // but right now this is only BoardCell class is interested in drag destinations, and I don't want references to
    // BoardCell in WorldInteraction so this will have to do
    public List<DragDestination> GetDragDestinations(GameState mode) {
        // Returns the stored list itself, so callers see later changes; states other than Playing
        // and Meta give null.
        switch(mode) {
            case GameState.Playing:
                return dragDestinationsGamePlayMode;
            case GameState.Meta:
                return dragDestinationsMetaMode;
            default:
                Debug.LogError("Invalid game mode for GetDragDestinations");
                return null;
        }
    }
}
