using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// This is used to lookup patterns selected for activation in the meta-world, and check completion.
/// 
/// This is used mostly by portals. 
/// Currently, left out of MetaGridManager, as I don't expect meta-grid patterns will be the same kind
/// as ones that need the typical pattern manager.
/// </summary>
public class MetaPatternManager : MonoBehaviour
{
    static MetaPatternManager instance;

    List<HexPattern> activePatterns = new List<HexPattern>();

    // so far, for debug.
    System.Action<HexPattern> onMatchedCallbacks = delegate { };
    System.Action<HexPattern> onActivatedCallback = delegate { };

    public static MetaPatternManager Instance()
    {
        if (instance == null)
        {
            instance = new GameObject("MetaPatternManager").AddComponent<MetaPatternManager>();
        }
        return instance;
    }

    public void Awake()
    {
        instance = this;
    }

    public void RegisterPatternActivatedCallback(System.Action<HexPattern> onActivated)
    {
        this.onActivatedCallback += onActivated;
    }

    public void UnregisterPatterMatchedCallback(System.Action<HexPattern> onMatched)
    {
        this.onMatchedCallbacks -= onMatched;
    }

    public void RegisterPatternMatchedCallback(System.Action<HexPattern> onMatched)
    {
        this.onMatchedCallbacks += onMatched;
    }

    public void NotifyPatternActivated(HexPattern pattern)
    {
        onActivatedCallback(pattern);
        this.activePatterns.Add(pattern);
    }

    List<GridCoordAxial> dummyExcludePieces = new List<GridCoordAxial>();

    public IEnumerator CheckPatterns()
    {
        var board = BoardHandler.Instance();
        for (int i = this.activePatterns.Count - 1; i >= 0; i--)
        {
            PatternInstance foundPattern = null;
            if (PatternUtilities.FindAPatternMatch(board.grid, this.activePatterns[i], PieceType.Unspecified, dummyExcludePieces, out foundPattern))
            {
                this.onMatchedCallbacks(this.activePatterns[i]);

                while (GamePiece.AnyGamePieceRunningActionObject())
                {
                    yield return null;
                }

                this.activePatterns.RemoveAt(i);
            }
        }
    }
}
