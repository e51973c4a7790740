using UnityEngine;

namespace Amplitude
{
    /// <summary>
    /// Carries the settings chosen before the test into the test's scene.
    /// </summary>
    public class CommunicationManager : MonoBehaviour
    {
        //Tutorial on
        [SerializeField]
        bool m_tutorial;
        //Maintain mode on: a state lasts while a trigger is held
        [SerializeField]
        bool m_maintain;
        //Microphone sensitivity
        [SerializeField]
        float m_mic_threshold;

        public bool GetTutorial()
        {
            return m_tutorial;
        }

        public bool GetMaintain()
        {
            return m_maintain;
        }

        public float GetMicThreshold()
        {
            return m_mic_threshold;
        }
    }
}
