using UnityEngine;

/// <summary>
/// Voice lines that guide the user through the test.
/// </summary>
public class Tutorial : MonoBehaviour
{
    //Source of the voice
    [SerializeField]
    AudioSource m_audio_source;
    //Voice lines, by index
    [SerializeField]
    AudioClip[] m_voices;

    /// <summary>
    /// Play the voice line of index
    /// </summary>
    public void StartTalking(int index)
    {
        m_audio_source.clip = m_voices[index];
        m_audio_source.Play();
    }
}
