using UnityEngine;

/// <summary>
/// Plays sound effects through one AudioSource, kept across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    public AudioSource Source;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Plays once the AudioClip of that name from Resources.
    /// </summary>
    public static void PlaySfx(string name, float volume)
    {
        instance.Source.PlayOneShot(Resources.Load<AudioClip>(name), volume);
    }

    public static void PlaySfxClip(AudioClip clip)
    {
        instance.Source.PlayOneShot(clip);
    }
}
