/*
 * Renders a full-screen distortion post effect through a hidden shader, using pass 0 for per-frame
 * noise or pass 1 for erosion. CheckResources builds the material and uploads the noise textures
 * and erosion settings, and both OnRenderImage and UpdateOrientation call it whenever the material
 * is still null. Erosion fields changed later reach the shader only when CheckResources runs
 * again.
 */
using UnityEngine;
using jp.valnovan;

public class WarpDistortionEffect : PostEffectsBase
{
    public static readonly string DistShaderName = "Hidden/FFO/WarpDistortion";

    public enum EffectModes { Noise, Erosion }
    public EffectModes EffectMode = EffectModes.Noise;

    public float RandIntensity = 0.0f;

    [SerializeField] private Shader DistShader;
    private Material DistMat;

    [SerializeField] private Texture2D _PerlinNoise;
    [SerializeField] private Texture2D _WhiteNoise;
    public Texture2D PerlinNoise { get { return _PerlinNoise; } }
    public Texture2D WhiteNoise { get { return _WhiteNoise; } }

    [ColorUsage(false)] public Color ErosionColor;
    public float ErosionThresholdWidth = 0.1f;
    public Vector2 ErosionOffset;

    private static readonly string[] Keywords_Landscape = new string[] { "LANDSCAPE_ON" };
    private static readonly string[] Keywords_Portrait  = new string[] { "LANDSCAPE_OFF" };

    protected override bool CheckResources()
    {
        CheckSupport(false);

        DistShader = Shader.Find(DistShaderName);
        DistMat    = CreateMaterial(DistShader, DistMat);

        if (DistMat != null)
        {
            DistMat.SetTexture("_PerlinNoise", PerlinNoise);
            DistMat.SetTexture("_WhiteNoise", WhiteNoise);

            // Width goes in x and the offset in z and w, with y left at zero.
            DistMat.SetVector("_ErosionSettings", new Vector4(ErosionThresholdWidth, 0, ErosionOffset.x, ErosionOffset.y));

            DistMat.SetColor("_ErosionColor", ErosionColor);
        }

        // A false result tells callers to report the effect as unsupported and skip rendering.
        return (DistMat != null);
    }

    private void OnDisable()
    {
        if (DistMat != null)
        {
            Destroy(DistMat);
        }
    }

    private void OnRenderImage(RenderTexture _src, RenderTexture _dst)
    {
        // A destroyed material compares equal to null in Unity, so the first frame after OnDisable
        // rebuilds it here.
        if(DistMat == null && !CheckResources())
        {
            NotSupported();
            return;
        }

        if (EffectMode == EffectModes.Noise)
        {
            DistMat.SetFloat("_Intensity", RandIntensity);
            // A fresh Random.value in the range 0 to 1 each frame makes the noise pattern change
            // every frame.
            DistMat.SetFloat("_Seed", Random.value);

            Graphics.Blit(_src, _dst, DistMat, 0);
        }
        else
        {
            DistMat.SetFloat("_Intensity", RandIntensity);
            
            Graphics.Blit(_src, _dst, DistMat, 1);
        }
    }

    /********
     * For external call
     ********/

    public void UpdateOrientation()
    {
        if (DistMat == null && !CheckResources())
        {
            NotSupported();
            return; 
        }

        // This replaces the whole keyword list with exactly one of the two orientation variants.
        // Rendering never calls this method, so it must be called whenever the orientation
        // changes.
        DistMat.shaderKeywords = FFO.IsLandscapeMode ? Keywords_Landscape : Keywords_Portrait;
    }
}
