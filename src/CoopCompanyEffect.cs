/*
 * Keeps a projector object on the current active player of a PlayerController and switches its
 * texture among the serialized textures. Update copies the player's position each frame once Start
 * has set the ready flag, and skips the update while the controller or its active player is null.
 * SetTextureID builds a fresh material from a shader found by name, which is cached statically and
 * shared by all instances, and assigns that material to the projector.
 */
using UnityEngine;
using System.Collections;

public class CoopCompanyEffect : MonoBehaviour {
	
	#region cache child
	private Transform __Trans;
	private GameObject __GObj;
	#endregion

	[SerializeField]
	private Projector _Proj;

	[SerializeField]
	private Texture2D[] _ProjectorTextures;
    [SerializeField]
    private PlayerController _PController;

    bool isInitialized = false;

    private static Shader _ProjShader;

	#region property
	Transform Trans
	{
		get
		{
			
			if(__Trans == null)
			{
				__Trans = transform;
			}
			
			return __Trans;
		}
	}
	public GameObject GObj
	{
		get
		{
			
			if(__GObj == null)
			{
				__GObj = gameObject;
			}
			
			return __GObj;
		}
	}

    public Projector Proj
    {
        get { return _Proj; }
    }

    public Texture2D[] ProjectorTextures
    {
        get { return _ProjectorTextures; }
    }

    public PlayerController PController
    {
        get { return _PController; }
    }

	#endregion

	// Use this for initialization
	IEnumerator Start () {

        isInitialized = false;

        isInitialized = true;

        yield break;
	}
	
	// Update is called once per frame
	void Update () {

        if (!isInitialized)
            return;

        if (PController != null && PController.CurrentActivePlayer != null)
            Trans.position = PController.CurrentActivePlayer.Trans.position;
	}

    public static Shader ProjShader
    {
        get
        {
            if (_ProjShader == null)
            {
                // Shader.Find returns null when the shader is not in the build, so the lookup
                // repeats on each access until it succeeds.
                _ProjShader = Shader.Find("FFO_Custom/Projector/16Anim");
            }

            return _ProjShader;
        }
    }

    /// <summary>
    /// テクスチャを変更する
    /// </summary>
    /// <param name="_id"></param>
    public void SetTextureID(int _id)
    {
        // Only IDs 0 to 2 are accepted, so _ProjectorTextures needs at least three entries. Any
        // other ID is ignored without a message.
        if (_id > 2 || _id < 0)
            return;
        Debug.Log("<color=00FFFF>Set Texture ID:" + _id + "</color>");
        Material mat = new Material(ProjShader);
        mat.mainTexture = ProjectorTextures[_id];
        Proj.material = mat;
    }

    /// <summary>
    /// テクスチャを変更する
    /// </summary>
    /// <param name="_id"></param>
    public IEnumerator SetTextureIDCR(int _id)
    {
        Debug.Log("<color=00FFFF>Set Texture ID_1:" + _id + "</color>");
        yield return new WaitForSeconds(1f);
    }
}
