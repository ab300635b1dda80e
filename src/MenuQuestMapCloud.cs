/*
 * Spawns drifting cloud images over the map at random intervals and destroys them once they report
 * they have finished moving. While enabled, Update first drops finished clouds, then counts down
 * to the next spawn. The countdown pauses while MaxRandomObject clouds exist. Disabling destroys
 * every child of RandomObjectParent and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class MenuQuestMapCloud : MonoBehaviour
{
    [SerializeField]
    int MaxRandomObject;
    [SerializeField]
    GameObject RandomObjectParent;

    [SerializeField]
    List<RondomCloud> CloudTypeList = new List<RondomCloud>();

    [SerializeField]
    float NextOccurrenceTime;

    int RandomObjectRate;

    [SerializeField]
    List<RondomCloud> RondomObjectList = new List<RondomCloud>();

    /// <summary>
    /// Alpha range in percent. UnityEngine.Random.Range with ints excludes the maximum, so clouds
    /// get alpha from 0.50 to 0.80.
    /// </summary>
    Vector2 ProbabilityAlpha = new Vector2(50, 81);

    bool isInitialized = false;

    void OnEnable()
    {
        // Rate 1 makes every interval one second, since System.Random.Next(1, 1) returns 1.
        RandomObjectRate = 1;
        SetNextOccurrenceTime();
        isInitialized = true;
    }

    void OnDisable()
    {
        ClearRandomObject();
        isInitialized = false;
    }

    void Start()
    {
    }

    void Update()
    {
        if (!isInitialized)
            return;

        TerminateRandomObject();
        OccurrenceObject();
    }

    void OccurrenceObject()
    {
        if (MaxRandomObject <= RondomObjectList.Count)
            return;
        NextOccurrenceTime -= Time.deltaTime;
        if (NextOccurrenceTime <= 0f)
        {
            SetNextOccurrenceTime();
            CreateObject();
        }
    }

    void CreateObject()
    {
        // Picks a random prefab from CloudTypeList. Each prefab needs a RondomCloud and a RawImage
        // component.
        int index = UnityEngine.Random.Range(0, CloudTypeList.Count);
        float alpha = UnityEngine.Random.Range((int)ProbabilityAlpha.x, (int)ProbabilityAlpha.y);
        GameObject obj = FFO.Instantiate<GameObject>(CloudTypeList[index].gameObject);
        RondomCloud cloud = obj.GetComponent<RondomCloud>();
        Color temp = Color.white;
        temp.a = alpha * 0.01f;
        cloud.GetComponent<RawImage>().color = temp;
        obj.transform.SetParent(RandomObjectParent.transform, false);
        RondomObjectList.Add(cloud);

        if (!obj.activeSelf)
            obj.SetActive(true);
    }

    void SetNextOccurrenceTime()
    {
        System.Random randObj = new System.Random(Environment.TickCount);
        // Next excludes its upper bound, so the wait ranges from RandomObjectRate up to
        // 2*RandomObjectRate-2 whole seconds, overwriting any serialized value.
        NextOccurrenceTime = randObj.Next(RandomObjectRate, RandomObjectRate*2 - 1);
    }

    void TerminateRandomObject()
    {
        for(int i=0; i<RondomObjectList.Count; i++)
        {
            RondomCloud cloud = RondomObjectList[i];
            if(cloud.IsMoveTerminate)
            {
                Destroy(cloud.gameObject);
                RondomObjectList.Remove(cloud);
            }
        }
    }

    public void ClearRandomObject()
    {
        if (RandomObjectParent != null)
        {
            foreach (Transform obj in RandomObjectParent.transform)
            {
                Destroy(obj.gameObject);
            }
        }
        RondomObjectList.Clear();
    }

}
