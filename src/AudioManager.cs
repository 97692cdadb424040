/*
 * Plays game sounds in response to controller messages. Awake registers four message names and
 * loads an AudioCfg resource into a table of clips keyed by event type and ID, and GetAudioSource
 * lazily adds one AudioSource per event type to a child object. Button-click and event sounds duck
 * the background source to a tenth of the master volume. Update restores it once a countdown, set
 * to the length of the clip just played, runs out. Master volume is kept as a fraction set from a
 * 0–100 integer, and PlayAudioMessage and StopAudioMessage are the message bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Manager, ICommand
{
    private Dictionary<AudioEventType, Dictionary<int, AudioClip>> m_Audios = new Dictionary<AudioEventType, Dictionary<int, AudioClip>>();

    protected List<string> m_kMsgList;
    private float m_Volume = 1f;

    private GameObject m_AudioObject;
    private Dictionary<AudioEventType, AudioSource> m_AudioSource = new Dictionary<AudioEventType, AudioSource>();

    /// <summary>
    /// Set by LowerBGVolume; while true, Update counts m_WaitForBGVolumeUpper down by frame time
    /// and restores the background level once it drops below zero.
    /// </summary>
    private bool m_bWaitForBGVolumeUpper = false;
    private float m_WaitForBGVolumeUpper = 0;

    private void Awake()
    {
        m_kMsgList = new List<string>() { "AudioPlayButtonClick", "AudioPlayBackground", "AudioPlayEvent", "AudioPlayStop" };
        AppFacade.Instance.Controller.RegisterCommands(this, m_kMsgList.ToArray());
        InitFromData();
    }

    private void Update()
    {
        if (m_bWaitForBGVolumeUpper)
        {
            m_WaitForBGVolumeUpper -= Time.deltaTime;
            if (m_WaitForBGVolumeUpper < 0)
            {
                m_bWaitForBGVolumeUpper = false;
                UpperBGVolume();
            }
        }
    }

    //APP
    public void Pause()
    {
        // Only sources playing now are paused, but Resume unpauses every source.
        foreach (KeyValuePair<AudioEventType, AudioSource> kSource in m_AudioSource)
        {
            if (null != kSource.Value && kSource.Value.isPlaying)
            {
                kSource.Value.Pause();
            }
        }
    }

    //APP
    public void Resume()
    {
        foreach (KeyValuePair<AudioEventType, AudioSource> kSource in m_AudioSource)
        {
            if (null != kSource.Value)
            {
                kSource.Value.UnPause();
            }
        }
    }

    protected void InitFromData()
    {
        // GetAudioSource adds components to this object, so it must exist before any play or stop
        // message is handled: Awake makes it, before another object's Start can send one.
        m_AudioObject = new GameObject();
        m_AudioObject.transform.name = "AudioSources";
        m_AudioObject.transform.parent = this.transform;

        AudioCfg kCfg = AppFacade.Instance.ResMgr.Load("Audio/", "AudioCfg", typeof(AudioCfg), false) as AudioCfg;

        if (null != kCfg)
        {
            foreach (var kInfo in kCfg.AudioData)
            {
                Dictionary<int, AudioClip> kClips = null;
                m_Audios.TryGetValue(kInfo.Type, out kClips);
                if (kClips == null)
                {
                    kClips = new Dictionary<int, AudioClip>();
                    kClips.Add(kInfo.ID, kInfo.Clip);
                    m_Audios.Add(kInfo.Type, kClips);
                }
                else
                {
                    // When AudioCfg lists the same type and ID twice, the first clip wins.
                    if (!kClips.ContainsKey(kInfo.ID))
                    {
                        kClips.Add(kInfo.ID, kInfo.Clip);
                    }
                }
            }
        }
    }

    public virtual void OnMessage(IMessage kMsg)
    {
        // A body of the wrong type also becomes null through the as casts below, and the play or
        // stop method then returns without playing.
        if (kMsg == null || kMsg.Body == null)
        {
            return;
        }

        switch (kMsg.Name)
        {
            case "AudioPlayButtonClick":
                {
                    // Ducking runs before the body or clip is checked, so a click or event message
                    // whose clip is not found still lowers the background and arms the restore.
                    LowerBGVolume();
                    PlayButtonClickAudio(kMsg.Body as PlayAudioMessage);
                }
                break;
            case "AudioPlayBackground":
                {
                    Play(AudioEventType.BACK_GROUND, kMsg.Body as PlayAudioMessage);
                }
                break;
            case "AudioPlayEvent":
                {
                    LowerBGVolume();
                    PlayEventAudio(kMsg.Body as PlayAudioMessage);

                }
                break;
            case "AudioPlayStop":
                {
                    StopAudio(kMsg.Body as StopAudioMessage);

                }
                break;
            default:
                break;
        }
    }

    protected void PlayButtonClickAudio(PlayAudioMessage kMsg)
    {
        if (kMsg == null)
        {
            return;
        }

        AudioSource kSource = GetAudioSource(AudioEventType.BUTTON_CLICK);
        if (null == kSource)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio source component failed");
            return;
        }

        AudioClip kClip = GetAudioClip(AudioEventType.BUTTON_CLICK, kMsg.ID);
        if (null == kClip)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio clip failed ");
            return;
        }

        kSource.clip = kClip;
        kSource.volume = m_Volume;
        // Click sounds ignore the message's Volume and Loop and always play once at master volume.
        kSource.loop = false;
        kSource.Play();
        // The countdown is only set after a successful play; if the lookup fails, the older value
        // is reused, and if that is already below zero the level returns on the next frame.
        // Example: a 0.5 s click at master 0.8 drops the background to 0.08 and restores it to 0.8
        // about 0.5 s later.
        m_WaitForBGVolumeUpper = kClip.length;
    }
    protected void PlayEventAudio(PlayAudioMessage kMsg)
    {
        if (kMsg == null)
        {
            return;
        }

        AudioSource kSource = GetAudioSource(AudioEventType.EVENT);
        if (null == kSource)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio source component failed");
            return;
        }

        AudioClip kClip = GetAudioClip(AudioEventType.EVENT, kMsg.ID);
        if (null == kClip)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio clip failed ");
            return;
        }

        kSource.clip = kClip;
        // Volume is a percent of master: master 0.8 and Volume 50 give 0.4.
        kSource.volume = (m_Volume * kMsg.Volume / 100.0f);
        kSource.loop = kMsg.Loop;
        kSource.Play();
        m_WaitForBGVolumeUpper = kClip.length;
    }

    protected void Play(AudioEventType kType, PlayAudioMessage kMsg)
    {
        if (kMsg == null)
        {
            return;
        }

        AudioSource kSource = GetAudioSource(kType);
        if (null == kSource)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio source component failed");
            return;
        }

        AudioClip kClip = GetAudioClip(kType, kMsg.ID);
        if (null == kClip)
        {
            AppFacade.Instance.LogMgr.Log("Try to get audio clip failed ");
            return;
        }

        kSource.clip = kClip;
        kSource.volume = m_Volume * kMsg.Volume / 100.0f;
        kSource.loop = kMsg.Loop;
        kSource.Play();
        // For the background type this also resets the countdown, which only matters while a
        // restore is pending.
        m_WaitForBGVolumeUpper = kClip.length;
    }

    protected void StopAudio(StopAudioMessage kMsg)
    {
        if (kMsg == null)
        {
            return;
        }

        // Stopping a type that never played creates its source first; the stop acts on that whole
        // source, whatever clip it holds.
        AudioSource kSource = GetAudioSource(kMsg.EvtType);
        if (null != kSource)
        {
            kSource.Stop();
            kSource.clip = null;
        }
    }

    protected void UpperBGVolume()
    {
        AudioSource kSource = GetAudioSource(AudioEventType.BACK_GROUND);
        if (null != kSource)
        {
            if (kSource.isPlaying)
            {
                // Restores the full master level, not the Volume percent the background was
                // started with, and leaves a stopped background alone.
                kSource.volume = m_Volume;
            }
        }
    }

    protected void LowerBGVolume()
    {
        AudioSource kSource = GetAudioSource(AudioEventType.BACK_GROUND);
        if (null != kSource)
        {
            if (kSource.isPlaying)
            {
                kSource.volume = 0.1f * m_Volume;
            }
        }

        m_bWaitForBGVolumeUpper = true;
    }

    /// <summary>
    /// At most one source per type, so a new sound of a type cuts off whatever that source was
    /// playing.
    /// </summary>
    protected AudioSource GetAudioSource(AudioEventType kType)
    {
        AudioSource kSource = null;
        m_AudioSource.TryGetValue(kType, out kSource);
        if (null == kSource)
        {
            kSource = m_AudioObject.AddComponent<AudioSource>();

            if (null != kSource)
            {
                m_AudioSource.Add(kType, kSource);
            }
        }
        return kSource;
    }

    /// <summary>
    /// Returns null when the type or ID is not in the table; callers log that and skip playing.
    /// </summary>
    protected AudioClip GetAudioClip(AudioEventType kType, int iAudioID)
    {
        Dictionary<int, AudioClip> kList = null;
        m_Audios.TryGetValue(kType, out kList);
        if (kList == null)
            return null;
        AudioClip kClip = null;
        kList.TryGetValue(iAudioID, out kClip);
        return kClip;
    }

    protected void RemoveCommand(string strCmdName)
    {
        AppFacade.Instance.Controller.RemoveCommands(this, new string[] { strCmdName });
    }

    protected void RegisterCommand(string strCmdName)
    {
        AppFacade.Instance.Controller.RegisterCommands(this, new string[] { strCmdName });
    }

    public void SetVolume(int iVolume)
    {
        // No clamping: 75 gives 0.75; sources already playing keep their volume until set again.
        m_Volume = iVolume / 100.0f;
    }

    public int GetVolume()
    {
        // Truncates: 0.756 gives 75.
        return (int)(m_Volume * 100);
    }
}

public class PlayAudioMessage
{
    protected int m_iAudioID;
    protected int m_iVolume;
    protected bool m_bLoop;
    protected bool m_bDecreaseBGVolume;

    public PlayAudioMessage()
    {
        m_bLoop = false;
        m_bDecreaseBGVolume = false;
        // The default of 100 means full master volume in PlayEventAudio and Play.
        Volume = 100;
    }

    public int ID
    {
        get { return m_iAudioID; }
        set { m_iAudioID = value; }
    }
    public int Volume
    {
        get { return m_iVolume; }
        set { m_iVolume = value; }
    }
    public bool Loop
    {
        get { return m_bLoop; }
        set { m_bLoop = value; }
    }
    public bool DecreseBGVolume
    {
        get { return m_bDecreaseBGVolume; }
        set { m_bDecreaseBGVolume = value; }
    }
}

public class StopAudioMessage
{
    protected AudioEventType m_kAudioType;
    protected int m_iAudioID;

    public AudioEventType EvtType
    {
        get { return m_kAudioType; }
        set { m_kAudioType = value; }
    }
    public int ID
    {
        get { return m_iAudioID; }
        set { m_iAudioID = value; }
    }
}
