/*
 * Plays the game's music and sound effects from one scene object, which publishes itself through a
 * static instance set in Awake. Awake takes four AudioSource components from the same object in
 * order: the first plays music, the second plays unpitched one-shots, and the third and fourth
 * take turns playing pitched one-shots. The sound and music toggles are stored in fields whose
 * setters raise static events, and the music setter also pauses or resumes the music source. Music
 * changes run through coroutines that fade the volume over real time. These coroutines share the
 * _musicFadingIn flag, so a fade-out ends early and leaves the source playing while a fade-in is
 * running. Handlers subscribed in Awake choose music or sounds for tutorial, wave, game-over,
 * enemy-death and save-load events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public delegate void AudioSettingsEvent(bool newValue);
    /// <summary>
    /// Raised by the isSoundEnabled setter with the new value, even when that value equals the old
    /// one.
    /// </summary>
    public static AudioSettingsEvent onSoundEnabledChange;
    /// <summary>
    /// Raised by the isMusicEnabled setter after the music source has been paused or resumed.
    /// </summary>
    public static AudioSettingsEvent onMusicEnabledChange;

    /// <summary>
    /// Set by the latest Awake, with no check for an existing instance; the accessor returns null
    /// until some Awake has run.
    /// </summary>
    private static AudioManager _instance;

    // Used for recording enabled/disabled of these two types
    private bool _isSoundEnabled = false;
    /// <summary>
    /// Both start false, so until a setter turns them on no effect plays and PlayMusic only stores
    /// its clip settings.
    /// </summary>
    private bool _isMusicEnabled = false;

    [Header("Music")]
    public AudioClip battleMusic;
    public AudioClip mainMenuMusic;
    public AudioClip ambientMusic;
    public AudioClip bossMusic;
    public AudioClip victoryMusic;
    public AudioClip defeatMusic;

    /// <summary>
    /// True while FadeInMusicRoutine runs. FadeOutMusicRoutine reads it so it does not stop or
    /// silence a fade-in.
    /// </summary>
    private bool _musicFadingIn = false;

    [Header("UI")]
    public AudioClip uiSoundStandardClick;
    public AudioClip uiSoundUIClose;
    public AudioClip uiSoundError;
    public AudioClip uiSoundPauseGame;
    public AudioClip uiSoundQuitGame;
    public AudioClip uiSoundGetBiobits;
    public AudioClip uiSoundUpgradeMutation;
    public AudioClip uiSoundStartGame;
    public AudioClip uiSoundClickSerum;
    public AudioClip uiSoundBuySerum;
    public AudioClip uiSoundSelectMutation;
    public AudioClip uiSoundResumeGame;
    public AudioClip uiSoundChallengeComplete;
    public AudioClip uiSoundChallengeRankUp;
    public AudioClip uiSoundChallengeStar;
    public AudioClip uiSoundOpenCrate;
    public AudioClip uiSoundContinueCrate;
    public AudioClip uiSoundWarpCrate;

    [Header("Damage Sounds")]
    public List<AudioClip> genericEnemyHitClips;
    public AudioClip genericEnemyCritClip;
    public AudioClip genericWeaponHitClip;
    public AudioClip zeroDamageClip;
    public AudioClip poisonDeathClip;

    [Header("Misc Sounds")]
    public AudioClip beastPowerReady;
    public AudioClip alarmClip;
    public AudioClip lightningClip;
    public AudioClip explodeClip;
    public AudioClip missileClip;
    public AudioClip shieldClip;
    public AudioClip iceShatterClip;

    /// <summary>
    /// Pitch is a property of the source and applies to everything it is playing, so alternating
    /// two sources lets a pitched sound keep its pitch while the next one starts.
    /// </summary>
    private List<AudioSource> _effectSources;
    private AudioSource _musicSource;
    /// <summary>
    /// Pitch is never assigned on this source, so it keeps whatever pitch the component was
    /// configured with.
    /// </summary>
    private AudioSource _pitchFreeSource;
    /// <summary>
    /// Index of the next effect source to use, always kept in the range 0 to _effectSources.Count -
    /// 1.
    /// </summary>
    private int _effectSourceIndex;

    public AudioClip GetRandomEnemyHitClip()
    {
        return EpicRandom.GetRandomElementOfList(genericEnemyHitClips);
    }

    public static AudioManager instance { get { return _instance; } }

    #region ENABLE / DISABLE SOUND AND MUSIC

    // Shortcuts for sound and music
    public bool isSoundEnabled
    {
        get { return _isSoundEnabled; }
        set
        {
            // The value is stored before the event fires, so handlers that read isSoundEnabled see
            // the new value.
            _isSoundEnabled = value;

            if (onSoundEnabledChange != null)
            {
                onSoundEnabledChange(value);
            }
        }
    }
    public bool isMusicEnabled
    {
        get { return _isMusicEnabled; }
        set
        {
            _isMusicEnabled = value;

            // Play or Pause is called whatever the previous value was. Setting true therefore also
            // starts a clip that PlayMusic assigned while music was off.
            if (value)
            {
                ResumeMusic();
            }
            else
            {
                PauseMusic();
            }

            if (onMusicEnabledChange != null)
            {
                onMusicEnabledChange(value);
            }
        }
    }
    #endregion

    #region UNITY

    void Awake()
    {
        _instance = this;

        // Each subscription links a static event on another manager to one of the handlers near
        // the end of this class.
        WaveManager.onTutorialStart += HandleEvent_WaveManager_TutorialStart;
        WaveManager.onTutorialProgressChange += HandleEvent_WaveManager_TutorialProgressChange;
        WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;
        GameManager.onGameOver += HandleEvent_GameManager_GameOver;
        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        Enemy.onDeath += HandleEvent_Enemy_Death;

        // Precondition: at least four AudioSource components on this object, in the order music,
        // pitch-free, effect, effect. With fewer, the indexing below throws; any extra components
        // are ignored.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        _musicSource = audioSources[0];
        _pitchFreeSource = audioSources[1];
        _effectSourceIndex = 0;
        _effectSources = new List<AudioSource>()
        {
            audioSources[2],
            audioSources[3]
        };

        // Enable loop
        _musicSource.loop = true;
    }

    #endregion

    #region PLAY SOUND

    public void PlaySound(AudioClip clip)
    {
        // A null clip is dropped here before the private overload, which also checks for null.
        if (clip == null) return;

        // Fixed full volume and pitch, played on the unpitched source.
        PlaySound(clip, PlaybackType.PitchFree, 1.0f, 1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// The volume is picked between lowVol and hiVol. Passing equal bounds gives a fixed volume, as
    /// in PlayUISound's 0.8f, 0.8f.
    /// </summary>
    public void PlaySound(AudioClip clip, float lowVol, float hiVol)
    {
        if (clip == null) return;

        PlaySound(clip, PlaybackType.PitchFree, lowVol, hiVol, 1.0f, 1.0f);
    }

    /// <summary>
    /// This is the only overload that selects PlaybackType.Normal, so only calls with a pitch range
    /// go through the alternating effect sources.
    /// </summary>
    public void PlaySound(AudioClip clip, float lowVol, float hiVol, float lowPitch, float hiPitch)
    {
        if (clip == null) return;

        PlaySound(clip, PlaybackType.Normal, lowVol, hiVol, lowPitch, hiPitch);
    }

    public enum PlaybackType
    {
        PitchFree, Normal
    }
    
    void PlaySound(AudioClip clip, PlaybackType type, float lowVol, float hiVol, float lowPitch, float hiPitch)
    {
        // Don't play sound if sound is disabled
        if (!isSoundEnabled) return;

        if (clip == null) return;

        // Volume and pitch are both drawn on every call, even though the PitchFree branch ignores
        // the pitch.
        float randomVolume = EpicRandom.Range(lowVol, hiVol);
        float randomPitch = EpicRandom.Range(lowPitch, hiPitch);

        switch (type)
        {
            case PlaybackType.Normal:
                // When Normal sounds follow one another they use sources 0, 1, 0, 1, and so on.
                AudioSource source = _effectSources[_effectSourceIndex];
                if (source == null) return; // Just in case
                source.pitch = randomPitch;
                // This just plays the sound clip once without cutting off previous ones
                source.PlayOneShot(clip, randomVolume);
                // Worked example: with two sources and index 1, (1 + 1) % 2 = 0, so the next
                // pitched sound goes back to the first source.
                _effectSourceIndex = (_effectSourceIndex + 1) % _effectSources.Count;
                break;
            case PlaybackType.PitchFree:
                if (_pitchFreeSource == null) return; // Just in case
                // This just plays the sound clip once without cutting off previous ones
                _pitchFreeSource.PlayOneShot(clip, randomVolume);
                break;
        }
    }

    /// <summary>
    /// The values are not contiguous. None and any value without a case in PlayUISound reach the
    /// default branch and play nothing.
    /// </summary>
    public enum UISoundTypes
    {
        StandardClick = 0,
        UIClose = 1,
        Error = 2,
        PauseGame = 3,
        QuitGame = 4,
        GetBiobits = 7,
        None = 8,
        UpgradeMutation = 9,
        StartGame = 10,
        ClickSerum = 11,
        BuySerum = 12,
        SelectMutation = 16,
        ResumeGame = 17,
        ChallengeComplete = 18,
        ChallengeRankUp = 19,
        ChallengeStar = 20,
        OpenCrate = 21,
        ContinueCrate = 22,
        WarpCrate = 23
    }

    /// <summary>
    /// Maps each UI sound type to its clip with a fixed volume. ResumeGame is the only type sent
    /// through the pitched sources, with its pitch fixed at 0.9.
    /// </summary>
    public void PlayUISound(UISoundTypes soundType)
    {
        switch (soundType)
        {
            case UISoundTypes.StandardClick:
                PlaySound(uiSoundStandardClick, 0.8f, 0.8f);
                break;
            case UISoundTypes.UpgradeMutation:
                PlaySound(uiSoundUpgradeMutation);
                break;
            case UISoundTypes.UIClose:
                PlaySound(uiSoundUIClose, 0.8f, 0.8f);
                break;
            case UISoundTypes.Error:
                PlaySound(uiSoundError);
                break;
            case UISoundTypes.PauseGame:
                PlaySound(uiSoundPauseGame, 0.75f, 0.75f);
                break;
            case UISoundTypes.ResumeGame:
                PlaySound(uiSoundResumeGame, 0.6f, 0.6f, 0.9f, 0.9f);
                break;
            case UISoundTypes.StartGame:
                PlaySound(uiSoundStartGame);
                break;
            case UISoundTypes.QuitGame:
                PlaySound(uiSoundQuitGame);
                break;
            case UISoundTypes.GetBiobits:
                PlaySound(uiSoundGetBiobits);
                break;
            case UISoundTypes.ClickSerum:
                PlaySound(uiSoundClickSerum);
                break;
            case UISoundTypes.BuySerum:
                PlaySound(uiSoundBuySerum);
                break;
            case UISoundTypes.SelectMutation:
                PlaySound(uiSoundSelectMutation);
                break;
            case UISoundTypes.ChallengeComplete:
                PlaySound(uiSoundChallengeComplete);
                break;
            case UISoundTypes.ChallengeRankUp:
                PlaySound(uiSoundChallengeRankUp);
                break;
            case UISoundTypes.ChallengeStar:
                PlaySound(uiSoundChallengeStar);
                break;
            case UISoundTypes.OpenCrate:
                PlaySound(uiSoundOpenCrate, 0.9f, 0.9f);
                break;
            case UISoundTypes.ContinueCrate:
                PlaySound(uiSoundContinueCrate, 0.9f, 0.9f);
                break;
            case UISoundTypes.WarpCrate:
                PlaySound(uiSoundWarpCrate);
                break;
            default:
                break;
        }
    }

    #endregion

    #region PLAY MUSIC

    /// <summary>
    /// FadeInMusic returns at once if this clip is already playing, so repeated calls do not
    /// restart it.
    /// </summary>
    public void PlayAmbientMusic()
    {
        FadeInMusic(ambientMusic, 0.9f, 0.5f);
    }

    public void PlayMainMenuMusic()
    {
        FadeInMusic(mainMenuMusic, 0.8f, 1.5f);
    }

    public void PlayBattleMusic()
    {
        // The current music fades out over 2.2 seconds, then battle music starts looping at volume
        // 0.75.
        FadeOutMusicThenPlay(2.2f, battleMusic, true, 0.75f);
    }

    public void PlayBossMusic()
    {
        FadeOutMusicThenPlay(0.5f, bossMusic, true, 0.8f);
    }

    public void PlayDefeatMusic()
    {
        FadeOutMusicThenPlay(0.5f, defeatMusic, true, 1.00f);
    }

    public void PlayVictoryMusic()
    {
        // Victory is the only music queued without looping.
        FadeOutMusicThenPlay(0.5f, victoryMusic, false, 1.00f);
    }

    /// <summary>
    /// Clip, volume and loop are assigned before the enabled check, so turning music on later
    /// through isMusicEnabled plays this clip with these settings. A positive delay, in seconds,
    /// uses PlayDelayed.
    /// </summary>
    public void PlayMusic(AudioClip clip, float volume, bool loop, float delay = 0)
    {
        _musicSource.clip = clip;
        _musicSource.volume = volume;
        _musicSource.loop = loop;

        if (!isMusicEnabled) return;

        // Override previous music play
        _musicSource.Stop();

        if (delay > 0)
        {
            _musicSource.PlayDelayed(delay);
        }
        else
        {
            _musicSource.Play();
        }
    }

    void StopMusic()
    {
        _musicSource.Stop();
    }

    void PauseMusic()
    {
        _musicSource.Pause();
    }

    void ResumeMusic()
    {
        _musicSource.Play();
    }

    /// <summary>
    /// Returns immediately; the queued clip starts only when the coroutine finishes its fade.
    /// </summary>
    void FadeOutMusicThenPlay(float fadeOutSeconds = 0.5f, AudioClip queueClip = null, bool loopQueuedClip = true, float newVolume = 1.0f)
    {
        StartCoroutine(FadeOutMusicRoutine(fadeOutSeconds, queueClip, loopQueuedClip, newVolume));
    }

    public void FadeOutMusic(float fadeOutSeconds = 0.5f)
    {
        StartCoroutine(FadeOutMusicRoutine(fadeOutSeconds));
    }

    /// <summary>
    /// Lowers the volume linearly from its starting level to zero over fadeOutSeconds of real time.
    /// Example: starting at 0.75, at 1.1 s into a 2.2 s fade the volume is 0.75 - 0.75 * 1.1 / 2.2
    /// = 0.375. When music is disabled the loop is skipped and the source stops in the same frame.
    /// </summary>
    IEnumerator FadeOutMusicRoutine(float fadeOutSeconds, AudioClip queueClip = null, bool loopQueuedClip = true, float newVolume = 1.0f)
    {
        if (isMusicEnabled)
        {
            float startTime = Time.realtimeSinceStartup;

            float startVolume = _musicSource.volume;

            while (Time.realtimeSinceStartup - startTime < fadeOutSeconds)
            {
                // If a fade-in has started, the fade-out ends here; the source is not stopped, but
                // any queued clip is still passed to PlayMusic.
                if (_musicFadingIn) break;

                yield return null;

                // Max clamps the volume at 0 on the frame that passes fadeOutSeconds.
                _musicSource.volume = Mathf.Max(0.0f, startVolume - startVolume * (Time.realtimeSinceStartup - startTime) / fadeOutSeconds);
            }
        }

        // We just check after a frame to see if we need to stop
        // Do that because don't want to cut off any existing music fade ins
        if (!_musicFadingIn)
        {
            // Skipped while a fade-in runs, so a clip that is fading in keeps playing.
            _musicSource.Stop();
        }

        // Queue the music at the requested volume
        if (queueClip != null)
        {
            // PlayMusic sets the new volume, so the faded-down level does not carry over. With
            // music disabled, the clip is only stored.
            PlayMusic(queueClip, newVolume, loopQueuedClip);
        }
    }

    void FadeInMusic(AudioClip clip, float endVolume = 1, float fadeInSeconds = 1.0f)
    {
        // isPlaying is false for a paused source, so a paused source is restarted even when it
        // holds the same clip.
        if (_musicSource.isPlaying && _musicSource.clip == clip) return;

        // The clip starts at volume 0 and looping; the coroutine then raises the volume.
        PlayMusic(clip, 0, true);

        StartCoroutine(FadeInMusicRoutine(endVolume, fadeInSeconds));
    }

    // Private logic for fading music in (below)
    IEnumerator FadeInMusicRoutine(float endVolume, float fadeInSeconds)
    {
        // Set before the enabled check. When music is disabled, the flag is cleared in the same
        // frame because nothing yields.
        _musicFadingIn = true;

        // Only fade in if music is globally enabled
        if (isMusicEnabled)
        {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - startTime < fadeInSeconds)
            {
                yield return null;
                // Example: with endVolume 0.9 and fadeInSeconds 0.5, at 0.25 s the volume is 0.9 *
                // 0.25 / 0.5 = 0.45. Min caps the last frame at endVolume.
                _musicSource.volume = Mathf.Min(endVolume, endVolume * (Time.realtimeSinceStartup - startTime) / fadeInSeconds);
            }
        }

        // Make sure it ends at the target volume
        _musicSource.volume = endVolume;

        _musicFadingIn = false;
    }

    #endregion

    #region HANDLE WAVE EVENTS
    // These calls don't necessarily need to wait for the WaveManager event because they might
    // be tied to more specific events, such as cut scenes

    void HandleEvent_WaveManager_TutorialStart(int wave)
    {
        PlayAmbientMusic();
    }

    void HandleEvent_WaveManager_TutorialProgressChange(int deadEnemies)
    {
        // The alarm plays only when the count is exactly 4, not at any other count.
        if (deadEnemies == 4)
        {
            PlaySound(alarmClip);
        }
    }

    void HandleEvent_WaveManager_WaveStart(int wave)
    {
        // Only wave 1 starts battle music; later waves keep whatever is already playing.
        if (wave == 1)
        {
            PlayBattleMusic();
        }
    }

    #endregion

    #region HANDLE GAME MANAGER EVENTS

    void HandleEvent_GameManager_GameOver(bool didWin)
    {
        if (didWin)
        {
            PlayVictoryMusic();
        }
        else
        {
            PlayDefeatMusic();
        }
    }

    #endregion

    #region HANDLE ENEMY EVENTS

    void HandleEvent_Enemy_Death(DelegateParams.EnemyDeath deathParams)
    {
        // A null deathClip is dropped by PlaySound. Death sounds use a random volume of 0.5–0.7
        // and a random pitch of 0.6–1.25 on the alternating sources.
        PlaySound(deathParams.enemy.deathClip, 0.5f, 0.7f, 0.6f, 1.25f);
    }

    #endregion

    #region HANDLE SAVE / LOAD

    void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob blob)
    {
        // Assigned through the property setters, so the toggle events fire and the music is paused
        // or resumed.
        isSoundEnabled = blob.isSoundEnabled;
        isMusicEnabled = blob.isMusicEnabled;
    }

    #endregion
}
