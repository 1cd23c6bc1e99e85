namespace MixerControls
{
    /// <summary>
    /// How a control follows the mouse: a click steps a toggle, a drag moves the others.
    /// </summary>
    public enum ControlAdjustType { Toggle, Vertical, Horizontal, Circular }

    /// <summary>
    /// The side of a stereo pair a partition belongs to.
    /// </summary>
    public enum eStereoChannel { None, Left, Right }
}
