/*
 * Holds a quest, its user map ID and its difficulty.
 */
using UnityEngine;

public class QuestData
{
    public FFOAPI.Quest Quest;
    public int UserMapId;
    public MenuEnums.QUEST_DIFFICULTY Defficulty;
}
