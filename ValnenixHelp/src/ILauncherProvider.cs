namespace Valnenix.Help.HelpProvider
{
    /// <summary>
    /// Opens a file in the program the system has for it.
    /// </summary>
    public interface ILauncherProvider
    {
        void Launch(string path);
    }
}
