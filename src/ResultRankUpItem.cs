/*
 * Rank-up row that exposes its name, previous level and next level as string properties, each
 * reading and writing the text of a serialized UI Text component.
 */
using UnityEngine;
using System.Collections;

public class ResultRankUpItem : MonoBehaviour
{

    private bool isInitialized = false;

    /// <summary>
    /// The Text fields must be assigned in the Inspector, because the properties use them without
    /// null checks.
    /// </summary>
    public string Name
    {
        get
        {
            return _Name.text;
        }
        set
        {
            _Name.text = value;
        }
    }
    [SerializeField]
    private UnityEngine.UI.Text _Name;
    public string PrevLevel
    {
        get
        {
            return _PrevLevel.text;
        }
        set
        {
            _PrevLevel.text = value;
        }
    }
    [SerializeField]
    private UnityEngine.UI.Text _PrevLevel;
    public string NextLevel
    {
        get
        {
            return _NextLevel.text;
        }
        set
        {
            _NextLevel.text = value;
        }
    }
    [SerializeField]
    private UnityEngine.UI.Text _NextLevel;
    // Use this for initialization
    IEnumerator Start()
    {
        this.isInitialized = false;

        this.isInitialized = true;
        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.isInitialized) { return; }
    }
}
