/*
 * At Start, logs the material's shader, replaces it with the shader found under the same name,
 * then assigns the material to the projector.
 */
using UnityEngine;
using System.Collections;

public class ShTest01 : MonoBehaviour {
	
	bool isInitialized;
	
	public Material myMat;
	
	public Projector proj;
	
	IEnumerator Start()
	{
		isInitialized = false;
		
		ReloadShaders();

		
		isInitialized = true;
		yield break;
	}

	void Update () {
	    if(!isInitialized)
		{
			return;
		}
	}
	
	
	
	
	public void ReloadShaders()
	{
		Debug.Log(myMat.shader);
		
		myMat.shader = Shader.Find(myMat.shader.name);
		proj.material = myMat;
	}
}
