/*
 * Central sound player. Init builds a fixed pool of one-shot AudioSources plus two music sources,
 * and the Event_ methods map game events to clips. One-shot effects rotate through the pool as a
 * queue, so each effect reuses the least recently used source and stops it if it is still
 * sounding. Music crossfades by fading one source out while the other fades in. Init has to run
 * before any Event_ method, since the pool and the music sources are created only there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public AudioClip snd_harvestPlant;
    public AudioClip snd_placeWater;
    public AudioClip snd_rollStone;
    public AudioClip snd_rollStoneToWater;
    public AudioClip snd_waterIntoDirt;
    public AudioClip snd_cutGrass;
    public AudioClip snd_dig;
    public AudioClip snd_plantPlaced;
    public AudioClip snd_perfectLoop;
    public AudioClip snd_foundWaterDrop;
    public AudioClip snd_rabbitHop;
    public AudioClip snd_WateredPlant;
    public AudioClip snd_PlantDestroyed;
    public AudioClip snd_PlantGrow;
    public AudioClip snd_BonusTurns;
    public AudioClip snd_PatternMatch;
    public AudioClip snd_PatternBroken;
    public AudioClip snd_DigUpItem;
    public AudioClip snd_Error;
    public AudioClip snd_GameRoundStarted;
    public AudioClip snd_PlaceGem;
    public AudioClip snd_MeterCountUp;
    public AudioClip snd_GemEarned;

    public AudioClip snd_Ambient;

    public AudioClip[] snd_MusicTracks;

    /// <summary>
    /// Pool size read by Init. With the default 10, up to ten effects can overlap before the oldest
    /// is cut off; with 0 the queue stays empty and every effect logs an error.
    /// </summary>
    public int maxOneShotSources = 10;

    public AudioSource oneShotSourcePrefab;
    /// <summary>
    /// The head of the queue is always the next source to reuse, and a source that has just been
    /// used goes to the tail.
    /// </summary>
    private Queue<AudioSource> oneShotSources;

    /// <summary>
    /// Two sources let one fade out while the other fades in; currentMusicSourceIdx marks the one
    /// holding the current track.
    /// </summary>
    private AudioSource[] musicSources = new AudioSource[2];
    private int currentMusicSourceIdx;

    public void Init()
    {
        // setup OneShot audio sources at the module level
        oneShotSources = new Queue<AudioSource>(maxOneShotSources);
        for(int i = 0; i < maxOneShotSources; ++i)
        {
            AudioSource source = Instantiate<AudioSource>(oneShotSourcePrefab);
            source.transform.parent = this.transform;
            oneShotSources.Enqueue(source);
        }

        transform.parent = GardenGame.Instance().transform;

        // setup the two background sources
        for(int i = 0; i < musicSources.Length; ++i)
        {
            musicSources[i] = this.gameObject.AddComponent<AudioSource>();
        }
    }

    public static AudioManager Instance()
    {
        // Filled lazily from GardenGame's audioManager reference on the first call, and again
        // whenever the cached object has been destroyed, since a destroyed UnityEngine.Object
        // tests false.
        if (!instance)
        {
            instance = GardenGame.Instance().audioManager;
        }
        return instance;
    }

    private void Cleanup()
    {
        int count = oneShotSources.Count;
        for(int i = 0; i < count; ++i)
        {
        }
    }

    private void PlayOneShotEffect(AudioClip clip, Vector3 location, float volumeScale = 1.0f, float pitchScale = 1.0f)
    {
        if(oneShotSources.Count == 0)
        {
            Debug.LogError("Tried calling PlayOneShotEffect(), but there were no available sound sources!");
            return;
        }

        AudioSource source = oneShotSources.Dequeue();
        // Stop ends whatever this reused source was still playing; without it the new one-shot
        // would layer on top.
        if (source.isPlaying)
        {
            source.Stop();
        }

        source.outputAudioMixerGroup = GardenGame.Instance().sfxMixerGroup;
        // Location and pitch are set on the source itself and hold until the next reuse; a
        // pitchScale of 0.5 plays the clip an octave lower.
        source.transform.position = location;
        source.pitch = pitchScale;
        source.PlayOneShot(clip, volumeScale);

        oneShotSources.Enqueue(source);
    }

    private void PlayMusicTrack(AudioClip track, float fadeInTime, float fadeOutOtherTime)
    {
        AudioSource currentSource = musicSources[currentMusicSourceIdx];
        AudioSource destinationSource;

        // When the requested clip is already on the current source, that source is kept so the
        // track carries on and is only faded back to full volume.
        if(track == currentSource.clip)
        {
            destinationSource = currentSource;
            destinationSource.outputAudioMixerGroup = GardenGame.Instance().musicMixerGroup;
        }
        else
        {
            currentMusicSourceIdx = (currentMusicSourceIdx + 1) % 2;

            destinationSource = musicSources[currentMusicSourceIdx];

            if (currentSource.isPlaying)
            {
                StartCoroutine(DoFadeAudio(currentSource, 0.0f, fadeOutOtherTime));
            }

            destinationSource.outputAudioMixerGroup = GardenGame.Instance().musicMixerGroup;
        }

        // A new clip always starts at volume 0 and looping, while a source already playing the
        // requested track is left as is so it does not restart.
        if(!destinationSource.isPlaying || destinationSource.clip != track)
        {
            destinationSource.clip = track;
            destinationSource.volume = 0.0f; // will be faded in
            destinationSource.loop = true;
            destinationSource.Play();
        }

        // musicSources[currentMusicSourceIdx] is destinationSource in both branches, so this fades
        // the chosen track up to 1 over fadeInTime.
        StartCoroutine(DoFadeAudio(musicSources[currentMusicSourceIdx], 1.0f, fadeInTime));
    }

    void StopMusic()
    {
        StartCoroutine(DoFadeAudio(musicSources[currentMusicSourceIdx], 0, 1.0f));
    }

    private IEnumerator DoFadeAudio(AudioSource source, float targetVolume, float fadeTime)
    {
        float timeLeft = fadeTime;

        var startVolume = source.volume;

        // With a zero fade time, or a volume already at the target, the loop is skipped and the
        // volume jumps straight to the target.
        if (fadeTime > 0.0f && startVolume != targetVolume)
        {
            while (timeLeft > 0.0f)
            {
                // Clamping at zero makes the last step land exactly on pct = 1. For example, with
                // fadeTime 2 and 0.5 seconds left, pct is 0.75, so a fade from 0 to 1 stands at
                // 0.75.
                timeLeft = Mathf.Max(0.0f, timeLeft - Time.deltaTime);
                var pct = (fadeTime - timeLeft) / fadeTime;
                source.volume = Mathf.Lerp(startVolume, targetVolume, pct);
                yield return null;
            }
        }

        // Setting the target after the loop covers the skipped case. A target of exactly 0 also
        // stops the source, which is how faded-out music ends.
        source.volume = targetVolume;
        if (targetVolume == 0.0f)
        {
            source.Stop();
        }
    }

    public void Event_MeterCountUp()
    {
        // Only some events test their clip first; these stay silent when no clip is assigned.
        if(snd_MeterCountUp)
		{
            PlayOneShotEffect(snd_MeterCountUp, Vector3.zero);
        }
    }

    public void Event_GemEarned()
    {
        if (snd_GemEarned)
        {
            PlayOneShotEffect(snd_GemEarned, Vector3.zero);
        }
    }

    public void Event_PlantHarvested(GamePiece piece)
    {
        if(snd_harvestPlant)
		{
            PlayOneShotEffect(snd_harvestPlant, piece.transform.position);
        }

    }

    public void Event_PatternMatch()
	{
        if(snd_PatternMatch)
		{
            // Placed at the main camera's position, since this event carries no location of its
            // own.
            PlayOneShotEffect(snd_PatternMatch, Camera.main.transform.position);
        }
	}

    public void Event_PatternBroken()
    {
        if (snd_PatternBroken)
        {
            PlayOneShotEffect(snd_PatternBroken, Camera.main.transform.position);
        }
    }

    public void Event_DigUpItem()
	{
        if (snd_DigUpItem)
        {
            PlayOneShotEffect(snd_DigUpItem, Camera.main.transform.position);
        }
    }

    public void Event_GameRoundStarted()
    {
        if (snd_GameRoundStarted)
        {
            PlayOneShotEffect(snd_GameRoundStarted, Camera.main.transform.position);
        }
    }

    public void Event_BonusTurns(Vector3 position)
    {
        if(snd_BonusTurns)
		{
            PlayOneShotEffect(snd_BonusTurns, position);
        }
    }

    public void Event_PlantGroupHarvested(int level, Vector3 position)
    {
    }

    public void Event_WaterPlaced(GamePiece piece)
    {
        PlayOneShotEffect(snd_placeWater, piece.transform.position);
    }

    public void Event_RollStone(Vector3 loc)
    {
        PlayOneShotEffect(snd_rollStone, loc);
    }

    public void Event_PlaceGem(Vector3 loc)
    {
        PlayOneShotEffect(snd_PlaceGem, loc);
    }

    public void Event_WaterBecomesDirt(Vector3 loc)
    {
        // One call takes two pool sources, with pitch scales of 0.5 and 0.8; the first clip plays
        // an octave lower.
        PlayOneShotEffect(snd_foundWaterDrop, loc, 1.0f, 0.5f);
        PlayOneShotEffect(snd_waterIntoDirt, loc, 1.0f, 0.8f);
    }

    public void Event_CutGrass(Vector3 loc)
    {
        PlayOneShotEffect(snd_cutGrass, loc);
    }

    public void Event_Dig(Vector3 loc)
    {
        PlayOneShotEffect(snd_dig, loc);
    }

    public void Event_PlantPlaced(Vector3 loc)
    {
        PlayOneShotEffect(snd_plantPlaced, loc);
    }

    public void Event_PerfectLoop(int loopSize, Vector3 loc)
    {
        PlayOneShotEffect(snd_perfectLoop, loc);
    }

    public void Event_FoundWater(Vector3 loc)
    {
        PlayOneShotEffect(snd_foundWaterDrop, loc);
    }

    public void Event_RabbitHop(Vector3 pos)
    {
        PlayOneShotEffect(snd_rabbitHop, pos);
    }

    public void Event_EnteredMainMenu()
    {
        StopMusic();
    }


    public void Event_EnteredGameRound(int round, int maxRounds)
    {
		// Rounds below 15 play the first track and later rounds the second, each faded in over 2
		// seconds while the previous one fades out over 2 seconds, so snd_MusicTracks needs at
		// least two entries.
		if (round < 15)
		{
            PlayMusicTrack(snd_MusicTracks[0], 2, 2.0f);
        }
		else
		{
            PlayMusicTrack(snd_MusicTracks[1], 2, 2.0f);
		}
    }

    public void Event_StartGrowTransition()
    {
    }

    public void Event_Error()
    {
        PlayOneShotEffect(snd_Error, Vector3.zero);
    }
    public void Event_PlantWatered(Vector3 loc)
    {
        PlayOneShotEffect(snd_WateredPlant, loc);
    }

    public void Event_PlantGrow(Vector3 loc)
    {
        PlayOneShotEffect(snd_PlantGrow, loc);
    }

    public void Event_PlantDestroyed(Vector3 loc)
    {
        PlayOneShotEffect(snd_PlantDestroyed, loc, 1.0f, 0.5f);
    }

    public void Event_GameFinished()
    {
        StopMusic();
    }
}
