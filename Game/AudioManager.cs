using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the looping background sound, fading it in.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    public static AudioManager GetInstance()
    {
        if(_instance == null)
            _instance = GameObject.FindObjectOfType<AudioManager>();
        return _instance;
    }

    [SerializeField] private AudioSource m_backgroundSource = null;

    /// <summary>
    /// Plays the clip at Resources path name, its volume rising to full over fade seconds.
    /// </summary>
    public void PlayBackgroundSound(string name, float fade)
    {
        m_backgroundSource.clip = Resources.Load<AudioClip>(name);
        m_backgroundSource.loop = true;
        m_backgroundSource.volume = 0f;
        m_backgroundSource.Play();
        StartCoroutine(FadeIn(fade));
    }

    private IEnumerator FadeIn(float fade)
    {
        for (float time = 0f; time < fade; time += Time.deltaTime)
        {
            m_backgroundSource.volume = time / fade;
            yield return null;
        }
        m_backgroundSource.volume = 1f;
    }
}
