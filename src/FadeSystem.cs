/*
 * Drives a full-screen Image between two alphas to fade the view out to a colour or back in from
 * it. Every Fade, FadeOut and FadeIn overload starts the same FadeCR coroutine through
 * CoroutineManager and returns it so callers can yield on it, with black as the default colour.
 * FadeCR and ForceFadeNow share _forceCount: a fade records it at start and stops touching the
 * image once ForceFadeNow has bumped it.
 */
using System;
using System.Collections;
using NORVIRIX;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class FadeSystem : MonoBehaviour
{
    [SerializeField] private Image _FadeImage;

    /// <summary>
    /// Generation number for fades; only ForceFadeNow increments it, which cancels every fade that
    /// captured an older value.
    /// </summary>
    private int _forceCount;

    private Image FadeImage
    {
        get
        {
            return _FadeImage;
        }
    }

    
    public Coroutine Fade(float _time, float _startAlpha, float _endAlpha, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(_startAlpha, _endAlpha, _time, Color.black, _callBack));
    }
    
    public Coroutine Fade(float _time, float _startAlpha, float _endAlpha, Color _fadeColor, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(_startAlpha, _endAlpha, _time, _fadeColor, _callBack));
    }

    public Coroutine FadeOut(float _time, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(0.0f, 1.0f, _time, Color.black, _callBack));
    }

    public Coroutine FadeOut(float _time, Color _fadeColor, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(0.0f, 1.0f, _time, _fadeColor, _callBack));
    }
    
    public Coroutine FadeIn(float _time, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(1.0f, 0.0f, _time, Color.black, _callBack));
    }

    public Coroutine FadeIn(float _time, Color _fadeColor, Action _callBack = null)
    {
        return CoroutineManager.StartCR(FadeCR(1.0f, 0.0f, _time, _fadeColor, _callBack));
    }

    private IEnumerator FadeCR(float _startAlpha, float _targetAlpha, float _time, Color _fadeColor, Action _callBack)
    {
        var _id = _forceCount;
        IsFading = true;
        FadeImage.enabled = true;
        FadeImage.color = _fadeColor;

        var _start = _fadeColor;
        _start.a = _startAlpha;

        var _target = _fadeColor;
        _target.a = _targetAlpha;

        // Each step writes the eased colour only while no force has happened, e.g. FadeOut(0.5f)
        // moves alpha from 0 to 1 over 0.5 with QuadOut easing while keeping the colour's RGB.
        yield return CoroutineManager.StartCR(NORVIRIX.Fade.FloatFade((_f) => { if (_id == _forceCount) FadeImage.color = NORVIRIX.Fade.Lerp(_start, _target, _f, Easing.QuadOut); }, _time, true));

        // A forced fade ends here, leaving the image as ForceFadeNow set it and skipping both the
        // IsFading reset and the callback.
        if (_id != _forceCount)
        {
            yield break;
        }

        // A fade ending at near-zero alpha hides the image so it stops drawing, while a fade to 1
        // leaves it covering the view.
        if (_targetAlpha < 0.001f)
        {
            FadeImage.enabled = false;
        }
        
        IsFading = false;

        if (_callBack != null)
        {
            _callBack();
        }
    }

    public bool IsFading { get; private set; }

    public void ForceFadeNow(bool _isFadeIn)
    {
        // StopAllCoroutines does not reach fades started through CoroutineManager; bumping
        // _forceCount makes them stop writing the colour and end without their callback.
        StopAllCoroutines();
        _forceCount++;

        if (_isFadeIn)
        {
            FadeImage.enabled = false;
            FadeImage.color = Color.clear;
        }
        else
        {
            FadeImage.enabled = true;
            FadeImage.color = Color.black;
        }

        IsFading = false;
    }
}
