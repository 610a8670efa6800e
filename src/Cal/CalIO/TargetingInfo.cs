namespace Cal.CalIO
{
    /// <summary>
    /// The display and the range it is driven in, for setting up a LUT for a profile.
    /// </summary>
    public class TargetingInfo
    {
        public TargetingInfo(DisplayCharacterization display, bool is8Bit, bool isVideoLevels, OptionsMaster options)
        {
            this.Display = display;
            this.Is8Bit = is8Bit;
            this.IsVideoLevels = isVideoLevels;
            this.Options = options;
        }

        public DisplayCharacterization Display { get; private set; }
        public bool Is8Bit { get; private set; }
        public bool IsVideoLevels { get; private set; }
        public OptionsMaster Options { get; private set; }
    }
}
