/*
 * Scrolls a RawImage material's texture horizontally over time. Start caches the material and logs
 * the main texture's size. Update then advances the offset each frame and writes it to the "_Tex"
 * property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureScroll : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.RawImage image;


    Material _material;

    UnityEngine.Vector2 Offset;

    int textureWidth;  //テクスチャの横ピクセル数  
    int textureHeight; //テクスチャの縦ピクセル数 

    bool isInitialized;
    float speed;

    //初期化--------------------
    IEnumerator Start()
    {
        isInitialized = false;

        _material = image.material;

        UnityEngine.Texture texture = _material.mainTexture; //マテリアルからmainTextureを取得  

        textureWidth = texture.width;
        textureHeight = texture.height;
        Debug.Log(textureWidth + "/" + textureHeight);

        isInitialized = true;

        yield break;
    }
    //--------------------------

    //更新--------
    void Update()
    {
        if (isInitialized == false)
            return;

        // Uses unscaled time, so scrolling continues when Time.timeScale is zero. At 0.005 per
        // second, the offset wraps to 0 after about 200 seconds.
        speed += Time.unscaledDeltaTime * 0.005f;

        if (speed > 1.0f)
            speed = 0f;

        Offset.Set(speed, 0);
        _material.SetTextureOffset("_Tex", Offset);
    }
    //------------
}
