/*
 * Removes the piece it spawns on top of. PostSpawnInit treats the parent as the target, sets the
 * child Animator's unlocked flag and adds one to the EaglesUsed stat. With eagleAOL assigned, it
 * sends the target an EagleIncoming event and runs the AOL with the target passed as victim.
 * Otherwise a scripted fly-across destroys the target. Either path ends by destroying this object.
 */
using System.Collections;
using UnityEngine;


public class GamePiece_RabbitRemover : GamePiece
{
    [Tooltip("AOL to execute on eagle. The eagle will be the target object, and 'victim' will be passed in as a parameter")]
    public ActionObjectList eagleAOL;

    public override void PostSpawnInit(HexGrid grid)
    {
        base.PostSpawnInit(grid);

        GameObject target = gameObject.transform.parent.gameObject;
        GamePiece victim = target.GetComponent<GamePiece>();
        if(eagleAOL)
        {
            StartCoroutine(RemoveRabbitAOL(victim, grid));
        }
        else
        {
            StartCoroutine(RemoveRabbit(target));
        }
        
        var animator = GetComponentInChildren<Animator>();
        if(animator)
        {
            animator.SetBool("unlocked", true);
        }

        CylelinAnalytics.AddToCumulativeStat("EaglesUsed", 1f);
    }

    private IEnumerator RemoveRabbitAOL(GamePiece victim, HexGrid grid)
    {
        // Detaching first keeps this object alive if its former parent is destroyed, since Unity
        // destroys children along with their parent.
        transform.SetParent(null);

        ActionObjectParameter[] parms = new ActionObjectParameter[] {
            new ActionObjectParameter() { name = "victim", parm = victim.gameObject }
        };

        victim.OnGameplayEvent(GameplayEventType.EagleIncoming, grid);
        // The action count stays raised for the whole AOL run and drops only after the AOL
        // finishes.
        IncrementActionCount();   
        
        yield return ActionObjectEngine.Instance().ExecuteAOL(eagleAOL, this, parms, null);

        DecrementActionCount();


        Destroy(gameObject);
    }

    /// <summary>
    /// Lets a Rabbit component react first. The piece then turns -90 degrees about Y, starts 25
    /// units along +x and waits 0.25 s. It glides to the spawn point in 0.5 s, destroys the target,
    /// glides to 25 units along -x in 0.5 s, waits 0.5 s and destroys itself, about 1.75 s in all.
    /// </summary>
    private IEnumerator RemoveRabbit(GameObject target)
    {
        Rabbit rabbit = target.GetComponent<Rabbit>();
        if(rabbit)
        {
            rabbit.OnEagleIncoming();
        }

        transform.SetParent(null);

        transform.Rotate(new Vector3(0, -90, 0));

        Vector3 spawnPos   = transform.position;
        Vector3 startPos   = spawnPos + new Vector3(25, 0, 0);
        Vector3 endPos     = spawnPos + new Vector3(-25,0, 0);

        transform.position = startPos;

        yield return new WaitForSeconds(0.25f);

        yield return InterpolatePos(transform, startPos, spawnPos, 0.5f);

        Destroy(target);


        yield return InterpolatePos(transform, spawnPos, endPos, 0.5f);
        
        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }

    /// <summary>
    /// pct can pass 1 on the last frame; Vector3.Lerp clamps it and the final assignment snaps
    /// exactly to endPos. Example: with duration 0.5 and 0.2 s frames, pct runs 0.4, 0.8, 1.2.
    /// </summary>
    private IEnumerator InterpolatePos(Transform transform, Vector3 startPos, Vector3 endPos, float duration)
    {
        float time = 0f;
        while(time < duration)
        {
            time += Time.deltaTime;

            float pct = time / duration;

            transform.position = Vector3.Lerp(startPos, endPos, pct);

            yield return null;
        }
        transform.position = endPos;
    }
}
