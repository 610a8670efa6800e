namespace CalAppPlatform
{
    /// <summary>
    /// Where debug messages go: Terminal is standard output.
    /// </summary>
    public enum UI_IO_DebugDevice
    {
        Terminal,
    }
}
