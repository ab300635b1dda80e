/*
 * Animates a pool of UI Images that grow and fade. StartAnim claims the first inactive image,
 * stamps its start time and sets it to MinScale. Update then grows each active image linearly to
 * MaxScale over ScaleTime and fades its alpha from AlphaTiming onward. At full size Update
 * deactivates the image, so StartAnim can reuse it. StartTime runs parallel to Images and is sized
 * in Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpriteScaleAnimation : MonoBehaviour
{
    [SerializeField]
    private Image[] Images;

    [SerializeField]
    public float ScaleTime;

    [SerializeField]
    public float MinScale;

    [SerializeField]
    public float MaxScale;

    [SerializeField]
    public float AlphaTiming;
    public float[] StartTime { get; set; }

    private bool isInitialized = false;

    IEnumerator Start()
    {
        isInitialized = false;
        int imageCount = Images.Length;
        StartTime = new float[imageCount];


        isInitialized = true;
        yield break;
    }


    void Update()
    {

        if (isInitialized == false) { return; }

        int TimeID = 0;
        foreach (Image image in Images)
        {
            if (image.gameObject.GetActive() == false)
            {
                // Skipped images still advance the index so StartTime stays aligned with Images.
                TimeID++;
                continue;
            }
            float elapsedTime = Time.unscaledTime - StartTime[TimeID];
            float t = elapsedTime / ScaleTime;
            float deltaScale = MaxScale - MinScale;
            float tmpScale = deltaScale * t + MinScale;

            float alphaStart = StartTime[TimeID] + AlphaTiming;
            float deltaAlhpaTime = Time.unscaledTime - alphaStart;
            // Example: ScaleTime 1, AlphaTiming 0.5, scales 1 to 2: at 0.75 s the scale is 1.75
            // and alphaT is 0.25 / 0.5, giving alpha 0.5.
            float alphaT = deltaAlhpaTime / (ScaleTime - AlphaTiming);
            if (alphaT < 0) { alphaT = 0; }
            if (alphaT > 1) { alphaT = 1; }

            float tmpAlpha = 1 - alphaT;
            Color col = image.color;
            col.a = tmpAlpha;

            if (tmpScale > MaxScale)
            {
                tmpScale = MaxScale;
            }

            Vector3 scale = new Vector3(tmpScale, tmpScale, 1f);
            image.rectTransform.localScale = scale;
            image.color = col;

            if (tmpScale >= MaxScale)
            {

                image.gameObject.SetActive(false);
            }
            TimeID++;
        }
    }

    public void StartAnim()
    {
        int TimeID = 0;
        foreach (Image image in Images)
        {
            if (image.gameObject.GetActive() == false)
            {
                image.gameObject.SetActive(true);
                StartTime[TimeID] = Time.unscaledTime;
                Vector3 scale = new Vector3(MinScale, MinScale, 1f);
                image.rectTransform.localScale = scale;
                // Only one image starts per call; when every image is already active, nothing
                // starts.
                break;
            }
            TimeID++;
        }
    }

}
