/*
 * Egg piece that treats turn ends as two stages. The first turn end marks it cracked and sets the
 * animator's eggCrack flag; every later one calls DoEggCrack_Finish, because the flag stays set.
 * It replaces the base TurnEnded entirely, so the base type-based handling never runs for eggs.
 * Each entry in rewardPossibilities pairs a reward kind with a chance and an item definition.
 */
using UnityEngine;

public class GamePiece_Egg : GamePiece
{
    [System.Serializable]
    public class RewardPossibility
    {
        public RewardType type;
        public float spawnChance;
        public GamePieceDefinition itemDefinition;
    }

    public enum RewardType
    {
        Flower3,
        Flower4,
        Flower5,
        Flower6,
        ExtraTurns,
        COUNT,
        ItemDefinition,
    }

    private bool IAmACrackedEgg = false;
    public RewardPossibility[] rewardPossibilities;

    // Use this for initialization
    void Start ()
	{
	}


    void DoEggCrack_Finish()
    {
    }

    public override void TurnEnded(HexGrid ownerGrid)
    {
        if(IAmACrackedEgg)
        {
            DoEggCrack_Finish();    //We are going to hatch now
        }
        else
        {
            DoEggCrack();   //First turn, we would like to crack
        }
    }

    //---------- Logic Functions ----------//
    public void DoEggCrack()
    {
        IAmACrackedEgg = true;

        Animator anim = gameObject.GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetBool("eggCrack", true);
        }
    }
}
