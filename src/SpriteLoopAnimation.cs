/*
 * Cycles a UI Image through a sprite array at a fixed frame rate, measured from a start time in
 * scaled or unscaled time. Start records that time, and Update derives the current frame from the
 * elapsed time every frame. Reset and ActiveAnimation restart the cycle at the first sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpriteLoopAnimation : MonoBehaviour
{
    [SerializeField]
    private Image Image;

    [SerializeField]
    private Sprite[] Sprites;

    [SerializeField]
    private float FramePerSeconds;

    [SerializeField]
    private bool UsedTime;

    private float StartTime;

    private bool isInitialized = false;

    IEnumerator Start()
    {
        isInitialized = false;

        if (UsedTime)
        {
            StartTime = Time.time;
        }
        else {
            StartTime = Time.unscaledTime;
        }

        isInitialized = true;
        yield break;
    }


    void Update()
    {
        if (isInitialized == false) { return; }


        float timeSpan = 0;

        if (UsedTime)
        {
            timeSpan = Time.time - StartTime;
        }
        else {
            timeSpan = Time.unscaledTime - StartTime;
        }
        // Example: 10 frames per second after 1.25 s gives frame 12.5, truncated to 12, then
        // wrapped by the sprite count, so with 5 sprites index 2 shows.
        float frame = timeSpan / (1f / FramePerSeconds);
        Image.sprite = Sprites[(int)frame % Sprites.Length];
    }

    public void Reset()
    {
        if (UsedTime)
        {
            StartTime = Time.time;
        }
        else {
            StartTime = Time.unscaledTime;
        }
        Image.sprite = Sprites[0];
    }

    public void ActiveAnimation()
    {
        Reset();
        gameObject.SetActive(true);
    }

}
