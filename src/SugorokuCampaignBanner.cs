using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries no behaviour; only its presence as a component is used.
/// </summary>
public class SugorokuCampaignBanner : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
