using System;
using System.Collections.Generic;
using UnityEngine;

public enum AudioEventType
{
    BACK_GROUND,
    BUTTON_CLICK,
    EVENT,
    PlayOneShot,
}

/// <summary>
/// The clips AudioManager plays, each by its type and ID (Resources/Audio/AudioCfg).
/// </summary>
public class AudioCfg : ScriptableObject
{
    public List<AudioInfo> AudioData = new List<AudioInfo>();

    [Serializable]
    public class AudioInfo
    {
        public AudioEventType Type;
        public int ID;
        public AudioClip Clip;
    }
}
