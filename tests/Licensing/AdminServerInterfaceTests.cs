/*
 * Checks the license admin server client pieces. ASRegistryManager keeps a server list and a local
 * server in the registry, and ClientInfo and ServiceInformation are turned into strings and parsed
 * back. Result reports success or failure, and OEMDummyUI allows one set of controls at a time.
 * The server-list test clears the list before and after its run; the local-server test writes its
 * bad value straight under HKEY_LOCAL_MACHINE.
 */
using System;
using System.Net;
using Microsoft.Win32;
using Valnenix.OEM.CLM.Core;
using Valnenix.PCAS.ServerInterface;
using Xunit;

namespace Valnenix.Tests.Licensing
{
    public class AdminServerInterfaceTests
    {
        [Fact]
        public void ServerList_IsKeptPerUserWithoutDuplicates_AndReadBackWithItsSource()
        {
            // Cleared first so slots start from 0 whatever an earlier run left.
            ASRegistryManager.Client_ClearServerListFromRegistry();
            try
            {
                var first = new ServerInfo("cls-one", 9000, ServerInfo.ServerLocationSource.ManuallyEntered);
                var second = new ServerInfo("cls-two", 9001, ServerInfo.ServerLocationSource.ActiveDirectoryServices);

                // The return value is the slot index: 0 for the first server, 1 for the second.
                Assert.Equal(0u, ASRegistryManager.Client_PutServerAddressInRegistry(first));
                Assert.Equal(1u, ASRegistryManager.Client_PutServerAddressInRegistry(second));
                // Same address and port: the existing slot is reported, nothing is added.
                Assert.Equal(0u, ASRegistryManager.Client_PutServerAddressInRegistry(
                    new ServerInfo("cls-one", 9000, ServerInfo.ServerLocationSource.Registry)));

                // Entries come back in slot order, each with the location source it was stored
                // with.
                var list = ASRegistryManager.Client_GetServerListFromRegistry();
                Assert.Equal(2, list.Count);
                Assert.Equal("cls-one:9000", list[0].AddressAndPort());
                Assert.Equal(ServerInfo.ServerLocationSource.ManuallyEntered, list[0].LocationSource);
                Assert.Equal("cls-two:9001", list[1].AddressAndPort());
                Assert.Equal(ServerInfo.ServerLocationSource.ActiveDirectoryServices, list[1].LocationSource);
            }
            finally
            {
                ASRegistryManager.Client_ClearServerListFromRegistry();
            }
            // After clearing, the list is empty rather than null; Assert.Empty would throw on
            // null.
            Assert.Empty(ASRegistryManager.Client_GetServerListFromRegistry());
        }

        [Fact]
        public void LocalServer_RoundTrips_AndAnEntryThatDoesNotParseReadsAsNone()
        {
            ASRegistryManager.Client_PutLocalServerAddressInRegistry(new ServerInfo("localhost", 7000, ServerInfo.ServerLocationSource.Registry));
            var local = ASRegistryManager.Client_GetLocalServerAddressFromRegistry();
            Assert.Equal("localhost:7000", local.AddressAndPort());
            Assert.Equal(ServerInfo.ServerLocationSource.Registry, local.LocationSource);

            // Overwrites the stored local server with an entry whose port is not a number.
            using (var key = Registry.LocalMachine.CreateSubKey(ASRegistryManager.RegistryPathBase))
            {
                key.SetValue(ASRegistryManager.REG_LOCALSERVER, "[Address=localhost];[Port=not-a-port]");
            }
            // An entry that fails to parse reads as null instead of throwing.
            Assert.Null(ASRegistryManager.Client_GetLocalServerAddressFromRegistry());
        }

        [Fact]
        public void ClientInfo_EncodedStringRoundTrips_AndABadAddressThrows()
        {
            var info = new ClientInfo("Some.User", "PowerControls", IPAddress.Loopback, 42, "desk01");
            // The string constructor parses what ToString wrote.
            var copy = new ClientInfo(info.ToString());

            // The user comes back lower-cased.
            Assert.Equal("some.user", copy.User);
            Assert.Equal("PowerControls", copy.ApplicationName);
            Assert.Equal(42u, copy.ServerConnectionID);
            Assert.Equal("desk01", copy.MachineName);
            // The loopback address makes it a local connection.
            Assert.True(copy.IsALocalConnection());

            Assert.Throws<FormatException>(() => new ClientInfo(info.ToString().Replace("127.0.0.1", "no-address")));
        }

        [Fact]
        public void ServiceInformation_ParsesItsOwnEncoding_AndRefusesAnEntryThatDoesNotParse()
        {
            ServiceInformation parsed;
            // PCASFromString parses what ToString wrote and reports success through its return
            // value.
            Assert.True(ServiceInformation.PCASFromString(new ServiceInformation("Audit", "2.1", 7, true).ToString(), out parsed));
            Assert.Equal("Audit", parsed.Name);
            Assert.Equal("2.1", parsed.Version);
            Assert.Equal(7u, parsed.ID);
            Assert.True(parsed.Mandatory);
            Assert.True(parsed.ServiceIDIsValid());

            // Fields that do not parse make it fail, and the out value then has no valid service
            // id.
            Assert.False(ServiceInformation.PCASFromString("[yes];[seven];[Audit];[2.1]", out parsed));
            Assert.False(parsed.ServiceIDIsValid());
        }

        [Fact]
        public void Result_SucceedsOnlyWithoutCodeOrMessage_AndACodeHidesTheMessage()
        {
            Assert.True(Result.OK.IsSuccessful);
            Assert.Equal("OK", Result.OK.ToString());

            // A message alone gives a failed result described by that message.
            var failed = new Result("disk full");
            Assert.True(failed.Failed);
            Assert.Equal("disk full", failed.GetErrorDescription());

            var coded = new Result(12, 5);
            Assert.True(coded.Failed);
            // The second argument is an error code the description does not know; the first is the
            // event number.
            Assert.Equal("Unknown error code:5", coded.GetErrorDescription());
            Assert.Equal(12u, coded.GetEventNumber());

            Assert.Equal("The permission refusals have changed.", new RefusalsDelta(true).Message);
            // With no change the message is empty, not null.
            Assert.Equal("", new RefusalsDelta(false).Message);
        }

        [Fact]
        public void OemDummyUI_RefusesASecondPageUntilTheFirstIsDestroyed()
        {
            var ui = new OEMDummyUI();
            // Returns null here; a second call before DestroyControls throws.
            Assert.Null(ui.CreateControls(new Valnenix.General.AcceleratorOrganiser()));
            Assert.Throws<InvalidOperationException>(() => ui.CreateControls(new Valnenix.General.AcceleratorOrganiser()));
            ui.DestroyControls();
            Assert.Null(ui.CreateControls(new Valnenix.General.AcceleratorOrganiser()));
        }
    }
}
