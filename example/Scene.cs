// The engine's part for the start: builds the test's scene from the scripts of src/, wires their
// serialized fields by reflection as the engine's scene loading would, and plays frames on commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

public class Scene
{
    //Texts of each row of the result panel
    static readonly string[] Values = { "value_r", "value_l", "value_r_pain", "value_l_pain" };

    public readonly AmplitudeManager Manager;
    public readonly ControllerManager Right, Left, RightOVR, LeftOVR;
    public readonly GameObject RigHTC, RigOVR, SwapButton;
    public readonly Slider Slider;
    public readonly AudioSource Voice;
    public readonly ApplyFullscreen Fullscreen;

    readonly Transform m_panel;
    readonly Dictionary<string, Transform> m_bones = new Dictionary<string, Transform>();

    /// <summary>
    /// Options: --vrmode NAME (default OpenVR), --tutorial, --maintain, --mic N.
    /// </summary>
    public Scene(params string[] args)
    {
        Engine.Reset();
        ApplyFullscreen._instance = null;

        string vrmode = "OpenVR";
        bool tutorial = false, maintain = false, settings = false;
        float mic = 0;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--vrmode": vrmode = args[++i]; break;
                case "--tutorial": tutorial = settings = true; break;
                case "--maintain": maintain = settings = true; break;
                case "--mic": mic = float.Parse(args[++i], CultureInfo.InvariantCulture); settings = true; break;
                default: throw new ArgumentException("unknown option: " + args[i]);
            }
        }
        XRSettings.loadedDeviceName = vrmode;

        Manager = Add<AmplitudeManager>("AmplitudeManager");
        Tutorial tutor = Manager.gameObject.AddComponent<Tutorial>();
        Voice = Manager.gameObject.AddComponent<AudioSource>();
        AudioClip[] voices = new AudioClip[9];
        for (int i = 0; i < voices.Length; i++)
            voices[i] = new AudioClip { name = "voice " + i }; // blank placeholder
        Wire(tutor, "m_audio_source", Voice);
        Wire(tutor, "m_voices", voices);

        RigHTC = Rig<ControllerManager>("CameraRig", "", out Right, out Left);
        RigOVR = Rig<ControllerManagerOVR>("OVRCameraRig", "_OVR", out RightOVR, out LeftOVR);
        RigOVR.SetActive(false);

        Transform bot = new GameObject("Bot").transform;
        foreach (string side in new[] { "r", "l" })
        {
            string full = side == "r" ? "right" : "left", upper = side.ToUpper();
            Wire(Manager, "m_" + full + "_bot_shoulder", m_bones["shoulder_" + side] = Child("shoulder_" + side, bot));
            Wire(Manager, "m_" + full + "_bot_forearm", m_bones["forearm_" + side] = Child("forearm_" + side, bot));
            Transform hand = Child("hand_" + side, bot);
            Wire(Manager, "m_" + upper + "_bot_hand", hand);
            Wire(Manager, "m_" + upper + "_bot_trail_renderer", Add<TrailRenderer>("Trail", hand));
            Wire(Manager, "m_" + upper + "_bot_trail_renderer_2", Add<TrailRenderer>("Trail pain", hand));
        }

        CharacterExample character = Add<CharacterExample>("Character");
        Wire(character, "m_animator", character.gameObject.AddComponent<Animator>());
        Wire(character, "m_amplitude_manager", Manager);
        Wire(Manager, "m_char_example", character);

        m_panel = new GameObject("Panel result").transform;
        for (int row = 0; row < 6; row++)
        {
            Transform line = Child("row " + row, m_panel);
            foreach (string value in Values)
                Add<Text>(value, line).text = "-";
        }
        Wire(Manager, "m_panel_result", m_panel);

        SwapButton = new GameObject("Button swap");
        Wire(Manager, "m_button_Swap", SwapButton);
        Slider = Add<Slider>("Slider mic");
        Wire(Manager, "m_label_mic", Add<Text>("Label mic", Slider.transform));

        Fullscreen = Add<ApplyFullscreen>("Fullscreen");
        Add<VRDeviceManager>("VRDeviceManager");
        if (settings)
        {
            Amplitude.CommunicationManager communication = Add<Amplitude.CommunicationManager>("CommunicationManager");
            Wire(communication, "m_tutorial", tutorial);
            Wire(communication, "m_maintain", maintain);
            Wire(communication, "m_mic_threshold", mic);
        }
    }

    /// <summary>
    /// Plays the commands, one a line: turn BONE X Y Z, hold SIDE USAGE, release SIDE USAGE,
    /// key NAME, frame [N].
    /// </summary>
    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "turn":
                    m_bones[words[1]].rotation = Quaternion.Euler(Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "hold":
                case "release":
                    InputDevices.Hold(words[1] == "R" ? XRNode.RightHand : XRNode.LeftHand, words[2], words[0] == "hold");
                    break;
                case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); break;
                case "frame":
                    for (int n = words.Length > 1 ? int.Parse(words[1]) : 1; n > 0; n--)
                        Engine.Frame(0.1f);
                    break;
                default: throw new FormatException("unknown command: " + line);
            }
        }
    }

    public string Result(int row, string value)
    {
        return m_panel.GetChild(row).Find(value).GetComponent<Text>().text;
    }

    public void PrintResults()
    {
        for (int row = 0; row < 6; row++)
            Console.WriteLine("row " + row + ": " + string.Join(" ", Array.ConvertAll(Values, v => v + "=" + Result(row, v))));
        Console.WriteLine("mic slider: " + Slider.value.ToString(CultureInfo.InvariantCulture));
    }

    GameObject Rig<T>(string name, string suffix, out ControllerManager right, out ControllerManager left) where T : ControllerManager, new()
    {
        GameObject rig = new GameObject(name);
        Wire(Manager, "m_cam_rig" + suffix, rig);
        Wire(Manager, "m_cam_eye" + suffix, Child("Camera (eye)", rig.transform).gameObject);
        right = Controller<T>("Controller (right)", rig, XRNode.RightHand, "m_CR" + suffix);
        left = Controller<T>("Controller (left)", rig, XRNode.LeftHand, "m_CL" + suffix);
        Wire(right, "m_other", left);
        Wire(left, "m_other", right);
        return rig;
    }

    T Controller<T>(string name, GameObject rig, XRNode node, string field) where T : ControllerManager, new()
    {
        T controller = Add<T>(name, rig.transform);
        controller.m_trailRenderer = Add<TrailRenderer>("Trail", controller.transform);
        controller.m_trailRenderer_2 = Add<TrailRenderer>("Trail pain", controller.transform);
        Wire(controller, "m_node", node);
        Wire(Manager, field, controller);
        return controller;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Child(name, parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Sets a serialized field, those of base classes too.
    /// </summary>
    static void Wire(object target, string field, object value)
    {
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
    }
}
