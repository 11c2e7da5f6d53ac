namespace Flow.Core
{
    /// <summary>
    /// Severity of a log entry
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// FlowLog prints the member name, so renaming one changes the log text.
        /// </summary>
        Info,
        Warning,
        Error
    }

}   //  end of namespace
