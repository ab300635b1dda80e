/*
 * Shows a rectangle, circle or fan shape through a Projector. Each Set method picks the shape by
 * assigning Mode, whose setter swaps the material's shader keywords, then calls the matching
 * Update method. The Update method sizes the projector and writes the shape into the _Params
 * vector, so it can be called alone to resize without touching keywords. InitMaterial gives the
 * projector a material of its own, so later writes do not change the one it started with.
 */
using UnityEngine;


public class PrecognitionProjector : MonoBehaviour
{
    [SerializeField]
    private Projector _Proj;

    public Projector Proj {get{ return _Proj;}}

    private Modes _Mode;

    public Modes Mode
    {
        get { return _Mode; }
        set { _Mode = value;  ApplyMode(); }
    }

    public enum Modes {
        Rect,
        Circle,
        Fan,
    }

    void ApplyMode()
    {
        Material mat = Proj.material;

        // Assigning shaderKeywords replaces the whole list, so exactly one of the three keywords
        // is enabled; unknown values fall back to the rect keyword.
        switch (_Mode)
        {
            case Modes.Circle:
                mat.shaderKeywords = new string[] { "MODE_CIRCLE" };
                break;
            case Modes.Fan:
                mat.shaderKeywords = new string[] { "MODE_FAN" };
                break;
            case Modes.Rect:
            default:
                mat.shaderKeywords = new string[] { "MODE_RECT" };
                break;
        }
    }

    public void InitMaterial()
    {
        // The new material copies only the shader, so its properties start at the shader's
        // defaults, not at the old material's values.
        Material mat = new Material(Proj.material.shader);
        Proj.material = mat;
    }

    public void SetRect(Rect _rect)
    {
        Mode = Modes.Rect;
        UpdateRect(_rect);
    }

    public void UpdateRect(Rect _rect)
    {
        // Example: a 4 by 2 rect gives orthographicSize 1 and aspectRatio 2; the 0.01 floor keeps
        // a zero height from dividing by zero.
        Proj.transform.localPosition = new Vector3(_rect.x, _rect.y, 0);
        Proj.orthographicSize = _rect.height / 2;
        Proj.aspectRatio = _rect.width / Mathf.Max(0.01f, _rect.height);

        Material mat = Proj.material;
        mat.SetVector("_Params", new Vector4(_rect.width, _rect.height, 0, 0));
    }

    public void SetCircle(float _radius, float _aspectRatio)
    {
        Mode = Modes.Circle;
        UpdateCircle(_radius, _aspectRatio);
    }

    public void UpdateCircle(float _radius, float _aspectRatio)
    {
        Proj.transform.localPosition = Vector3.zero;
        // orthographicSize is half the projected height, so the projector covers four radii
        // vertically; _Params.x carries the radius.
        Proj.orthographicSize = _radius * 2;
        Proj.aspectRatio = _aspectRatio;

        Material mat = Proj.material;
        mat.SetVector("_Params", new Vector4(_radius, 0, 0, 0));
    }

    public void SetEllipse(float _radius, float _aspectRatio)
    {
        Mode = Modes.Circle;
        UpdateEllipse(_radius, _aspectRatio);
    }

    public void UpdateEllipse(float _radius, float _aspectRatio)
    {
        Proj.transform.localPosition = Vector3.zero;
        Proj.orthographicSize = _radius * 2;
        Proj.aspectRatio = _aspectRatio;

        Material mat = Proj.material;
        mat.SetVector("_Params", new Vector4(_radius, 0, 0, 0));
    }

    public void SetFan(float _radius, float _angle)
    {
        Mode = Modes.Fan;
        UpdateFan(_radius, _angle);
    }

    public void UpdateFan(float _radius, float _angle)
    {
        Proj.transform.localPosition = Vector3.zero;
        Proj.orthographicSize = _radius * 2;
        Proj.aspectRatio = 1;

        Material mat = Proj.material;
        // Example: a 90 degree fan gives a half angle of about 0.785 radians, so _Params holds the
        // radius, about 0.707 and about 0.707.
        float halfRadian = Mathf.Deg2Rad * _angle / 2;  // 半分ごとに切ればよい
        mat.SetVector("_Params", new Vector4(_radius, Mathf.Cos(halfRadian), Mathf.Sin(halfRadian), 0));
    }

    public void SetColor(Color _c)
    {
        Material mat = Proj.material;
        mat.SetColor("_Color", _c);
    }

    public void SetAdditiveColor(Color _c)
    {
        Material mat = Proj.material;
        mat.SetColor("_AddColor", _c);
    }
}// end of class PrecognitionProjector
