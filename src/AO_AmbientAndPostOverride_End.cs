/*
 * Ends the mood override registered under overrideID through the MoodManager singleton and
 * finishes at once without waiting for it.
 */
using UnityEngine;
using System.Collections;

public class AO_AmbientAndPostOverride_End : ActionObject {
    public string overrideID;

    public AO_AmbientAndPostOverride_End () {	}

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context) {

        MoodManager.Instance().EndMoodOverride(overrideID);
        yield break;
    }

	public override bool CanRunAsync() {
        return false;
	}
}
