namespace MixerControls
{
    /// <summary>
    /// How a control follows the mouse: a drag moves it, or a click steps a toggle. Controls
    /// that set none (faders, labels) take the first, which never steps on a click.
    /// </summary>
    public enum ControlAdjustType { Vertical, Horizontal, Circular, Toggle }

    /// <summary>
    /// The side of a stereo pair a partition belongs to.
    /// </summary>
    public enum eStereoChannel { None, Left, Right }
}
