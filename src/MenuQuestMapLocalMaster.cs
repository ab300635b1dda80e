/*
 * Asset holding the quest map layout: areas with a map image name, size and quest points, each
 * point linking to others through NextIDList, plus groups of areas.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuQuestMapLocalMaster : ScriptableObject
{
    [System.Serializable]
    public class AreaData
    {
        public int AreaID;
        public Vector2 AreaIonPosition;
        public List<PointData> QuestList = new List<PointData>();
        /// <summary>
        /// MenuQuestMap loads no background when this is empty. Size becomes the scroll content
        /// size and sets the UV window, and a zero axis shows the whole texture.
        /// </summary>
        public string MapName = "0";
        public Vector2 Size = new Vector2(0f, 0f);
    }

    [System.Serializable]
    public class PointData
    {
        public int QuestID;
        public Vector2 Position;
        public List<int> NextIDList = new List<int>();
    }

    [System.Serializable]
    public class AreaGroup
    {
        public int AreaGroupId;
        public int[] AreaIds;
        public string AreaGroupImageName;
        public Vector2 AreaGroupPosition;
    }

    public List<AreaData> AreaList = new List<AreaData>();
    public List<AreaGroup> AreaGroupList = new List<AreaGroup>();


}
