/*
 * Tests two helper areas: the Active Directory helpers, and the organiser that gives each control
 * text an ampersand mnemonic key. The directory tests first put an address book policy list into
 * ADCache under "GetAddressBookPolicyInfoList", and only then build ADItem objects. The organiser
 * tests share one AcceleratorOrganiser across several controls, so keys already taken shape the
 * results of later calls.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Valnenix.General;
using Valnenix.General.ActiveDirectory;
using Xunit;

namespace Valnenix.Tests.General
{
    public class ActiveDirectoryTests
    {
        [Fact]
        public void DomainToDCPath_TurnsEachLabelIntoADcComponent()
        {
            // Each dot-separated label becomes one DC component, in the same order; a name with a
            // single label yields a single component.
            Assert.Equal("DC=corp,DC=example,DC=com", ADCoreProvider.DomainToDCPath("corp.example.com"));
            Assert.Equal("DC=local", ADCoreProvider.DomainToDCPath("local"));
        }

        [Fact]
        public void ADItem_ComparesBySidWithAnyAsWildcard_WhenPolicyListIsCached()
        {
            // With the policy list already in the cache, building an item asks no directory.
            ADCache.PutCachedObject("GetAddressBookPolicyInfoList", new List<ABPInfo>());

            ADItem alice = new ADItem("alice", "alice@corp", "corp", "S-1-5-21-1", null, "CN=alice,CN=Users,DC=corp", ADItem.ADType.User, null);
            ADItem alice2 = new ADItem("alice", "alice@corp", "corp", "S-1-5-21-1", null, "CN=alice,CN=Users,DC=corp", ADItem.ADType.User, null);
            ADItem bob = new ADItem("bob", "bob@corp", "corp", "S-1-5-21-2", null, "CN=bob,CN=Users,DC=corp", ADItem.ADType.User, null);
            // Built from a name alone, this item is expected to equal bob below even though bob
            // carries a SID.
            ADItem any = new ADItem("Everyone");

            Assert.True(alice == alice2);
            Assert.False(alice == bob);
            Assert.True(any == bob);
            Assert.True(alice != null);
            // The cast makes the compiler pick ADItem's != operator. Two nulls must compare as
            // equal under it, so the result is false.
            Assert.False(null != (ADItem)null);
        }

        [Fact]
        public void GetADItemFromSID_AnswersFromTheCache_AndASearchWithoutADirectoryReportsItsError()
        {
            ADCache.PutCachedObject("GetAddressBookPolicyInfoList", new List<ABPInfo>());
            ADItem carol = new ADItem("carol", "carol@corp", "corp", "S-1-5-21-3", null, "CN=carol,CN=Users,DC=corp", ADItem.ADType.User, null);
            // The cache is keyed by the SID string, and Assert.Same below expects this exact
            // instance back.
            ADCache.PutCachedObject("S-1-5-21-3", carol);

            string error;
            Assert.Same(carol, ADCoreProvider.GetADItemFromSID("S-1-5-21-3", out error));
            Assert.Null(error);

            // No directory answers on this machine: the search returns nothing and says why.
            List<ADItem> found = ADCoreProvider.GetUsersAndOrGroupsInDomain(true, false, "carol", false, null, false, out error);
            Assert.Empty(found);
            Assert.False(string.IsNullOrEmpty(error));
        }
    }

    public class AcceleratorOrganiserTests
    {
        [Fact]
        public void SetAcceleratedStringForControlText_GivesEachControlItsOwnKey()
        {
            AcceleratorOrganiser ao = new AcceleratorOrganiser();
            Label first = new Label(), second = new Label(), third = new Label();
            // Trace: "Apply" takes A. "Add" then cannot reuse A and takes d. "AB" skips the used A
            // and takes B.
            ao.SetAcceleratedStringForControlText(first, "Apply");
            ao.SetAcceleratedStringForControlText(second, "Add");
            ao.SetAcceleratedStringForControlText(third, "AB");

            Assert.Equal("&Apply", first.Text);
            Assert.Equal("A&dd", second.Text);
            Assert.Equal("A&B", third.Text);
        }

        [Fact]
        public void SetAcceleratedStringForControlText_ClearsAllKeysWhenTheyCannotBeUnique()
        {
            AcceleratorOrganiser ao = new AcceleratorOrganiser();
            Label first = new Label(), second = new Label(), third = new Label();
            // "AB" offers only two letters, so three controls cannot each get a unique key. The
            // test expects every key cleared as a result.
            ao.SetAcceleratedStringForControlText(first, "AB");
            ao.SetAcceleratedStringForControlText(second, "AB");
            ao.SetAcceleratedStringForControlText(third, "AB");
            // The text starts as "old" so the assertion can show that it was replaced.
            Label later = new Label { Text = "old" };
            // Once keys are cleared, later controls get none either. Even the ampersand already in
            // "&Cancel" is expected to be removed.
            ao.SetAcceleratedStringForControlText(later, "&Cancel");

            Assert.Equal("AB", first.Text);
            Assert.Equal("AB", second.Text);
            Assert.Equal("AB", third.Text);
            Assert.Equal("Cancel", later.Text);
        }
    }
}
