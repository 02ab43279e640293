/*
 * Ends every running post-process override whose tag equals mTag by shortening its remaining time,
 * so each one blends out the usual way. The step finishes at once.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Rendering.PostProcessing;
using Rewired;
using DG.Tweening;

public class AO_PostProcessEnd : ActionObject
{
    public string mTag;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        AO_PostProcessOverride.EndOverride(mTag);
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }
}
