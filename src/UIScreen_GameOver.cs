/*
 * Plays the end-of-round tally each time the screen is enabled. One preview per piece type on the
 * board is added and scrolled into view, and its points are added to the score. Those points then
 * become energy that fills a meter and yields a gem each time the meter passes full.
 * DoGameOverSequence, InterpolatePos and CountUpPlantEnergy share totalEnergy, gemsEarnedThisRound
 * and animSequenceDone, and once animSequenceDone is set their waits are skipped. The final energy
 * is written back to the meta inventory and the round totals go to analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_GameOver : MonoBehaviour
{
    public Text finalScore;
    public Image energyMeter;
    public Text gemCountLabel;
    
    public ScrollRect scrollRect;
    public GameOverItemPreview itemUIPrefab;
    public GameObject OkButton;
    public ParticleSystem pointParticles;
    public RectTransform itemListRoot;

    /// <summary>
    /// Gems earned so far this round; shown in the gem label and sent to analytics at the end.
    /// </summary>
    int gemsEarnedThisRound;
    /// <summary>
    /// Fraction of the meter that is full, kept between 0 and 1 after each gem is taken off; also
    /// used directly as the meter's x scale.
    /// </summary>
    float totalEnergy = 0;
    private List<GameObject> itemPreviews= new List<GameObject>();
    private bool animSequenceDone = false;
    ThoughtBubble energyThoughtBubble;

    void OnEnable()
    {
        // Previews from the last time the screen was shown are destroyed so they do not pile up.
        for (int i = 0; i < itemPreviews.Count; i++)
        {
            Destroy(itemPreviews[i]);
        }
        
        itemPreviews.Clear();

        MetaWorldCamera.Instance().EnableBlur(true);

        gemCountLabel.text = string.Empty;
        animSequenceDone = false;
        // The coroutine runs at once only up to its first one-second wait, so totalEnergy and
        // gemsEarnedThisRound are set below before it reads them.
        StartCoroutine(DoGameOverSequence(BoardHandler.Instance().gameDef));
        totalEnergy = GardenGame.Instance().metaInventory.redEnergy;
        UpdateMeter(totalEnergy);
        gemsEarnedThisRound = 0;
        SetScore(0);
    }

    public void SetScore(int score)
    {
        if (finalScore)
        {
            // "n0" groups thousands with no decimals, for example 12345 shows as "12,345" in
            // English cultures.
            finalScore.text = score.ToString("n0");
        }
    }

    IEnumerator DoGameOverSequence(GameDefinition gameDef)
    {
        yield return new WaitForSeconds(1.0f);
        // The OK button appears after one second, before the tally ends, and is set active again
        // at the end.
        OkButton.SetActive(true);

        List<GamePieceDefinition> itemDefs = new List<GamePieceDefinition>();

        // Use the list of prefabs to create a list of prefabs that have a GamePieceDefinition
        // We're going to use these definitions as our iterator, instead of the prefab list itself
        for (int i = 0; i < gameDef.mPlantPrefabs.Length; i++)
        {
            if (gameDef.mPlantPrefabs[i].pieceDefinition != null)
            {
                itemDefs.Add(gameDef.mPlantPrefabs[i].pieceDefinition);
            }
        }

        // The monolith, if the game definition has one, is added last, so it is the final entry
        // the tally visits.
        if (gameDef.mMonolithPrefab)
        {
            itemDefs.Add(gameDef.mMonolithPrefab.pieceDefinition);
        }

        BoardHandler board = BoardHandler.Instance();

        int displayScoreTotal = 0;

        itemListRoot.anchoredPosition = Vector2.zero;

        scrollRect.enabled = false;

        int previewItemIndex = 0;

        gemsEarnedThisRound = 0;

        // For each piece definition, grab the pieces on the map of that type,
        // and calculate and count up their score value
        for (int i = 0; i < itemDefs.Count; i++)
        {
            int itemCount = board.GetItemCount(itemDefs[i]);
            // Types with no pieces on the board are skipped, but the final entry is always shown.
            if (itemCount > 0 || i == itemDefs.Count - 1 /* We need to iterate over the last item in order to have the energy meter appear */)
            {
                GameOverItemPreview previewItem = Instantiate<GameOverItemPreview>(itemUIPrefab, itemListRoot, false);

                var rect = previewItem.GetComponent<RectTransform>();
                // New previews go first among siblings and are laid out leftward from the right
                // edge.
                rect.SetAsFirstSibling();

                // Layout example: with width 300 and padding 100, index 0 sits at x = -250 in a
                // 500-wide root, and index 2 sits at x = -850 in a 1100-wide root.
                float xWidth = 300;
                float padding = 100;
                float baseOffset = padding + xWidth/2;
                rect.anchoredPosition = new Vector3 (-xWidth * previewItemIndex - baseOffset, 0);
                itemListRoot.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, xWidth * (previewItemIndex + 1) + 2.0f*padding);

                // The root slides to the negated x of the new item, for example to 850 for index
                // 2, so the newest preview scrolls into view over one second.
                Vector2 targetPos = new Vector2(-rect.anchoredPosition.x, itemListRoot.anchoredPosition.y);
                StartCoroutine (InterpolatePos(itemListRoot, targetPos, 1.0f));

                
                // Points for this type are the piece count times the spawn prefab's point value,
                // for example 4 pieces worth 25 give 100.
                int itemTypeScoreTotal = itemCount * itemDefs[i].spawnPrefab.pointValue;
                previewItem.Init(itemDefs[i], itemCount, itemTypeScoreTotal);


                CylelinAnalytics.SetRoundTotal(EvergardenStats.pieceNames[(int)itemDefs[i].spawnPrefab.mType], itemCount);

                itemPreviews.Add(previewItem.gameObject);
                displayScoreTotal += itemTypeScoreTotal;
                SetScore(displayScoreTotal);

                previewItemIndex++;

                if (!animSequenceDone)
                {
                    yield return new WaitForSeconds(0.75f);
                }

                // The next type waits until this type's points have been turned into energy and
                // gems.
                yield return StartCoroutine(CountUpPlantEnergy(itemTypeScoreTotal, BoardHandler.Instance().gameDef));

            }
        }

        // Energy left after the whole tally, less than one full meter, is stored as the starting
        // value for the next round.
        GardenGame.Instance().metaInventory.redEnergy = totalEnergy;

        CylelinAnalytics.SetRoundTotal("Gems", gemsEarnedThisRound);
        CylelinAnalytics.SetRoundTotal("Score", displayScoreTotal);
        CylelinAnalytics.SendAndClearRoundTotal();


        //Wait a bit before finishing
        if (!animSequenceDone)
        {
            yield return new WaitForSeconds(0.5f);
        }

        scrollRect.enabled = true;
        // Puts the global time scale back to normal speed once the sequence finishes.
        Time.timeScale = 1;

        animSequenceDone = true;
        OkButton.SetActive(true);

    }

    /// <summary>
    /// Eases the anchored position with SmoothStep over the duration. Time is clamped to the
    /// duration, so the last step lands exactly on the target. Once animSequenceDone is set, it
    /// stops yielding and finishes within the current frame.
    /// </summary>
    IEnumerator InterpolatePos (RectTransform item , Vector2 position, float duration)
    {
        Vector2 startPos = item.anchoredPosition;
        float time = 0;
        while (time < duration)
        {
            time = Mathf.Min(time + Time.deltaTime, duration);
            float pct = time / duration;
            item.anchoredPosition = Vector2.Lerp(startPos, position, Mathf.SmoothStep(0,1, pct));
            if (!animSequenceDone)
            {
                yield return null;
            }
        }
    }

    IEnumerator CountUpPlantEnergy(float addedPoints, GameDefinition gameDef)
    {
        // Energy per point is the inverse of points per gem, so with 100 points per gem each point
        // fills 0.01 of the meter.
        float gemsPerPoint = 1.0f / gameDef.pointsPerGem;

        float pointsLeft = addedPoints;

        float countUpTime = 1.0f;

        Vector3 gemSpawnPos = gemCountLabel.transform.position;

        float pointsPerMeter = gameDef.pointsPerGem;
        // The rate comes from BoardHandler for at most one meter's worth of points and
        // countUpTime, so each segment is counted on its own timing.
        float pointsTalliedPerSec = BoardHandler.CalcPointsTalliedPerSec(Mathf.Min(pointsPerMeter, addedPoints), countUpTime);

        if (pointsLeft > 0 && !animSequenceDone)
        {
            if (pointsLeft > 0)
            {
                pointParticles.Play();
            }

            AudioManager.Instance().Event_MeterCountUp();
        }


        // Assume we've adjusted our count to end at the right time
        while (pointsLeft > 0)
        {
            // Each frame takes the rate times the frame time, capped by what is left, so the loop
            // ends with pointsLeft at exactly zero.
            float pointsThisFrame = Mathf.Min(pointsLeft, pointsTalliedPerSec * Time.deltaTime);
            pointsLeft -= pointsThisFrame;

            float energyThisFrame = pointsThisFrame * gemsPerPoint;
            totalEnergy += energyThisFrame;
            // Worked example: starting at 0.6 with 250 points at 100 per gem, energy passes 1.0
            // three times, giving three gems and leaving about 0.1 on the meter. Each gem opens
            // the inventory screen, adds the reward item from the gem label's position and plays a
            // sound.
            if (totalEnergy > 1.0f)
            {
                gemsEarnedThisRound++;
                gemCountLabel.text = gemsEarnedThisRound.ToString();
                totalEnergy -= 1.0f;

                UIManager.Instance().ActivateMetaInventoryScreen();
                GardenGame.Instance().metaInventory.TryAddItem(gameDef.rewardItem, gemSpawnPos);
                AudioManager.Instance().Event_GemEarned();

                //Wait a bit before playing the sound of the next countup
                if (!animSequenceDone)
                {
                    yield return new WaitForSeconds(1.0f);
                }

                if (pointsLeft > 0 && !animSequenceDone)
                {
                    pointParticles.Play();
                    AudioManager.Instance().Event_MeterCountUp();
                }


                // After a gem, the rate is recomputed from the points still left, so a final
                // partial segment is counted at its own pace.
                pointsTalliedPerSec = BoardHandler.CalcPointsTalliedPerSec(Mathf.Min(pointsPerMeter, pointsLeft), countUpTime);
            }

            UpdateMeter(totalEnergy);

            if (!animSequenceDone)
            {
                yield return null;
            }
        }

        if (!animSequenceDone)
        {
            yield return new WaitForSeconds(0.15f);
        }
    }

    private void UpdateMeter(float pct)
    {
        // The meter is scaled along x only, so 0.5 shows it half full.
        energyMeter.transform.localScale = new Vector3(pct, 1, 1);
    }

    public void OnDisable()
    {

        // Blur is turned off only if a MetaWorldCamera instance is still found.
        if (MetaWorldCamera.Instance())
        {
            MetaWorldCamera.Instance().EnableBlur(false);
        }
    }
}
