using Valnenix.CLM.SharedTypes.ApplicationIds;

namespace Valnenix.CLM.CLS
{
    /// <summary>
    /// Identifies the licensed client: which application asks, and its name and version as shown
    /// to the user. A default instance has ApplicationId.None and a null name.
    /// </summary>
    public class ClientIdentifier
    {
        public ApplicationId ApplicationId { get; set; }

        public string UndecoratedApplicationNameAndVersion { get; set; }
    }
}
