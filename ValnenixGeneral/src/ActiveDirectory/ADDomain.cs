/*
 * Holds a domain name alongside FQDN strings; only the name is exposed, and GetForestMembers
 * passes the other two empty.
 */
namespace Valnenix.General.ActiveDirectory
{
    public class ADDomain
    {
        private string myName;
        private string myFQDN;
        private string myForestFQDN;

        public ADDomain(string name, string fqdn, string forestFQDN)
        {
            myName = name;
            myFQDN = fqdn;
            myForestFQDN = forestFQDN;
        }

        public string Name { get { return (myName); } }
    }
}
