/*
 * Popup whose Show passes true, ShowStyle.Scale and null to the inherited DispGenericDialog_Close,
 * while Start only sets a readiness flag.
 */
using UnityEngine;
using System.Collections;

public class GoToQuestConfirmationPopup : PopUpBase
{
    bool isInitialized;
    
	IEnumerator Start()
	{
        isInitialized = false;

        isInitialized = true;
        yield break;
    }
    
	void Update()
	{
        if (!isInitialized)
            return;
        
    }
    
	public void Show()
	{
        DispGenericDialog_Close( true, ShowStyle.Scale, null );
    }
    
}
