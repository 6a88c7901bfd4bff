using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays tweens over game time: a transform's position (a new tween of a transform replaces its
/// running one) and the ambient light colours. Its runner object is made on first use.
/// </summary>
public class Tweens : MonoBehaviour
{
    public enum EasingMode
    {
        outQuad
    }

    /// <summary>
    /// How fast a thrown object falls, in units a second squared.
    /// </summary>
    private const float Gravity = 9.81f;

    private class Tween
    {
        public Transform target;
        public float start;
        public float time;
        public System.Action<float> apply;
        public System.Action complete;
    }

    private static Tweens s_runner;
    private readonly List<Tween> m_tweens = new List<Tween>();

    public static void PlayTweenAmbientColor(Color sky, Color equator, Color ground, float time, EasingMode easing)
    {
        Color fromSky = RenderSettings.ambientSkyColor;
        Color fromEquator = RenderSettings.ambientEquatorColor;
        Color fromGround = RenderSettings.ambientGroundColor;
        Play(null, time, t =>
        {
            RenderSettings.ambientSkyColor = Color.Lerp(fromSky, sky, Ease(easing, t));
            RenderSettings.ambientEquatorColor = Color.Lerp(fromEquator, equator, Ease(easing, t));
            RenderSettings.ambientGroundColor = Color.Lerp(fromGround, ground, Ease(easing, t));
        }, null);
    }

    public static void PlayTweenLocalPosition(Transform target, Vector3 localPosition, float time, EasingMode easing)
    {
        Vector3 from = target.localPosition;
        Play(target, time, t => target.localPosition = Vector3.Lerp(from, localPosition, Ease(easing, t)), null);
    }

    /// <summary>
    /// Moves target towards position, each axis eased on its own, while it falls; then calls
    /// onComplete.
    /// </summary>
    public static void PlayTweenPositionWithGravity(Transform target, Vector3 position, float time, EasingMode easingX, EasingMode easingY, EasingMode easingZ, System.Action onComplete)
    {
        Vector3 from = target.position;
        Play(target, time, t => target.position = new Vector3(
            Mathf.Lerp(from.x, position.x, Ease(easingX, t)),
            Mathf.Lerp(from.y, position.y, Ease(easingY, t)) - Gravity * (t * time) * (t * time) / 2,
            Mathf.Lerp(from.z, position.z, Ease(easingZ, t))), onComplete);
    }

    public static void StopTweens(Transform target)
    {
        if (s_runner != null)
            s_runner.m_tweens.RemoveAll(tween => tween.target == target);
    }

    private static void Play(Transform target, float time, System.Action<float> apply, System.Action complete)
    {
        if (s_runner == null)
            s_runner = new GameObject("Tweens").AddComponent<Tweens>();

        StopTweens(target);
        s_runner.m_tweens.Add(new Tween { target = target, start = Time.time, time = time, apply = apply, complete = complete });
    }

    /// <summary>
    /// outQuad: fast at first, slowing to the end.
    /// </summary>
    private static float Ease(EasingMode easing, float t)
    {
        return 1 - (1 - t) * (1 - t);
    }

    void Update()
    {
        foreach (Tween tween in m_tweens.ToArray())
        {
            float t = Mathf.Clamp01((Time.time - tween.start) / tween.time);
            tween.apply(t);
            if (t < 1)
                continue;

            m_tweens.Remove(tween);
            if (tween.complete != null)
                tween.complete();
        }
    }
}
