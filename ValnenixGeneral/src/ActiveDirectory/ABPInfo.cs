namespace Valnenix.General.ActiveDirectory
{
    /// <summary>
    /// An Exchange address book policy: its name and the global address list it links to.
    /// </summary>
    public class ABPInfo
    {
        public ABPInfo(string name, ADGALObject galObject)
        {
            Name = name;
            GALObject = galObject;
        }

        public string Name { get; private set; }

        public ADGALObject GALObject { get; private set; }
    }
}
