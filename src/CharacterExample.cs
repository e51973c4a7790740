using UnityEngine;

/// <summary>
/// Character that shows the user the movement of the current state, again each time its countdown
/// runs out, until the test ends.
/// </summary>
public class CharacterExample : MonoBehaviour
{
    [SerializeField]
    AmplitudeManager m_amplitude_manager;
    [SerializeField]
    Animator m_animator;
    //Delay between two demonstrations
    [SerializeField]
    float m_delay = 5.0f;
    //Demonstration of each state
    [SerializeField]
    string[] m_demonstrations = { "Direction", "Flexion", "Abduction", "Rotation", "MiddleInOut", "MiddleUpDown" };

    //Countdown before the next demonstration
    float m_timer = 0;

    void Update()
    {
        if (m_amplitude_manager.m_end)
        {
            return;
        }

        m_timer -= Time.deltaTime;
        if (m_timer <= 0)
        {
            m_animator.Play(m_demonstrations[m_amplitude_manager.m_currentState]);
            m_timer = m_delay;
        }
    }

    /// <summary>
    /// Empty the countdown, so the next frame shows the current state
    /// </summary>
    public void RestartTimer()
    {
        m_timer = 0;
    }
}
