/*
 * Carries summary counts and a local timestamp for one saved game.
 */
using System;
using UnityEngine;

public class SavedGameMetaData
{
    public int biobits = 0;
    public int beastCount = 0;
    public int mutationCount = 0;
    public DateTime localTimeStamp;
}
