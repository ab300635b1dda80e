/*
 * Sets this camera up for a distortion pre-pass. At start, its render target becomes the global
 * texture _GrabTextureMobile and it renders with a replacement shader matched by RenderType. Each
 * frame it then copies field of view and aspect from FFOCamera.Cam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FFODistortionCamera : MonoBehaviour
{
    // static
    static Camera __Cam;

    bool isInitialized = false;


    /// <summary>
    /// The camera is cached in a static field, so every instance shares it.
    /// </summary>
    public Camera Cam
    {
        get
        {
            if(__Cam == null)
                __Cam = GetComponent<Camera>();

            return __Cam;
        }
    }
    
    IEnumerator Start()
    {
        isInitialized = false;
        
        Shader.SetGlobalTexture("_GrabTextureMobile", this.Cam.targetTexture);
        this.Cam.SetReplacementShader(Shader.Find("FFO_Custom/DistortionPreRender"), "RenderType");

        isInitialized = true;

        yield break;
    }

    void Update()
    {
        if(isInitialized == false)
            return;

        this.Cam.fieldOfView = FFOCamera.Cam.fieldOfView;
        this.Cam.aspect = FFOCamera.Cam.aspect;
    }
}
