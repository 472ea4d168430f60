using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton that plays clips from SoundParameters through a fixed pool of AudioSources added to
/// its own GameObject.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Per-call options. unique skips the call if the same clip is already playing. fadeIn ramps
    /// from 0 up to volume over FADE_DURATION.
    /// </summary>
    public class Parameters
    {
        public bool loop = false;
        public bool unique = false;
        public bool fadeIn = false;
        public float pitch = 1f;
        public float volume = 1f;
    }

    /// <summary>
    /// Sound parameters.
    /// </summary>
    public SoundParameters m_parameters;

    /// <summary>
    /// Static singleton instance.
    /// </summary>
    public static SoundManager Instance;

    /// <summary>
    /// Number of maximum audio source created.
    /// </summary>
    public int m_nbMaxAudioSources = 4;

    /// <summary>
    /// PlayerPrefs key for sound properties.
    /// </summary>
    private const string PLAYER_PREF_SOUNDS = "SoundsEnabled";

    /// <summary>
    /// Duration of the fade in/out.
    /// </summary>
    private const float FADE_DURATION = 0.2f;

    /// <summary>
    /// Index of the next source that the plugin will use to play a sound.
    /// </summary>
    private int m_indexNextSource;

    /// <summary>
    /// Array of loaded clips.
    /// </summary>
    private AudioClip[] m_clips;

    /// <summary>
    /// All audio sources created and free to use.
    /// </summary>
    private List<AudioSource> m_sources = new List<AudioSource>();

    /// <summary>
    /// Whether sounds are enabled.
    /// </summary>
    private bool m_soundEnabled = true;

    /// <summary>
    /// Used when Play is given null parameters; Play never changes its fields.
    /// </summary>
    private Parameters defaultParameters = new Parameters();

    /// <summary>
    /// Number of maximum audio sources.
    /// Note : Creates the audio sources again for the new value.
    /// </summary>
    public int NbMaxAudioSources
    {
        get { return m_nbMaxAudioSources; }
        // Rebuilds the pool, since Play and Stop index m_sources using this count.
        set
        {
            m_nbMaxAudioSources = value;
            InitAudioSources();
        }
    }

    /// <summary>
    /// Sounds enabled.
    /// </summary>
    public bool SoundsEnabled
    {
        get { return m_soundEnabled; }
        set
        {
            // PlayerPrefs are written and sources muted only when the value actually changes.
            if (m_soundEnabled != value)
            {
                m_soundEnabled = value;
                PlayerPrefs.SetInt(SoundManager.PLAYER_PREF_SOUNDS, value ? 1 : 0);
                PlayerPrefs.Save();


                // Muting the sources also silences clips that are already playing.
                for (int i = 0; i < m_sources.Count; i++)
                {
                    m_sources[i].mute = !value;
                }
            }
        }
    }

    void Awake()
    {
        // Protect singleton.
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

        // Create and setup audio sources.
        InitAudioSources();

        // Load clips.
        m_clips = m_parameters.GetSources();

        // The stored choice, on by default; a stored 0 mutes every source.
        SoundsEnabled = PlayerPrefs.GetInt(SoundManager.PLAYER_PREF_SOUNDS, 1) == 1;
    }

    /// <summary>
    /// Initializes the audio sources.
    /// </summary>
    private void InitAudioSources()
    {
        foreach (AudioSource source in m_sources) Destroy(source);
        m_sources.Clear();
        m_indexNextSource = 0;

        for (int i = 0; i < m_nbMaxAudioSources; i++)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();

            m_sources.Add(audioSource);
        }
    }

    /// <summary>
    /// Gets the clip at the desired index.
    /// </summary>
    /// <returns>The clip.</returns>
    /// <param name="clipIndex">Clip index.</param>
    private AudioClip GetClip(int clipIndex)
    {
        if (m_clips.Length == 0)
        {
            Debug.LogError("SoundManager ::: SoundParameters not affected or empty. See Tools > Sounds for more details.");
            return null;
        }

        // An index past the end returns null without logging. The index must not be negative.
        if (clipIndex < m_clips.Length)
        {
            return m_clips[clipIndex];
        }

        return null;
    }

    /// <summary>
    /// An unknown index plays nothing.
    /// </summary>
    public void Play(int clipIndex, Parameters parameters = null)
    {
        AudioClip clip = GetClip(clipIndex);

        if (clip != null)
        {
            Play(clip, parameters);
        }
    }

    /// <summary>
    /// Plays the audio clip with parameters.
    /// </summary>
    /// <param name="clip">Clip.</param>
	private void Play(AudioClip clip, Parameters parameters = null)
    {
        // While sounds are disabled the call is dropped, not queued.
        if (!m_soundEnabled)
        {
            return;
        }

        AudioSource audioSource = m_sources[m_indexNextSource];

        if (audioSource.isPlaying)
        {
            int tempIndexNextSource = m_indexNextSource;

            // Scans from the next index with wrap-around; with 4 sources and next at 3 it checks
            // 3, 0, 1, 2. If all are busy, the scan ends back at the start and that source is cut
            // off and reused.
            for (int i = 0; i < m_nbMaxAudioSources; i++)
            {
                if (!m_sources[tempIndexNextSource].isPlaying)
                {
                    audioSource = m_sources[tempIndexNextSource];
                    break;
                }

                tempIndexNextSource = (tempIndexNextSource + 1) % m_nbMaxAudioSources;
            }

            m_indexNextSource = tempIndexNextSource;
        }

        if (audioSource != null)
        {
            if (parameters == null)
            {
                parameters = defaultParameters;
            }

            // The clip is skipped if any playing source already holds it.
            if (parameters.unique)
            {
                for (int i = 0; i < m_nbMaxAudioSources; i++)
                {
                    if (m_sources[i].clip == clip && m_sources[i].isPlaying)
                    {
                        return;
                    }
                }
            }

            // Apply the clip to the source.
            audioSource.clip = clip;

            audioSource.loop = parameters.loop;
            audioSource.volume = parameters.volume;
            audioSource.pitch = parameters.pitch;
            audioSource.Play();

            // The coroutine sets the volume to 0 in the same frame, then raises it linearly. With
            // volume 0.8, it reaches 0.4 after 0.1 s and 0.8 at 0.2 s.
            if (parameters.fadeIn)
            {
                StartCoroutine(StartWithFadeCoroutine(audioSource, FADE_DURATION));
            }
        }
    }

    /// <summary>
    /// Stop a playing audio clip by clip index.
    /// </summary>
    /// <param name="clipIndex">Clip index.</param>
    /// <param name="fade">If set to <c>true</c> fade.</param>
    public void Stop(int clipIndex, bool fade = false)
    {
        // While disabled nothing is stopped; the sources are muted instead.
        if (!m_soundEnabled)
        {
            return;
        }

        AudioClip clip = GetClip(clipIndex);

        if (clip != null)
        {
            // Stops every playing source that holds the clip, not only the first.
            for (int i = 0; i < m_nbMaxAudioSources; i++)
            {
                if (m_sources[i].clip == clip)
                {
                    if (m_sources[i].isPlaying)
                    {
                        if (fade)
                        {
                            StartCoroutine(StopWithFadeCoroutine(m_sources[i], FADE_DURATION));
                        }
                        else
                        {
                            m_sources[i].Stop();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stop coroutine for a fade out on stop.
    /// </summary>
    /// <returns>The with fade coroutine.</returns>
    /// <param name="source">Source.</param>
    /// <param name="duration">Duration.</param>
    private IEnumerator StopWithFadeCoroutine(AudioSource source, float duration)
    {
        // Uses scaled Time.time, so with Time.timeScale at 0 the fade does not advance.
        float time = Time.time;
        float elapsed = Time.time - time;

        float startVolume = source.volume;

        while (elapsed < duration)
        {
            elapsed = Time.time - time;

            // Linear fade-out: 0.1 s into a 0.2 s fade the volume is half its start value. The
            // lowered volume stays on the source until the next Play sets it.
            source.volume = startVolume * Mathf.Clamp01(1f - (elapsed / duration));

            yield return null;
        }

        source.Stop();
    }

    /// <summary>
    /// Plays coroutine for a fade in on start.
    /// </summary>
    /// <returns>The with fade coroutine.</returns>
    /// <param name="source">Source.</param>
    /// <param name="duration">Duration.</param>
    private IEnumerator StartWithFadeCoroutine(AudioSource source, float duration)
    {
        float time = Time.time;
        float elapsed = Time.time - time;

        float startVolume = source.volume;

        while (elapsed < duration)
        {
            elapsed = Time.time - time;

            source.volume = startVolume * Mathf.Clamp01(elapsed / duration);

            yield return null;
        }
    }
}
