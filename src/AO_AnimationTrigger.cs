using UnityEngine;
using System.Collections;

public class AO_AnimationTrigger : ActionObject
{
    public string targetParameterName;

    public string triggerName;
    public string integerName;
    public int integerValue;
    public string booleanName;
    public bool booleanValue;
    public string floatName;
    public float floatValue;

    //Wait for the animator to be in this state before finishing
    public string waitForStateToExit;

    //Sometimes you need to disable the animator after the animation finishes, so the root transform stops moving.
    public bool disableAnimatorStateExit;

    public AO_AnimationTrigger(): base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // Find target
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        if (target)
        {
            Animator targetAnimation = DoAnimTrigger(target);
            if (!targetAnimation)
            {
                Debug.LogError("Couldn't find animator for AO_AnimationTrigger!");
                yield break;
            }


            //Wait for animator to finish transitioning to "stateToExit", and then look for it to no longer be in stateToExit.
            if (!string.IsNullOrEmpty(waitForStateToExit))
            {
                //Wait one frame for the animator to blend in, preventing an instant exit of the current state.
                yield return null;

                float waitTime = 0.0f;

                //Wait until we start playing the state we want to exit
                while (targetAnimation.GetCurrentAnimatorStateInfo(0).IsName(waitForStateToExit) == false)
                {
                    yield return null;
                    waitTime += Time.deltaTime;

                    if (waitTime > 1.0f)
                    {
                        Debug.Log("Warning: waited more than 1 second for animation state called " + waitForStateToExit + " to start.");
                        yield break;
                    }
                }

                
                //Wait until we stop playing state
                while (targetAnimation.GetCurrentAnimatorStateInfo(0).IsName(waitForStateToExit) == true)
                {
                    yield return null;
                }

                if (disableAnimatorStateExit)
                {
                    targetAnimation.enabled = false;
                }
            }
        }
        else
        {
            Debug.Log("Couldn't find target for AO_AnimationTrigger: " + targetParameterName, (context.eventTarget ? context.eventTarget : null));
        }
    }

    public override bool CanRunAsync()
    {
        return true;
    }

    private Animator DoAnimTrigger(GameObject target)
    {
        Animator targetAnimation = target.GetComponent<Animator>();
        if (!targetAnimation)
        {
            targetAnimation = target.GetComponentInChildren<Animator>();
        }

        if (!targetAnimation)
        {
            Debug.Log("Couldn't find animator component for target of AO_AnimationTrigger :" + target);
            return null;
        }

        // Set anim params
        targetAnimation.keepAnimatorControllerStateOnDisable = true;
        if (!targetAnimation.enabled)
        {
            targetAnimation.enabled = true;
        }

        if (!string.IsNullOrEmpty(triggerName))
        {
            targetAnimation.SetTrigger(triggerName);
        }
        else if (!string.IsNullOrEmpty(booleanName))
        {
            targetAnimation.SetBool(booleanName, booleanValue);
        }
        else if (!string.IsNullOrEmpty(floatName))
        {
            targetAnimation.SetFloat(floatName, floatValue);
        }
        else if (!string.IsNullOrEmpty(integerName))
        {
            targetAnimation.SetInteger(integerName, integerValue);
        }

        return targetAnimation;
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        bool isGuideCreature = target != null && target.GetComponentInChildren<GuideCreature>() != null;
        if (target && !isGuideCreature)
        {
            DoAnimTrigger(target);
        }
    }
}
