namespace GurLoader.CommandLineOptions
{
    /// <summary>
    /// A parsed text command; Validate throws when its values can't be used.
    /// </summary>
    public interface ICommandLineOptions
    {
        Command CommandAction { get; }
        bool RegisteredUserAccount { get; }
        void Validate();
    }
}
