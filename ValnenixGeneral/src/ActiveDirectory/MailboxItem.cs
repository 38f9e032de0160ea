/*
 * Holds fixed mailbox details passed to the constructor, together with a recipient type flag set.
 * The flags are tested with RecipientTypeTest, which checks that every bit of a given mask is set.
 * No other method reads the recipient type.
 */
using System;

namespace Valnenix.General.ActiveDirectory
{
    public class MailboxItem
    {
        
        private string myDisplayName;
        private Guid myGuid;
        private string myDistinguishedName;
        private string myUserSid;
        private string myUserPrincipalName;

        /// <summary>
        /// Each member other than None and AllUniqueRecipientTypes has its own value, so members
        /// can be OR-ed together into one mask.
        /// </summary>
        [Flags()]
        public enum RecipientType: ulong
        {
            AllUniqueRecipientTypes = 1099511627775ul,
	        ArbitrationMailbox = 8388608ul,
	        Computer = 4294967296ul,
	        Contact = 131072ul,
	        DisabledUser = 2097152ul,
	        DiscoveryMailbox = 536870912ul,
	        DynamicDistributionGroup = 2048ul,
	        EquipmentMailbox = 32ul,
	        LegacyMailbox = 8ul,
	        LinkedMailbox = 2ul,
	        LinkedUser = 33554432ul,
	        MailboxPlan = 16777216ul,
	        MailContact = 64ul,
	        MailForestContact = 32768ul,
	        MailNonUniversalGroup = 512ul,
	        MailUniversalDistributionGroup = 256ul,
	        MailUniversalSecurityGroup = 1024ul,
	        MailUser = 128ul,
	        MicrosoftExchange = 4194304ul,
	        MonitoringMailbox = 549755813888ul,
	        None = 0ul,
	        NonUniversalGroup = 1048576ul,
	        PublicFolder = 4096ul,
	        PublicFolderMailbox = 68719476736ul,
	        RemoteEquipmentMailbox = 17179869184ul,
	        RemoteRoomMailbox = 8589934592ul,
	        RemoteSharedMailbox = 34359738368ul,
	        RemoteTeamMailbox = 274877906944ul,
	        RemoteUserMailbox = 2147483648ul,
	        RoleGroup = 1073741824ul,
	        RoomList = 268435456ul,
	        RoomMailbox = 16ul,
	        SharedMailbox = 4ul,
	        SystemAttendantMailbox = 8192ul,
	        SystemMailbox = 16384ul,
	        TeamMailbox = 137438953472ul,
	        UniversalDistributionGroup = 262144ul,
	        UniversalSecurityGroup = 524288ul,
	        User = 65536ul,
	        UserMailbox = 1ul
        };

        private RecipientType myRecipientType;
        public MailboxItem(string displayName, Guid guid, string distinguishedName, string userSid, string userPrincipalName, ulong  recipientType)
        {
            // The raw ulong is cast with no check, so any bits the caller passes are kept, even
            // ones that match no member.
            myRecipientType = (RecipientType) recipientType;
            myDisplayName = displayName;
            myGuid = guid;
            myDistinguishedName = distinguishedName;
            myUserSid = userSid;
            myUserPrincipalName = userPrincipalName;
        }

        /// <summary>
        /// Returns the display name given to the constructor.
        /// </summary>
        public string NickName
        {
            get { return myDisplayName; }
        }

        public Guid Guid
        {
            get { return myGuid; }
        }

        public string UserSid
        {
            get { return myUserSid; }
        }

        public string UserPrincipalName
        {
            get { return myUserPrincipalName; }
        }

        public string DistinguishedName
        {
            get { return myDistinguishedName; }
        }

        /// <summary>
        /// Needs every bit of the mask to be set: for an item of UserMailbox (1) and SharedMailbox
        /// (4), testing 5 is true but testing 1 | 2 = 3 is false. Testing None (0) is always true,
        /// since anything masked with 0 equals 0.
        /// </summary>
        public bool RecipientTypeTest(RecipientType recipientType)
        {
            return (myRecipientType & recipientType) == recipientType;
        }

    }
}
