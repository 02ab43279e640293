/*
 * Asks the game loader to load sceneName as the primary scene, fading out over fadeOutOfOldTime
 * and in over fadeIntoNewTime, and then to enter postLoadGameState. The step itself ends at once.
 */
using UnityEngine;
using System.Collections;

public class AO_LoadScene : ActionObject
{
    public string sceneName;
    public GameState postLoadGameState = GameState.Meta;
    public float fadeOutOfOldTime = 0.5f;
    public float fadeIntoNewTime = 0.5f;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameLoader.Instance().LoadPrimaryScene(sceneName, postLoadGameState,fadeOutOfOldTime,fadeIntoNewTime);
        yield break;
    }
    public override bool CanRunAsync()
    {
        return false;
    }
}
