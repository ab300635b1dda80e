/*
 * Holds editor references to the UI group, the animation canvas and the animation camera, and runs
 * no logic of its own.
 */
using UnityEngine;

public class MenuPowerUpEvent : MonoBehaviour
{
    #region Main
    
    // UIがあるオブジェクト.
    [SerializeField]
    private GameObject mainGroupObj = default;

    // アニメーションがあるオブジェクト.
    [SerializeField]
    private GameObject animeCanvasObj = default;

    // アニメ用のカメラオブジェクト.
    [SerializeField]
    private GameObject backCameraObj = default;


	// Use this for initialization
	void Start ()
    {
	
	}

    #endregion
}
