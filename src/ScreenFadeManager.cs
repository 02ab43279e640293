/*
 * Tints the camera view through a ColorOverlay driven by a stack of timed fades. Callers add fade
 * parameters and get back an instance that they can cut short. Each frame, every fade first counts
 * down its duration and then its blend-out time, and it is dropped when the blend-out time runs
 * out. The newest remaining fade supplies the colour, and the overlay is switched off when none
 * remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScreenFadeParms {
  public Color color;
  [Tooltip("Blend in time for color")]
  public float blendInTime;
  [Tooltip("Duration, including blend-in time")]
  public float duration;
  [Tooltip("Blend out time after override duration ends")]
  public float blendOutTime;
}

public class ScreenFadeInstance {
  public ScreenFadeParms parms;
  /// <summary>
  /// Both counters start at the configured times and fall by frame time, and finishedOverride turns
  /// true once the fade is removed, so holders can poll it.
  /// </summary>
  public float durationLeft;
  public float blendOutTimeLeft;
  public bool finishedOverride;
}

public class ScreenFadeManager : MonoBehaviour {
  public ColorOverlay colorOverlay;

  private List<ScreenFadeInstance> screenFades = new List<ScreenFadeInstance>();

  public void Start() {
    if ( colorOverlay == null ) {
      Debug.LogError( "ScreenFadeManager object needs to have a colorOverlay referencing a ColorOverlay script on the camera!" );
    }
  }

  private void Update() {
    UpdateColorOverlay( Time.deltaTime );
  }

  public ScreenFadeInstance AddScreenFade( ScreenFadeParms parms  ) {
    ScreenFadeInstance screenFadeInstance = new ScreenFadeInstance {
      parms = parms,
      blendOutTimeLeft = parms.blendOutTime,
      durationLeft = parms.duration
    };

    screenFades.Add( screenFadeInstance );
    // Refreshing here shows the new fade at once without advancing any fade's time.
    UpdateColorOverlay( 0.0f );
    return screenFadeInstance;
  }

  public void StopAllScreenFade() {
    screenFades.ForEach( screenFade => screenFade.finishedOverride = true );
    screenFades.Clear();
    Update();
  }

  public void FadeOutScreenFade( ScreenFadeInstance instance ) {
    for ( int i = 0; i < screenFades.Count; ++i ) {
      // Zeroing durationLeft ends the hold, so the next update starts blend-out from whatever
      // blend-out time remains.
      if ( screenFades[i] == instance ) {
        // force the effect over
        screenFades[i].durationLeft = 0;
      }
    }
  }

  private void UpdateColorOverlay( float deltaTime ) {
    if (!colorOverlay) {
      return;
    }

    ScreenFadeInstance topFadeInstance = null;

    float blendAmount = 0.0f;

    // go through our screenFades list in priority order, last one wins
    for ( int i = screenFades.Count - 1; i >= 0; --i ) {
      bool markedForDelete = false;
      float fadeBlendAmount = 0.0f;
      ScreenFadeInstance screenFade = screenFades[i];

      if ( screenFade.durationLeft > 0.0f ) {
        screenFade.durationLeft -= deltaTime;
        // For example, with duration 0.5 and blendInTime 0.2, after 0.1 s currentFadeTime is 0.1
        // and blendAmount 0.5, reaching 1 at 0.2 s.
        float currentFadeTime = ( screenFade.parms.duration - screenFade.durationLeft );

        if ( screenFade.parms.blendInTime > 0.0f ) {
          fadeBlendAmount = Mathf.Min( 1.0f, currentFadeTime / screenFade.parms.blendInTime );
        }
        else {
          fadeBlendAmount = 1.0f;
        }
      }
      else {
        screenFade.blendOutTimeLeft -= deltaTime;

        // A blendOutTime of zero always lands here on its first frame, so the division below never
        // sees zero, and walking backwards lets RemoveAt(i) shift only entries already visited.
        if ( screenFade.blendOutTimeLeft <= 0.0f ) {
          markedForDelete = true;
          screenFades.RemoveAt( i );
          screenFade.finishedOverride = true;
        } 
        else {
          fadeBlendAmount = screenFade.blendOutTimeLeft / screenFade.parms.blendOutTime;
        }
      }

      if ( topFadeInstance == null && !markedForDelete ) {
        topFadeInstance = screenFade;
        blendAmount = fadeBlendAmount;
      }
    }

    if ( topFadeInstance != null ) {
      Color color = topFadeInstance.parms.color;
      color.a *= blendAmount;
      colorOverlay.color = color;

      if ( !colorOverlay.enabled ) {
        colorOverlay.enabled = true;
      }
    } else {
      // disable color overlay if there are no screen fades left
      if ( colorOverlay.enabled ) {
        colorOverlay.enabled = false;
      }
    }
  }
}
