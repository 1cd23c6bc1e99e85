/*
 * A PushButton that also carries references to two input and two output faders.
 */
namespace MixerControls
{
    public class StereoButton : PushButton
    {
        public InputFader LeftFader;
        public InputFader RightFader;
        public OutputFader TopFader;
        public OutputFader BottomFader;
    }
}
