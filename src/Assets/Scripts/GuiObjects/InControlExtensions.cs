/*
 * Adds threshold checks to one-axis InControl controls: comparing this frame's and last frame's
 * values to a cutoff detects a press, a release or a held state.
 */
using InControl;

/// <summary>
/// In control extensions.
/// </summary>
public static class InControlExtensions {
	public static bool WasPressedThreshold(this OneAxisInputControl control, float threshold)
	{
		// True only on the frame the value rises above the threshold; a value exactly equal to it
		// counts as not pressed.
		return control.Value > threshold && control.LastValue <= threshold;
	}
	
	public static bool WasReleasedThreshold(this OneAxisInputControl control, float threshold)
	{
		return control.Value <= threshold && control.LastValue > threshold;
	}

	public static bool IsPressedThreshold(this OneAxisInputControl control, float threshold)
	{
		return control.Value > threshold;
	}
}
