/*
 * Sets the tutorial flag on the global scene state to mIsTutorial and completes immediately.
 */
using UnityEngine;
using System.Collections;

public class AO_SetIsTutorial : ActionObject
{
    public bool mIsTutorial;

    public AO_SetIsTutorial() : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GlobalSceneState.GetInstance().SetIsTutorial(mIsTutorial);
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }
}
