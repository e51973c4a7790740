using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

// The engine's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AmplitudeTests
{
    // Starts a state with Return, measures one frame, stops it with Return and waits out the second after the stop.
    const string State = "key Return;frame 2;key Return;frame;frame 11;";

    static Scene Play(Scene scene, string commands)
    {
        scene.Run(new StringReader(commands.Replace(';', '\n')));
        return scene;
    }

    static string Repeat(string commands, int times)
    {
        return string.Concat(Enumerable.Repeat(commands, times));
    }

    [Fact]
    public void ClickModeMeasuresEachStateIntoItsRowUntilTheEnd()
    {
        Scene scene = Play(new Scene(), "frame 2;hold R TriggerButton;frame;release R TriggerButton;frame;"
            + "turn shoulder_r -9 0 0;turn shoulder_l 0 0 -9;frame;turn shoulder_r -18 0 0;turn shoulder_l 0 0 -18;frame;"
            + "key Return;frame;frame 11");
        Assert.Equal("18.00", scene.Result(0, "value_r"));
        Assert.Equal("18.00", scene.Result(0, "value_l"));

        Play(scene, Repeat(State, 5) + "key Return;frame");
        Assert.True(scene.Manager.m_end);
        Assert.Equal(6, scene.Manager.m_currentState);
        Assert.False(scene.Manager.m_inState);
    }

    [Fact]
    public void MaintainModeLastsWhileATriggerIsHeld()
    {
        Scene scene = Play(new Scene("--maintain"), "frame 2;hold R TriggerButton;hold L TriggerButton;frame;"
            + "turn shoulder_r -9 0 0;frame;release R TriggerButton;frame");
        Assert.True(scene.Manager.m_inState);

        Play(scene, "release L TriggerButton;frame");
        Assert.False(scene.Manager.m_inState);
        Assert.Equal("9.00", scene.Result(0, "value_r"));
    }

    [Fact]
    public void PadMarksPainOncePerSideAfterSomeAmplitude()
    {
        Scene scene = Play(new Scene(), "frame 2;key Return;frame;hold L Primary2DAxisClick;frame;release L Primary2DAxisClick;"
            + "turn shoulder_r -9 0 0;turn shoulder_l 0 0 -9;frame;turn shoulder_r -18 0 0;frame;"
            + "hold R Primary2DAxisClick;frame;release R Primary2DAxisClick;turn shoulder_r -27 0 0;frame;"
            + "hold R Primary2DAxisClick;frame");
        Assert.Null(scene.Right.m_trailRenderer.transform.parent);

        Play(scene, "key Return;frame");
        Assert.Equal("27.00", scene.Result(0, "value_r"));
        Assert.Equal("18.00", scene.Result(0, "value_r_pain"));
        Assert.Equal("9.00", scene.Result(0, "value_l"));
        Assert.Equal("0.00", scene.Result(0, "value_l_pain"));
        Assert.Same(scene.Right.transform, scene.Right.m_trailRenderer.transform.parent);
    }

    [Fact]
    public void TSwapsTheControllersDevices()
    {
        Scene scene = Play(new Scene(), "frame 2;key T;frame;hold L TriggerButton;frame");
        Assert.Equal((int)XRNode.LeftHand, scene.Manager.m_CR.GetIndex());
        Assert.Equal((int)XRNode.RightHand, scene.Manager.m_CL.GetIndex());
        Assert.True(scene.Right.m_pressed);
    }

    [Fact]
    public void OculusRunsTheOVRRigAndItsPrimaryButtonMarksPain()
    {
        Scene scene = Play(new Scene("--vrmode", "Oculus"), "frame 2");
        Assert.Same(scene.RightOVR, scene.Manager.m_CR);
        Assert.Same(scene.LeftOVR, scene.Manager.m_CL);
        Assert.False(scene.RigHTC.activeSelf);
        Assert.True(scene.RigOVR.activeSelf);
        Assert.False(scene.SwapButton.activeSelf);

        Play(scene, "key Return;frame;turn shoulder_r -9 0 0;frame;hold R PrimaryButton;frame;key Return;frame");
        Assert.Equal("9.00", scene.Result(0, "value_r_pain"));
    }

    [Fact]
    public void SettingsReachTheTest()
    {
        Scene scene = Play(new Scene("--tutorial", "--mic", "0.7"), "frame 10");
        Assert.Equal(0.7f, scene.Slider.value);
        Assert.Null(scene.Voice.clip);
        Play(scene, "frame 12");
        Assert.Equal("voice 3", scene.Voice.clip.name);

        scene = Play(new Scene(), "frame");
        Assert.Equal("voice 3", scene.Voice.clip.name);
        Play(scene, "frame;hold R TriggerButton;frame;release R TriggerButton;frame");
        Assert.True(scene.Manager.m_inState);
    }

    [Fact]
    public void VoiceAndCharacterFollowTheStates()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Play(new Scene(), "frame 2;" + Repeat(State, 6));
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] lines = output.ToString().Split('\n').Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] { "3", "2", "8", "5" },
            lines.Where(l => l.StartsWith("AmplitudeManager plays voice ")).Select(l => l.Split(' ').Last()));
        Assert.Equal(new[] { "Direction", "Direction", "Flexion", "Abduction", "Rotation", "MiddleInOut", "MiddleUpDown" },
            lines.Where(l => l.StartsWith("Character plays ")).Select(l => l.Split(' ').Last()));
    }

    [Fact]
    public void ASecondApplyFullscreenRemovesItself()
    {
        Scene scene = Play(new Scene(), "frame");
        ApplyFullscreen second = new GameObject("Fullscreen 2").AddComponent<ApplyFullscreen>();
        Assert.Null(second.gameObject.GetComponent<ApplyFullscreen>());
        Assert.Same(scene.Fullscreen, ApplyFullscreen._instance);
        Assert.Same(scene.Fullscreen, scene.Fullscreen.GetComponent<ApplyFullscreen>());
    }

    [Fact]
    public void ShoulderStatesUnwrapAboveTheDeadZoneAndRefuseJumps()
    {
        string turn = string.Concat(Enumerable.Range(1, 40).Select(k => "turn shoulder_l 0 0 " + -9 * k + ";frame;"));
        Scene scene = Play(new Scene(), "frame 2;key Return;frame;turn shoulder_r -30 0 0;" + turn + "key Return;frame");
        Assert.Equal("315.00", scene.Result(0, "value_l"));
        Assert.Equal("0.00", scene.Result(0, "value_r"));
    }

    [Fact]
    public void ForearmStatesTakeTheHeadingWithoutStepLimit()
    {
        Scene scene = Play(new Scene(), "frame 2;" + Repeat(State, 4)
            + "turn forearm_r 0 -120 0;turn forearm_l 90 60 0;" + State + "turn forearm_r 0 -100 0;" + State);
        Assert.Equal("240.00", scene.Result(4, "value_r"));
        Assert.Equal("0.00", scene.Result(4, "value_l"));
        Assert.Equal("100.00", scene.Result(5, "value_r"));
    }

    [Fact]
    public void InputIsIgnoredForASecondAfterAStop()
    {
        Scene scene = Play(new Scene(), "frame 2;key Return;frame;key Return;frame;frame 4;key Return;frame");
        Assert.False(scene.Manager.m_inState);
        Play(scene, "frame 6;key Return;frame");
        Assert.True(scene.Manager.m_inState);
    }
}
