/*
 * Coroutines that refresh how UI Text renders: one reassigns child Texts' materials to their
 * font's material, the other turns a single Text off for one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class FontReloader : MonoBehaviour
{
    [SerializeField]
    private bool RecursiveChildren;
    
    /** テキスト共通のマテリアル */
    private static Material SharedMat;

    private IEnumerator ReloadFontChildren()
    {
        var texts = GetComponentsInChildren<Text>(true);
        
        // Needs at least one Text under this object; the first one's font alone decides whether
        // any reload happens.
        var tex0 = texts[0];
        
        while (tex0.font == null)
        {
            //フォント読み込み待ち。
            yield return null;
        }
        
        if (tex0.font.name != "UDTypos512")
        {
            //リロード不要なフォントが使われているもだったら、中断する。
            yield break;
        }

        for (var i = 0;i < texts.Length;i++)
        {
            Debug.Log("Replace::" + texts[i].transform.parent.name + "/" + texts[i].transform.name);
            texts[i].material = texts[i].font.material;
        }
    }

    private IEnumerator ReloadFont()
    {
        var text = GetComponent<Text>();
        if (text == null)
        {
            yield break;
        }
        if (text.enabled)
        {
            bool prev = text.enabled;
            
            text.enabled = false;
            yield return null;
            text.enabled = true;
            
            // prev is always true in this branch, so the Text ends enabled.
            text.enabled = prev;
        }
    }
}
