/*
 * Draws a wave progress meter. Start places one marker per spawned alien along the meter, choosing
 * the marker prefab by the alien's encyclopedia group. A coroutine then truncates the meter to the
 * current wave progress every 0.3 seconds. Each update also moves a glow sprite to the meter's
 * scaled right edge. OnDestroy clears the flag that ends that loop at its next check.
 */
using UnityEngine;
using System.Collections;

public class WaveCounter : MonoBehaviour
{
    /// <summary>
    /// Update delay in seconds.
    /// </summary>
    private const float UpdateDelay = 0.3f;

    private const float OffsetZ = -6.0f;

    [SerializeField]
    private PackedSprite waveCounterMeterSprite;

    [SerializeField]
    private PackedSprite waveCounterGlowSprite;

    [SerializeField]
    private PackedSprite waveMarkerGorgPrefab;

    [SerializeField]
    private PackedSprite waveMarkerSundroidPrefab;

    [SerializeField]
    private PackedSprite waveMarkerBrainriderPrefab;

    /// <summary>
    /// The main game logic.
    /// </summary>
    private MainGameLogic gameLogic;

    /// <summary>
    /// If true then the routine will update.
    /// </summary>
    private bool doUpdate = true;
    
    /// <summary>
    /// Runs just before the first Update() call.
    /// </summary>
    void Start()
    {
        gameLogic = MainGameLogic.FindGameLogic();
        AddWaveMarkers();

        StartCoroutine(UpdateTexts());
    }

    /// <summary>
    /// Adds markers to wave counter meter to show waves on the wave counter meter.
    /// </summary>
    private void AddWaveMarkers()
    {
        // Each entry pairs a spawn time with the alien prefab it spawns.
        MainGameLogic.WaveletSpawnTime[] spawnTimes = gameLogic.CalculateWaveTimes();

        for (int i = 0; i < spawnTimes.Length; i++)
        {
            // This is the meter's full width in the parent's units, which is the base for every
            // marker offset.
            float maxWidth = (waveCounterMeterSprite.BottomRight.x - waveCounterMeterSprite.TopLeft.x) *
                             waveCounterMeterSprite.transform.localScale.x;

            PackedSprite marker = null;
            // Spawn entries without an alien prefab get no marker.
            if (spawnTimes[i].alienPrefab)
            {
                var card = Encyclopedia.ResolveCard(spawnTimes[i].alienPrefab.name);
                if (card.group == EncyclopediaCardInfo.CardGroup.Gorg)
                {
                    marker = (PackedSprite)Instantiate(waveMarkerGorgPrefab);
                }
                else if (card.group == EncyclopediaCardInfo.CardGroup.BrainRider)
                {
                    marker = (PackedSprite)Instantiate(waveMarkerBrainriderPrefab);
                }
                else //sundroid
                {
                    marker = (PackedSprite)Instantiate(waveMarkerSundroidPrefab);
                }

                marker.transform.parent = transform;
                // A time of 0 maps to -maxWidth/2 and a time of 1 to +maxWidth/2. For example,
                // with maxWidth 200 and time 0.25, x = 50 - 100 = -50.
                marker.transform.localPosition = new Vector3(maxWidth * spawnTimes[i].time- maxWidth/2 , 0.0f, OffsetZ);
            }
        }
    }

    /// <summary>
    /// Decomission texts.
    /// </summary>
    void OnDestroy()
    {
        doUpdate = false;
    }

    /// <summary>
    /// Periodically update text labels.
    /// </summary>
    /// <returns>Nothing.</returns>
    IEnumerator UpdateTexts()
    {
        // The position is copied once, so only x changes and the glow keeps its original y and z.
        Vector3 glowPosition = waveCounterGlowSprite.transform.localPosition;

        while (doUpdate)
        {
            waveCounterMeterSprite.TruncateRight(gameLogic.CurrentWaveProgress());
            
            // Read after truncation, so the glow follows the meter's current right edge.
            glowPosition.x = waveCounterMeterSprite.BottomRight.x*waveCounterMeterSprite.transform.localScale.x;
            waveCounterGlowSprite.transform.localPosition = glowPosition;

            yield return new WaitForSeconds(UpdateDelay);
        }
    }
}
