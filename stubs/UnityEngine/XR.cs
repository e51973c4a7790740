// Stand-in for the engine's XR input (UnityEngine.XR): each hand's device reads the usages that the
// start holds down; a haptic impulse prints one line.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public enum XRNode
    {
        LeftHand = 4,
        RightHand = 5
    }

    public struct InputFeatureUsage<T>
    {
        public InputFeatureUsage(string usageName)
        {
            name = usageName;
        }

        public string name { get; }
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> primary2DAxisClick = new InputFeatureUsage<bool>("Primary2DAxisClick");
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
    }

    public struct InputDevice
    {
        readonly XRNode m_node;

        internal InputDevice(XRNode node)
        {
            m_node = node;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value)
        {
            value = InputDevices.s_held.Contains((m_node, usage.name));
            return true;
        }

        public bool SendHapticImpulse(uint channel, float amplitude, float duration)
        {
            Console.WriteLine(m_node + " haptic impulse, amplitude " + amplitude + ", " + duration + " s");
            return true;
        }
    }

    public static class InputDevices
    {
        internal static readonly HashSet<(XRNode, string)> s_held = new HashSet<(XRNode, string)>();

        public static InputDevice GetDeviceAtXRNode(XRNode node)
        {
            return new InputDevice(node);
        }

        /// <summary>The start's hand: holds or releases a usage on a hand's device.</summary>
        public static void Hold(XRNode node, string usageName, bool held)
        {
            if (held)
                s_held.Add((node, usageName));
            else
                s_held.Remove((node, usageName));
        }
    }

    public static class XRSettings
    {
        /// <summary>Set by the start, as the engine's player takes it from its command line.</summary>
        public static string loadedDeviceName { get; set; } = "";
    }
}
