/*
 * Moves, rotates and scales an object toward a target object over moveTime, with movementCurve
 * shaping the progress. Execute and save restore both run DoMovement_Internal as a coroutine on
 * the action object engine. Save restore passes zero duration, so the final pose is applied in one
 * pass. When the target is a different object, its position and rotation are read again each frame
 * once they change, so a moving target is followed. rotationSpace decides whether rotations are
 * read and written in world or local space, through GetTargetRotation and SetTargetRotation.
 */
using UnityEngine;
using System.Collections;
using System;

//Positions an object in a certain known spot or transform
public class AO_MoveObject : ActionObject
{

    /// <summary>
    /// Chooses whether an offset is applied along world axes or along the target's own axes. It
    /// also selects world or local rotation through rotationSpace.
    /// </summary>
    public enum OffsetSpace
    {
        Local,
        Global
    }
    
    public bool doMovement = true;
    public OffsetSpace rotationSpace = OffsetSpace.Global;

    //Object to move. If null, will move source gameobject
    [Tooltip("Object to move to. If not specified, will move source object")]
    public string moveObjectParameterName;

    //Destination object. If null, will move relative to source gameobject
    [Tooltip("Object to move to. If not specified, will move relative to source object")]
    public string targetObjectParameterName;

    //Movement
    public Vector3 targetOffsetPosition = Vector3.zero;
    /// <summary>
    /// With Local, targetOffsetPosition is rotated into the target's orientation before it is
    /// added, as GetTargetPosition shows.
    /// </summary>
    public OffsetSpace targetOffsetSpace = OffsetSpace.Global;
    public float moveTime = 1.0f;
    /// <summary>
    /// The default curve is a straight line from (0,0) to (1,1). Curve values outside 0..1
    /// overshoot, because the blends below are unclamped.
    /// </summary>
    public AnimationCurve movementCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));

    public bool doRotation;
    public Vector3 targetOffsetRotation = Vector3.zero;
    /// <summary>
    /// Slerp blends quaternions. IndividualAngleLerp lerps each Euler angle on its own, so a turn
    /// from 350 to 10 degrees passes through 180.
    /// </summary>
    public RotationInterpolationType rotationType;
    public enum RotationInterpolationType
    {
        Slerp,
        IndividualAngleLerp
    }

    public bool doScale;
    /// <summary>
    /// Used only when doScale is set. It is a local scale, blended from the starting localScale.
    /// </summary>
    public Vector3 targetScale;



    public AO_MoveObject() : base()
    {
    }

    public override bool CanRunAsync()
    {
        return true;
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // The movement runs as its own coroutine on the engine, and this step waits for it to end.
        yield return ActionObjectEngine.Instance().StartCoroutine(DoMovement_Internal(context, moveTime));
    }

    /// <summary>
    /// Both object lookups must succeed, or the step logs and ends without changing anything. A
    /// moveTimeTotal of zero applies the end pose in a single pass without yielding. A negative
    /// value never enters the loop, so nothing moves.
    /// </summary>
    private IEnumerator DoMovement_Internal(ActionObjectExecuteContext context, float moveTimeTotal)
    {
        GameObject moveObject = FindObjectFromContext(context, moveObjectParameterName) as GameObject;
        if (!moveObject)
        {
            Debug.Log("Couldn't find object to move in AO_MoveObject: " + moveObjectParameterName);
            yield break;
        }

        // Find destination
        GameObject targetObject = FindObjectFromContext(context,targetObjectParameterName) as GameObject;
        if (!targetObject)
        {
            Debug.Log("Couldn't find target object for movement in AO_MoveObject");
            yield break;
        }



        Transform moveTransform = moveObject.transform;
        Transform targetTransform = targetObject.transform;

        // When the object moves relative to itself there is nothing separate to follow, so the
        // target position and rotation stay fixed from the start.
        bool trackObject = (targetObject != moveObject);

        float time = 0.0f;


        //POSITION
        Vector3 startPos = moveTransform.position;
        Vector3 targetPos = GetTargetPosition(targetTransform, targetOffsetPosition, targetOffsetSpace);
        // A far-off sentinel, so the first tracked frame recomputes targetPos unless the target
        // sits at exactly that spot.
        Vector3 lastFrameTargetPos = new Vector3(9999.0f, 9999.0f, 9999.0f);



        //ROTATION
        Quaternion offsetRotation = Quaternion.Euler(targetOffsetRotation);

        // Start and target rotations are read in the space chosen by rotationSpace.
        Quaternion startRotation = GetTargetRotation(moveTransform);
        Vector3 startRotationEuler = startRotation.eulerAngles;

        Quaternion transformRot = GetTargetRotation(targetTransform);
        // transformRot * offsetRotation applies the offset in the target's own frame. For example,
        // a target yawed 90° with offset (0,90,0) gives a 180° yaw.
        Quaternion targetRotation = doRotation ? transformRot * offsetRotation : GetTargetRotation(moveTransform);
        Vector3 targetRotationEuler = Vector3.zero;
        // The Euler target is the target's angles plus the raw offset and is computed once here.
        // The per-frame tracking below updates only the Slerp target.
        if (rotationType == RotationInterpolationType.IndividualAngleLerp)
        {
            //split rotation into euler
            targetRotationEuler = transformRot.eulerAngles + targetOffsetRotation;
        }



        //SCALE
        Vector3 startScale = moveTransform.localScale;

        
        
        //ROTATION
        Quaternion lastFrameTargetRotation = Quaternion.identity;

        //DO MOVEMENT
        while (time <= moveTimeTotal)
        {
            // Clamping time to moveTimeTotal makes the last frame evaluate the curve at exactly 1.
            // For example, with a 1 s move, 0.98 + 0.05 becomes 1.0.
            time = Mathf.Min(moveTimeTotal, time + Time.deltaTime);

            // With zero duration the curve is skipped and progress counts as complete.
            float movePct = moveTimeTotal > 0 ? movementCurve.Evaluate(time / moveTimeTotal) : 1.0f;

            //DO MOVEMENT
            if (moveTransform != null)
            {
                if (doMovement)
                {
                    if (trackObject && targetObject != null)
                    {
                        // targetPos is recomputed only when the target's position has changed
                        // since the last recompute.
                        if (targetTransform.position != lastFrameTargetPos)
                        {
                            targetPos = GetTargetPosition(targetTransform, targetOffsetPosition, targetOffsetSpace);

                            lastFrameTargetPos = targetTransform.position;
                        }
                    }

                    // Each frame interpolates from the original start position, not from the
                    // previous frame's, so the result depends only on movePct and the current
                    // target.
                    Vector3 curPos = Vector3.LerpUnclamped(startPos, targetPos, movePct);
                    moveTransform.position = curPos;
                }

                if (doRotation)
                {
                    // A destroyed target is only logged here. The Slerp branch then keeps the last
                    // computed target rotation, because its tracking check fails.
                    if (targetTransform == null)
                    {
                        Debug.LogError("Target transform was null when trying to move " + moveTransform.name + " target name: " + targetObjectParameterName, moveTransform.gameObject);
                    }

                    Quaternion targetRot = (targetTransform != null)?targetTransform.rotation:moveTransform.rotation;

                    if (rotationType == RotationInterpolationType.Slerp)
                    {
                        if (trackObject && targetObject != null)
                        {
                            // lastFrameTargetRotation starts as identity, so a target already at
                            // identity is not read again on the first frame, and the rotation
                            // computed before the loop is kept.
                            if (targetRot != lastFrameTargetRotation)
                            {

                                if (rotationSpace == OffsetSpace.Global)
                                {
                                    targetRotation = targetRot * offsetRotation;
                                }
                                else
                                {
                                    // In Local space the target rotation is the offset alone,
                                    // applied as the moved object's localRotation.
                                    targetRotation = offsetRotation;
                                }

                                lastFrameTargetRotation = targetRot;
                            }
                        }

                        Quaternion curRotation = Quaternion.Slerp(startRotation, targetRotation, movePct);


                        SetTargetRotation(moveTransform, curRotation);
                    }
                    else
                    {
                        Vector3 curRotationEuler = Vector3.LerpUnclamped(startRotationEuler, targetRotationEuler, movePct);
                        SetTargetRotation(moveTransform, Quaternion.Euler(curRotationEuler));
                    }


                    
                }

                if (doScale)
                {
                    moveTransform.localScale = Vector3.LerpUnclamped(startScale, targetScale, movePct);
                }
            }


            // Without this break the loop would never end, because time is capped at moveTimeTotal
            // and so stays <= it.
            if (time >= moveTimeTotal)
            {
                break;
            }

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// The object jumps straight to its final pose in the first coroutine step, and the coroutine
    /// is not waited on.
    /// </summary>
    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        //Just move them instantly to their destination
        ActionObjectEngine.Instance().StartCoroutine(DoMovement_Internal(context,0.0f));
    }


    /// <summary>
    /// Reading in the same space that SetTargetRotation writes keeps the start and target rotations
    /// consistent with what is applied.
    /// </summary>
    private Quaternion GetTargetRotation(Transform t)
    {
        return rotationSpace== OffsetSpace.Global ? t.rotation : t.localRotation;
    }

    private void SetTargetRotation(Transform t, Quaternion rot)
    {
        if (rotationSpace == OffsetSpace.Global)
        {
            t.rotation = rot;
        }
        else
        {
            t.localRotation = rot;
        }
    }

	/// <summary>
	/// A Local offset is turned by TransformDirection, which applies the target's rotation but not
	/// its scale. For example, offset (0,0,1) on a target yawed 90° adds (1,0,0). Any other enum
	/// value falls through to Local.
	/// </summary>
	private static Vector3 GetTargetPosition(Transform targetObject,Vector3 offset, OffsetSpace space)
	{
		switch (space)
		{
		case OffsetSpace.Global:
			{
				return targetObject.position + offset;
			}
		case OffsetSpace.Local:
		default:
			{
				return targetObject.position + targetObject.TransformDirection(offset);
			}
		}
	}

    
}
