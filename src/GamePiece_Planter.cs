/*
 * Manages a planter with a row of gem sockets. It tracks which gem piece sits in each socket and
 * lets the player drop inventory gems onto vacant sockets while a drag is in progress. It checks
 * socket contents against a desired type per socket, and saves and restores those contents as a
 * comma-separated string. Start subscribes to WorldInteraction drag events. OnDragStarted builds
 * pooled drag targets, a release on one spawns the gem through SpawnGem, and OnDragEnded returns
 * the targets to the pool. Each notifying placement or removal goes through
 * TriggerGemStatusChanged, which raises onGemStatusChanged and then writes the save entry keyed by
 * saveKey followed by "gems".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_Planter : ScriptObjectBase
{
    /// <summary>
    /// Starts with an empty delegate so the Invoke in TriggerGemStatusChanged works with no
    /// subscribers; handlers receive the planter whose contents changed.
    /// </summary>
    public event GemStatusChanged onGemStatusChanged = delegate { };

    /// <summary>
    /// Sockets indexed in step with desiredPieceTypes and childPieces, so index i in all three
    /// refers to the same socket.
    /// </summary>
    public List <Transform> childSlots;
 
    /// <summary>
    /// Target type per socket. Meta_Dirt marks a socket that holds the filled prefab and never gets
    /// a drag target, Empty requires the socket to stay vacant, and gem or special types require a
    /// piece of exactly that type.
    /// </summary>
    public PieceType[] desiredPieceTypes;
    
    /// <summary>
    /// Compared against a dragged definition's inventoryPlacementPieceTypes in
    /// IsValidDragTargetFor.
    /// </summary>
    public PieceType m_SlotPieceType = PieceType.TriGem;
    [NonSerialized]
    public GamePiece[] childPieces;
    protected bool completedChallenge;

    /// <summary>
    /// True only between a drag start that found this planter near the camera and the following
    /// drag end, so only planters that created targets remove them.
    /// </summary>
    private bool validDragTarget = false;
    /// <summary>
    /// Filled by AddDragTargets, then emptied and recycled by RemoveDragTargets.
    /// </summary>
    protected List<GemTableDragTarget> dragTargets = new List<GemTableDragTarget>();
    protected string saveKey;
    private bool initialized = false;

    public bool CompletedChallenge()
    {
        return completedChallenge;
    }

    protected void Awake()
    {
        Init();
    }

    protected void Start()
    {
        var worldInteraction = WorldInteraction.Instance();
        worldInteraction.onInventoryDragStarted += OnDragStarted;
        worldInteraction.onInventoryDragEnded   += OnDragEnded;
    }

    private void Init()
    {
        // The flag makes the array get built once, whichever of Awake or an earlier SpawnGem call
        // arrives first; rebuilding it would forget pieces already placed.
        if (!initialized)
        {
            initialized = true;
            childPieces = new GamePiece[childSlots.Count];
        }
    }

    protected void OnDestroy()
    {
        // Unsubscribing and target cleanup run only while a WorldInteraction instance still
        // exists.
        if (WorldInteraction.Instance())
        {
            WorldInteraction.Instance().onInventoryDragStarted -= OnDragStarted;
            WorldInteraction.Instance().onInventoryDragEnded -= OnDragEnded;

            // After unsubscribing, OnDragEnded can no longer reach this planter, so targets still
            // registered from a drag in progress are removed here.
            if (validDragTarget)
            {
                Debug.LogWarning("Removing drag targets while destroying planter since we were an active drag target.");
                RemoveDragTargets();
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab as a child of the socket, matching the socket's position and
    /// rotation, and records it in childPieces[childIndex]. Passing notifyListeners as false, as
    /// LoadGemState does, skips both the change event and the save that TriggerGemStatusChanged
    /// would write.
    /// </summary>
    protected GamePiece SpawnGem(Transform gemSocket, GamePiece prefab, int childIndex, bool notifyListeners = true)
    {
        Init();

        var piece = Instantiate(prefab, gemSocket);
        piece.transform.SetPositionAndRotation(gemSocket.position, gemSocket.rotation);
        
        piece.gameObject.name = "plant";

        if (childPieces == null)
        {
            Debug.LogError("childPieces was null when trying to spawn gem", gameObject);
        }
        else if (childPieces.Length <= childIndex)
        {
            Debug.LogError("childPieces array is too small to spawn gem.", gameObject);
        }
        

        childPieces[childIndex] = piece;

        if (notifyListeners)
        {
            TriggerGemStatusChanged();
        }

        return piece;
    }

    /// <summary>
    /// Returns false if the three per-socket collections differ in length, then checks each socket
    /// by its desired type. Example: desired {Meta_GemRed, Empty, Meta_Dirt} with pieces {red,
    /// null, anything} passes, while a blue piece in socket 0 or any piece in socket 1 fails. Types
    /// outside the listed cases are logged and do not fail the check.
    /// </summary>
    public virtual bool HasCorrectGems()
    {
        if (childPieces.Length != childSlots.Count || childPieces.Length != desiredPieceTypes.Length)
        {
            return false;
        }

        for (int i = 0; i < childPieces.Length; ++i)
        {
            switch (desiredPieceTypes[i])
            {
                case PieceType.Empty:
                {
                    if (childPieces[i] != null)
                    {
                        return false;
                    }
                }
                break;

                case PieceType.Meta_GemRed:
                case PieceType.Meta_GemBlue:
                case PieceType.Meta_GemYellow:
                case PieceType.Meta_Gem4:
                case PieceType.SpecialSlot1:
                case PieceType.SpecialSlot2:
                case PieceType.SpecialSlot3:
                case PieceType.SpecialSlot4:
                {
                    if (childPieces[i] == null || childPieces[i].mType != desiredPieceTypes[i])
                    {
                        return false;
                    }
                }
                break;

                case PieceType.Meta_Dirt:
                {
                }
                break;

                default:
                {
                    Debug.LogError("Unrecognized desired pieceType in planter: " +  desiredPieceTypes[i]);
                }
                break;
            }
        }

        return true;
    }

    private void OnDragStarted(GamePieceDefinition pieceDef)
    {            
        // Drag start fires for all planters, but we only want to deal 
        // with the ones that not too for away to avoid weirdness.
        if ((MetaWorldCamera.Instance().transform.position - transform.position).magnitude < 5f)
        {
            // Marks this planter as owning targets, so OnDragEnded knows to remove them.
            validDragTarget = true;
            AddDragTargets();
        }
    }
    
    private void OnDragEnded()
    {
        if (validDragTarget)
        {
            validDragTarget = false;
            RemoveDragTargets();
        }
    }
    
    /// <summary>
    /// slotID is the index AddDragTargets gave this target, so the gem lands in the socket the
    /// target was parented to, and the notifying SpawnGem raises the change event and saves.
    /// </summary>
    private void OnReleasedOnDragTarget(GamePieceDefinition pieceDefinition, GemTableDragTarget target)
    {
        AudioManager.Instance().Event_PlaceGem(target.transform.position);
        SpawnGem(childSlots[target.slotID], pieceDefinition.spawnPrefab, target.slotID);
    }

    public void SetChallengeCompleted(bool animateGems)
    {
        completedChallenge = true;

        if (animateGems)
        {
            // Runs the emission ramp over half a second; without animateGems only the flag
            // changes.
            StartCoroutine(InterplateGemMaterials(0.5f));
        }
    }

    public void UncompleteChallenge()
    {
        completedChallenge = false;
    }

    /// <summary>
    /// Reading renderer.material gives each renderer its own material instance, so only these gems
    /// change. The first MeshRenderer under each placed piece is ramped from black toward an
    /// emission of 10 per channel. Example: 0.25 s into a 0.5 s tween, pct is 0.5 and each channel
    /// is 5; the clamp holds the last frame at 10 when time overshoots.
    /// </summary>
    private IEnumerator InterplateGemMaterials(float tweenTime)
    {
        // Find the materials
        var lerpMaterials = new List<Material>();
        for (int i = 0; i < childPieces.Length; i++)
        {
            if (childPieces[i])
            {
                var renderer = childPieces[i].gameObject.GetComponentInChildren<MeshRenderer>();
                if (renderer)
                {
                    lerpMaterials.Add(renderer.material);
                }
            }
        }

        float time = 0.0f;
        while (time < tweenTime)
        {
            time += Time.deltaTime;

            float pct = Mathf.Clamp(time / tweenTime, 0.0f, 1.0f);
            for (int i = 0; i < lerpMaterials.Count; ++i)
            {
                lerpMaterials[i].SetColor("_EmissionColor", new Color(pct * 10f, pct * 10f, pct * 10f, 1f));
            }

            yield return null;
        }
    }

    private void CompleteGemTransition(GamePiece gem)
    {
        var renderer = gem.GetComponent<MeshRenderer>();
        if (renderer)
        {
            renderer.material = GardenGame.Instance().mosaicGemCompletedMaterial;
        }
    }

    protected void TriggerGemStatusChanged()
    {
        // Listeners run before the save is written.
        onGemStatusChanged.Invoke(this);
        
        SaveGemState();
    }

    /// <summary>
    /// Creates a target only for sockets that are vacant and not Meta_Dirt. Each target is taken
    /// from the object pool, placed on and parented to its socket, and given the socket index and
    /// the release and validation callbacks. It is then registered with WorldInteraction as a drag
    /// destination for GameState.Meta.
    /// </summary>
    private void AddDragTargets()
    {
        for (int i = 0; i < childSlots.Count; ++i)
        {
            if (desiredPieceTypes[i] != PieceType.Meta_Dirt && childPieces[i] == null)
            {
                var dragTarget = ObjectPools.Instance().GetGeneric(GardenGame.Instance().dragTargetPrefab.gameObject).GetComponent<GemTableDragTarget>();
                dragTarget.transform.SetPositionAndRotation(childSlots[i].position, childSlots[i].rotation);
                dragTarget.transform.SetParent(childSlots[i], true);
                dragTarget.name = "GemDragTargetHighlight";
                
                dragTarget.slotID = i;
                dragTarget.onDragRelease = OnReleasedOnDragTarget;
                dragTarget.onValidateDragTarget = OnValidateDragTarget;

                dragTargets.Add(dragTarget);
                WorldInteraction.Instance().AddDragDestination(dragTarget.transform, dragTarget, GameState.Meta);            
            }
        }
    }

    /// <summary>
    /// Each target is unregistered and unparented before it goes back to the pool, so the pooled
    /// object no longer follows the socket. The list is cleared so the next drag starts empty.
    /// </summary>
    private void RemoveDragTargets()
    {
        for (int i = 0; i < dragTargets.Count; ++i)
        {
            var trans = dragTargets[i].transform;

            WorldInteraction.Instance().RemoveDragDestination(trans);

            trans.SetParent(null);
            ObjectPools.Instance().RecycleGeneric(GardenGame.Instance().dragTargetPrefab.gameObject, trans.gameObject);
        }
        dragTargets.Clear();
    }

    /// <summary>
    /// Position in this array is the saved format: index 0 (Unspecified) stands for a vacant socket
    /// and 1 to 8 for the gem and special types. Reordering the entries would change what existing
    /// saves load as.
    /// </summary>
    private static PieceType[] m_IndexToPieceTypes = new PieceType[]
    {
        PieceType.Unspecified,
        PieceType.Meta_GemRed,
        PieceType.Meta_GemBlue,
        PieceType.Meta_GemYellow,
        PieceType.Meta_Gem4,
        PieceType.SpecialSlot1,
        PieceType.SpecialSlot2,
        PieceType.SpecialSlot3,
        PieceType.SpecialSlot4
    };

    /// <summary>
    /// Writes one index per socket, separated by commas, with 0 for vacant. Example: red, vacant,
    /// blue becomes "1,0,2". A piece type absent from the table is written as -1. With no sockets
    /// the string stays empty and nothing is saved.
    /// </summary>
    public void SaveGemState()
    {
        int[] gemIndices = new int[childSlots.Count];
        string intString = string.Empty;
        for(int i=0; i<gemIndices.Length; i++)
        {
            int gemIndex = 0;
            if(childPieces[i] != null)
            {
                gemIndex = CalcGemIndexFromPieceType(childPieces[i].mType);
            }
            if(i < gemIndices.Length-1)
            {
                intString += gemIndex.ToString() + ",";
            }
            else
            {
                intString += gemIndex.ToString();
            }
        }

        if(!string.IsNullOrEmpty(intString))
        {
            SaveGame.SetString(saveKey + "gems", intString);
        }
    }

    /// <summary>
    /// A missing entry, a chunk that fails to parse, or a string with fewer chunks than sockets
    /// leaves those sockets at 0 (vacant); chunks beyond the socket count are ignored. Nonzero
    /// indices spawn without notifying, so loading raises no event and writes no save. Example:
    /// "0,2" with three sockets spawns the Meta_GemBlue definition in socket 1 only.
    /// </summary>
    public void LoadGemState()
    { 
        int[] gemIndices = new int[childSlots.Count];
        string intString = SaveGame.GetString(saveKey + "gems");
        if(intString != null)
        {
            string[] chunks = intString.Split(',');
            int length = Mathf.Min(chunks.Length, gemIndices.Length);
            for(int i=0; i<length; i++)
            {
                int gemIndex;
                if(int.TryParse(chunks[i], out gemIndex))
                {
                    gemIndices[i] = gemIndex;
                }
            }
        }

        for(int i=0; i<gemIndices.Length; i++)
        {
            if(gemIndices[i] != 0)
            {
                var pieceDef = CalcPieceDefFromGemIndex(gemIndices[i]);
                if(pieceDef == null)
                {
                    Debug.LogError("Couldn't find piece definition from gem index while loading: " + gemIndices[i], gameObject);
                    continue;
                }
                if(childSlots[i])
                {
                    SpawnGem(childSlots[i], pieceDef.spawnPrefab, i, false);
                }
                else
                {
                    Debug.LogError("Planter had a gem slot with a null reference", gameObject);
                }
            }
        }
    }

    public void SetSaveKey(string saveKey)
    {
        this.saveKey = saveKey;
    }

    /// <summary>
    /// Returns the first inventory possibility whose spawn prefab has the mapped type, or null when
    /// none matches.
    /// </summary>
    private GamePieceDefinition CalcPieceDefFromGemIndex(int gemIndex)
    {
        PieceType pieceType = m_IndexToPieceTypes[gemIndex];
        var itemPossibilities = GardenGame.Instance().allMetaInventoryItemPossibilities;
        for(int i=0; i<itemPossibilities.Length; i++)
        {
            if(itemPossibilities[i].spawnPrefab.mType == pieceType)
            {
                return itemPossibilities[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the type is not in the table.
    /// </summary>
    protected int CalcGemIndexFromPieceType(PieceType type)
    {
        for(int i=0; i<m_IndexToPieceTypes.Length; i++)
        {
            if(m_IndexToPieceTypes[i] == type)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Maps each desired gem or special type through its gem index to a definition and spawns it,
    /// notifying and saving after each spawn; Meta_Dirt and Empty sockets are left alone.
    /// </summary>
    public void DoCheatSolve()
    {
        if(childSlots.Count != desiredPieceTypes.Length)
        {
            Debug.Log("This shouldn't happen!");
            return;
        }
        for(int i=0; i<childSlots.Count; i++)
        {
            if(desiredPieceTypes[i] != PieceType.Meta_Dirt &&
               desiredPieceTypes[i] != PieceType.Empty)
            {
                var pieceDef = CalcPieceDefFromGemIndex(CalcGemIndexFromPieceType(desiredPieceTypes[i]));
                SpawnGem(childSlots[i], pieceDef.spawnPrefab, i);
            }
        }
    }

    /// <summary>
    /// Returns false when exactly six sockets hold pieces. Otherwise a definition with a null or
    /// empty placement list fits any planter, and one with a list must contain m_SlotPieceType.
    /// </summary>
    public bool IsValidDragTargetFor(GamePieceDefinition pieceDef)
    {
        int count = 0;
        for ( int i = 0; i < childSlots.Count; ++i)
        {
            if(childPieces[i] != null)
            {
                ++count;
            }
        }
        if (count == 6)
             return false;

        bool isValid = pieceDef.inventoryPlacementPieceTypes == null || pieceDef.inventoryPlacementPieceTypes.Count == 0 || pieceDef.inventoryPlacementPieceTypes.Contains(m_SlotPieceType);
        return isValid;
    }

    public void OnValidate()
    {
        // Keeps desiredPieceTypes the same length as childSlots, copying the overlapping prefix
        // and leaving added entries at the enum's default value.
        if(desiredPieceTypes != null && childSlots != null && desiredPieceTypes.Length != childSlots.Count)
        {
            // resize the array
            var newDesiredPieceTypes = new PieceType[childSlots.Count];
            int count = Mathf.Min(newDesiredPieceTypes.Length, desiredPieceTypes.Length);
            for(int i=0; i<count; i++)
            {
                newDesiredPieceTypes[i] = desiredPieceTypes[i];
            }
            desiredPieceTypes = newDesiredPieceTypes;
        }

        for(int i=0; i<childSlots.Count; i++)
        {
            var gemSocket = childSlots[i];
            if(gemSocket)
            {
                // A dirt socket with no children gets one filled prefab at its local origin. A
                // non-dirt socket with children loses every one of them.
                if(desiredPieceTypes[i] == PieceType.Meta_Dirt &&
                   gemSocket.childCount == 0)
                {
                    // spawn the filled object
                    var filledObj = Instantiate(GardenGame.Instance().gemTableFilledPrefab, childSlots[i]);
                    filledObj.transform.localPosition = Vector3.zero;
                    filledObj.transform.localRotation = Quaternion.identity;
                }
                else if(desiredPieceTypes[i] != PieceType.Meta_Dirt &&
                        childSlots[i].childCount > 0)
                {
                    // remove the filled object
                    for(int j=gemSocket.childCount-1; j>=0; j--)
                    {
                        // Going from the last child down keeps the remaining indices valid while
                        // DestroyImmediate removes each child at once.
                        var child = gemSocket.GetChild(j);
                        if(child)
                        {
                            DestroyImmediate(child.gameObject);
                        }
                    }
                }
            }
        }
    }
    private static GameObject filledObjectPrefab;
    private GameObject FilledSlotPrefab()
    {
        if(filledObjectPrefab == null)
        {
            filledObjectPrefab = GardenGame.Instance().gemTableFilledPrefab;
        }
        return filledObjectPrefab;
    }

    private void OnSetDragTargetHiglightState(HighlightState newState, GemTableDragTarget target)
    {
        Debug.Log("OnSetDragTargetHiglightState for drag target: " + newState);
    }

    private bool OnValidateDragTarget(GamePieceDefinition pieceDef, GemTableDragTarget target)
    {
        return IsValidDragTargetFor(pieceDef);
    }

    private void OnDrawGizmos()
    {
        // Draws a 0.4-unit cube per socket in the desired type's color: red, blue, yellow or white
        // for the four gems, black for any other type, and nothing for Meta_Dirt or Empty.
        if(desiredPieceTypes.Length == childSlots.Count)
        {
            for(int i=0; i<desiredPieceTypes.Length; i++)
            {
                bool hasColor = false;
                Color color = Color.white;
                switch(desiredPieceTypes[i])
                {
                    case PieceType.Meta_GemRed:
                    {
                        color = Color.red;
                        hasColor = true;
                        break;
                    }
                    case PieceType.Meta_GemBlue:
                    {
                        color = Color.blue;
                        hasColor = true;
                        break;
                    }
                    case PieceType.Meta_GemYellow:
                    {
                        color = Color.yellow;
                        hasColor = true;
                        break;
                    }
                    case PieceType.Meta_Gem4:
                    {
                        color = Color.white;
                        hasColor = true;
                        break;
                    }
                    case PieceType.Meta_Dirt:
                    case PieceType.Empty:
                    {
                        // do nothing here
                        break;
                    }
                    default:
                    {
                        color = Color.black;
                        hasColor = true;
                        break;
                    }
                }

                if(hasColor)
                {
                    Gizmos.color = color;
                    Gizmos.DrawCube(childSlots[i].position, new Vector3(0.4f, 0.4f, 0.4f));
                }
            }
        }
    }

    /// <summary>
    /// Matches by reference, then unparents, destroys and clears the socket. The sound, change
    /// event and save run even if no socket held the plant.
    /// </summary>
    public void RemoveGem(GamePiece_Plant_Meta plant)
    {
        for(int i=0; i< childPieces.Length; i++)
        {
            if(childPieces[i] == plant)
            {
                childPieces[i].transform.SetParent(null);
                Destroy(childPieces[i].gameObject);
                childPieces[i] = null;
                break;
            }
        }
        AudioManager.Instance().Event_PlaceGem(plant.transform.position);

        TriggerGemStatusChanged();
    }

    public delegate void GemStatusChanged(GamePiece_Planter planter);
};
