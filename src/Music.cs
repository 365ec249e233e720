/*
 * Keeps one music player alive across scene loads, reachable through the static Instance, and
 * crossfades between two AudioSource channels. Play starts the new clip on the idle channel at
 * zero volume, exchanges the two channel references and runs SwitchMusicRoutine, which raises the
 * current channel to volume and lowers the other to zero before stopping it. A static mute flag,
 * loaded from saved preferences in Start and saved again by SoundOn and SoundOff, sets that volume
 * to 0 or 0.75, and one-shot sounds scale by the same value.
 */
using System.Collections;


using UnityEngine;

public class Music : MonoBehaviour
{
    public static Music Instance;

    public AudioSource currentChannel;
    public AudioSource nextChannel;

    protected AudioClip nextMusic;
    bool isLooped = true;
    bool isPlayingMusicAlready;

    public float fadeSpeed = 1f;
    public float secondChannelStartVolume = 0.3f;

    static bool isMuted;
    static float factor = 0.75f;

    public static float volume
    {
        get
        {
            // Both the fade target and one-shot sound volumes read this value.
            return isMuted ? 0 : factor;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        // Runs the resume logic once at creation, so the current channel is already playing or
        // paused before Start applies the mute setting.
        OnApplicationPause(false);
    }

    void Start()
    {
        isMuted = Model.CommonSettings.Get.GetPrefs().GetBool("mute");
        // AudioListener.pause halts all audio while muted, not only music.
        AudioListener.pause = isMuted;
    }

    void Update()
    {
        // While looping, a current channel that has stopped is restarted on every frame, unless
        // other music was detected on resume.
        if (isLooped && !isPlayingMusicAlready)
        {
            if ( !currentChannel.isPlaying)
                currentChannel.Play();
        }
    }

    public void SoundOn()
    {
        isMuted = false;
        AudioListener.pause = isMuted;
        currentChannel.volume = volume;
        Model.CommonSettings.Get.GetPrefs().SetBool("mute", isMuted);
        Model.CommonSettings.Get.Save();
    }

    public void SoundOff()
    {
        isMuted = true;
        AudioListener.pause = isMuted;
        currentChannel.volume = volume;
        Model.CommonSettings.Get.GetPrefs().SetBool("mute", isMuted);
        Model.CommonSettings.Get.Save();
    }   

    public bool IsMuted()
    {
        return isMuted;
    }

    public void Stop()
    {
        // Empties the idle channel and makes it current, so the fade raises a silent channel while
        // the playing one fades to zero and is stopped.
        nextMusic = null;
        nextChannel.volume = 0;
        nextChannel.clip = null;

        Utils.Swap<AudioSource>(ref nextChannel, ref currentChannel);

        StopAllCoroutines();
        StartCoroutine(SwitchMusicRoutine());
    }

    /// <summary>
    /// Plays melody. Old device versions of the game not playing melodies
    /// </summary>
    /// <param name="clip">clip for playing</param>
    /// <param name="isLooped">repeats melody?</param>
    /// <param name="time">time melody started from in seconds</param>
    public void Play(AudioClip clip, bool isLooped = false, float time = 0)
    {
        if (Utils.IsOldDevice())
            return;
        
        if (isPlayingMusicAlready)
            return;

        // isLooped is stored even when the request is then ignored below.
        this.isLooped = isLooped;

        // A clip that is already queued, or already playing on the current channel, is not
        // restarted.
        if (nextMusic == clip)
        {
            return;
        }

        if (currentChannel.clip == clip && currentChannel.isPlaying)
        {
            return;
        }

        if (nextMusic != null)
        {
            nextMusic = clip;
            return;
        }

        // The new clip starts on the idle channel at zero volume from the given time; after the
        // exchange it is current and fades in while the old one fades out. StopAllCoroutines
        // cancels a fade in progress so two routines never change the volumes at once.
        nextMusic = clip;
        nextChannel.clip = nextMusic;
        nextChannel.volume = 0;
        nextChannel.time = time;
        nextChannel.Play();
        nextMusic = null;

        Utils.Swap<AudioSource>(ref nextChannel, ref currentChannel);

        StopAllCoroutines();
        StartCoroutine(SwitchMusicRoutine());
    }

    protected void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            // With isMusicPlaying as shown returning false, resuming takes the Play branch and
            // Update keeps looping.
            isPlayingMusicAlready = isMusicPlaying();
            if (isPlayingMusicAlready)
            {
                // Stop music if iPod music is playing
                currentChannel.Pause();
                nextChannel.Pause();
            }
            else
            {
                currentChannel.Play();
            }
        }
    }

    public IEnumerator SwitchMusicRoutine()
    {
        // Each frame moves both volumes by fadeSpeed times deltaTime; with fadeSpeed 1 and volume
        // 0.75 the crossfade takes about 0.75 s, roughly 45 frames at 60 fps, and may overshoot
        // the target by one step.
        while (currentChannel.volume < volume || nextChannel.volume > 0)
        {
            currentChannel.volume += fadeSpeed * Time.deltaTime;
            nextChannel.volume -= fadeSpeed * Time.deltaTime;

            yield return null;
        }

        nextChannel.Stop();
    }


    public static  bool isMusicPlaying()
    {
        return  false;
    }
}
