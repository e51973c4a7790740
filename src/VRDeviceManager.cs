using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Tells which VR device the engine has loaded.
/// </summary>
public class VRDeviceManager : MonoBehaviour
{
    /// <summary>
    /// "Oculus" or "OpenVR"
    /// </summary>
    public static string GetDeviceName()
    {
        return XRSettings.loadedDeviceName;
    }
}
