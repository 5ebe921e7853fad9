/*
 * Hands out recorded digit-sequence clips for lengths two to seven, one Inspector-filled list per
 * length. Each request returns the next unused clip of that length, so repeated requests never
 * replay a clip until the counters are reset. Counters are built in Awake and rebuilt by
 * ResetAudioCounters before each run.
 */
using System.Collections.Generic;
using UnityEngine;

public class DigitSpanAudioLibrary : MonoBehaviour
{
    // Variaveis de instancia
    [SerializeField] private List<AudioClip> digitSpan_2;
    [SerializeField] private List<AudioClip> digitSpan_3;
    [SerializeField] private List<AudioClip> digitSpan_4;
    [SerializeField] private List<AudioClip> digitSpan_5;
    [SerializeField] private List<AudioClip> digitSpan_6;
    [SerializeField] private List<AudioClip> digitSpan_7;
    /// <summary>
    /// Maps a sequence length to the index of the next clip to take from that length's list.
    /// </summary>
    private Dictionary<int, int> retrievedAudiosCounter;

    public void ResetAudioCounters()
    {
        retrievedAudiosCounter = new Dictionary<int, int>()
        {
            { 2, 0 },
            { 3, 0 },
            { 4, 0 },
            { 5, 0 },
            { 6, 0 },
            { 7, 0 }
        };
    }

    public void Awake()
    {
        ResetAudioCounters();
    }

    /// <summary>
    /// Example: with fresh counters, two calls with 4 return digitSpan_4[0] and then
    /// digitSpan_4[1]. A length outside 2–7 returns null and moves no counter. Once a counter
    /// reaches its list's Count, the list indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public AudioClip GetAudioClip(int numDigits)
    {
        AudioClip selectedClip = null;

        switch (numDigits)
        {
            case 2:
                selectedClip = digitSpan_2[retrievedAudiosCounter[2]];
                retrievedAudiosCounter[2]++;
                break;
            case 3:
                selectedClip = digitSpan_3[retrievedAudiosCounter[3]];
                retrievedAudiosCounter[3]++;
                break;
            case 4:
                selectedClip = digitSpan_4[retrievedAudiosCounter[4]];
                retrievedAudiosCounter[4]++;
                break;
            case 5:
                selectedClip = digitSpan_5[retrievedAudiosCounter[5]];
                retrievedAudiosCounter[5]++;
                break;
            case 6:
                selectedClip = digitSpan_6[retrievedAudiosCounter[6]];
                retrievedAudiosCounter[6]++;
                break;
            case 7:
                selectedClip = digitSpan_7[retrievedAudiosCounter[7]];
                retrievedAudiosCounter[7]++;
                break;
        }

        return selectedClip;
    }
}
