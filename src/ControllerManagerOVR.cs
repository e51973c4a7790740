using UnityEngine.XR;

/// <summary>
/// Controller of the Oculus rig. Touch controllers have no pad: the primary button (A or X) stands
/// for it.
/// </summary>
public class ControllerManagerOVR : ControllerManager
{
    protected override InputFeatureUsage<bool> PadButton
    {
        get { return CommonUsages.primaryButton; }
    }
}
