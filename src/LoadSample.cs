using UnityEngine;

public class LoadSample : MonoBehaviour
{



	private void Start()
	{
		// Only logs once the scene has started; there is no loading here.
		Debug.LogWarning("########### LoadEnd :");

	}


	// Update is called once per frame
	void Update()
	{

	}
}
