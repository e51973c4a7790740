using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// One hand controller: reads its trigger and its pad from its hand device through the XR input,
/// holds its two trails and sends its haptic impulses. One on each controller of the HTC rig.
/// </summary>
public class ControllerManager : MonoBehaviour
{
    //Trail of the controller
    public TrailRenderer m_trailRenderer;
    //Trail drawn from the pain point
    public TrailRenderer m_trailRenderer_2;

    //Trigger held
    public bool m_pressed = false;
    //Trigger went down this frame
    public bool m_cliked = false;

    //Hand device read by this controller
    [SerializeField]
    XRNode m_node;
    //Controller of the other hand
    [SerializeField]
    ControllerManager m_other;
    //Duration of a haptic impulse
    [SerializeField]
    float m_haptic_time = 0.1f;

    //Pad held
    bool m_pad_pressed = false;
    //Pad went down this frame
    bool m_pad_down = false;

    /// <summary>
    /// Button read as the pad
    /// </summary>
    protected virtual InputFeatureUsage<bool> PadButton
    {
        get { return CommonUsages.primary2DAxisClick; }
    }

    void Update()
    {
        InputDevice device = InputDevices.GetDeviceAtXRNode(m_node);

        bool pressed;
        device.TryGetFeatureValue(CommonUsages.triggerButton, out pressed);
        m_cliked = pressed && !m_pressed;
        m_pressed = pressed;

        device.TryGetFeatureValue(PadButton, out pressed);
        m_pad_down = pressed && !m_pad_pressed;
        m_pad_pressed = pressed;
    }

    /// <summary>
    /// The pad went down this frame
    /// </summary>
    public bool GetPadPressDown()
    {
        return m_pad_down;
    }

    /// <summary>
    /// Index of the device read by this controller
    /// </summary>
    public int GetIndex()
    {
        return (int)m_node;
    }

    /// <summary>
    /// Read the device of index from now on. With swapOther, the other controller takes this one's
    /// old index first, so the two trade hands.
    /// </summary>
    public void SwapControllersIndex(int index, bool swapOther)
    {
        if (swapOther)
        {
            m_other.SwapControllersIndex(GetIndex(), false);
        }
        m_node = (XRNode)index;
    }

    /// <summary>
    /// One haptic impulse on the device
    /// </summary>
    public void HapticWhitTime()
    {
        InputDevices.GetDeviceAtXRNode(m_node).SendHapticImpulse(0, 1.0f, m_haptic_time);
    }
}
