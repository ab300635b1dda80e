/*
 * Cycles a renderer's shader through a list of shader names and shows the current name and the
 * next one in two text labels. Start shows entry 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShTest02 : MonoBehaviour {

	bool isInitialized;
	
	public Renderer Target;
	
	public Text CurrentText;
	
	public Text NextText;

	[SerializeField]
	public string[] Shaders;
	public int ShaderPointer;


	IEnumerator Start()
	{
		isInitialized = false;
		
		SetShader(0);


		isInitialized = true;
		yield break;
	}

	void Update () {
	    if(!isInitialized)
		{
			return;
		}

	}
	
	
	
	public void ChangeShader()
	{
	
		ShaderPointer++;
		// Wraps past the end: with 3 names, pointer 2 advances to 0.
		ShaderPointer %= Shaders.Length;
		
		SetShader(ShaderPointer);
	}
	
	public void SetShader(int num)
	{
		// Renderer.material gives this renderer its own material instance, so the shared material
		// asset is not changed.
		Material mat = Target.material;
		mat.shader = Shader.Find(Shaders[num]);
		CurrentText.text = Shaders[num];
		
		int nextIndex = num + 1;
		nextIndex %= Shaders.Length;
		
		NextText.text = "n:" + Shaders[nextIndex];
	}
}
