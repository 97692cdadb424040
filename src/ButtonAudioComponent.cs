/*
 * Sends the serialized audio ID as a message with the "AudioPlayButtonClick" command when the UI
 * element is left-clicked with the PlayOneShot event type.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAudioComponent : UIBehaviour, IPointerClickHandler
{
    [SerializeField]
    private AudioEventType m_EventType;

    [SerializeField]
    private int m_AudioID;

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Right and middle clicks return early with no sound.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }      

        if(m_EventType == AudioEventType.PlayOneShot)
        {
            PlayAudioMessage message = new PlayAudioMessage();
            message.ID = m_AudioID;
            AppFacade.Instance.SendCommand("AudioPlayButtonClick", message);
        }
    }
}
