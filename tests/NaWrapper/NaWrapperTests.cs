/*
 * Tests the storage-controller wrapper against XML controller models. Each test instance makes a
 * fresh temporary folder, points STORAGE_CONTROLLER_MODEL_DIR at it, and Dispose deletes it again.
 * Model writes a file named after a controller address holding the login, version, clustered flag,
 * two virtual servers and optional extra elements, such as a failure for one API. The tests check
 * controller detection, credential checks, virtual server choice on a cluster, and event sending,
 * reading the stored event back from the same model file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valnenix.NaWrapper;
using Valnenix.NaWrapper.Asup;
using Xunit;

namespace Valnenix.Tests.NaWrapper
{
    /// <summary>
    /// Runs 012 against controller models kept in a temporary folder (the stand-in in
    /// stubs/StorageControllerSdk reads them; no network is used).
    /// </summary>
    public class NaWrapperTests : IDisposable
    {
        private readonly string myDir;

        public NaWrapperTests()
        {
            // xUnit builds a new instance for each test, and the GUID gives each one its own
            // folder, so model files never leak between tests.
            myDir = Path.Combine(Path.GetTempPath(), "nawrapper-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(myDir);
            // An environment variable is process-wide, so the folder of the most recently
            // constructed instance is the one that gets read.
            Environment.SetEnvironmentVariable("STORAGE_CONTROLLER_MODEL_DIR", myDir);
        }

        public void Dispose()
        {
            // The recursive delete removes the model files written by Model along with the folder.
            Directory.Delete(myDir, true);
        }

        private string Model(string address, bool clustered, string extra = "")
        {
            // The file name is the address plus .xml, so the address given to the wrapper picks
            // the model. The returned path lets a test reload the file after a call.
            string file = Path.Combine(myDir, address + ".xml");
            File.WriteAllText(file,
                "<controller user='admin' password='pw' version='Release 9.1' clustered='" + (clustered ? "true" : "false") + "'>" +
                "<vserver name='vs1' uuid='u-1' /><vserver name='vs2' uuid='u-2' />" + extra + "</controller>");
            return file;
        }

        private static AsupLogParams Params()
        {
            // Every send uses this same event; LogLevel.Warning shows up as "4" in the stored
            // event.
            return new AsupLogParams
            {
                ComputerName = "host1", EventId = 7, EventSource = "Recovery", AppVersion = "1.0",
                Category = "restore", EventDescription = "restored", LogLevel = LogLevel.Warning, AutoSupport = true
            };
        }

        [Fact]
        public void DoNaCheck_DetectsAControllerByItsLoginRefusal()
        {
            Model("filer1", false);
            Assert.True(NaFacade.DoNaCheck("filer1"));
            // An address with no model file counts as no controller.
            Assert.False(NaFacade.DoNaCheck("nothing-here"));
        }

        [Fact]
        public void CheckAvailability_NeedsTheRightCredentials()
        {
            Model("filer1", false);
            NaServerAvailabilityChecker checker = new NaServerAvailabilityChecker();
            Assert.True(checker.CheckAvailability("filer1", "admin", "pw"));
            // The right user with the wrong password is refused, and so is an address with no
            // model.
            Assert.False(checker.CheckAvailability("filer1", "admin", "wrong"));
            Assert.False(checker.CheckAvailability("nothing-here", "admin", "pw"));
        }

        [Fact]
        public void LogMessage_OnAClusterSendsTheEventThroughTheFirstVirtualServer()
        {
            string file = Model("cluster1", true);
            AsupSender sender = new AsupSender(new NaServerInfo(), new NaServerFactory().CreateServer("cluster1", "admin", "pw"));

            Assert.True(sender.LogMessage(Params()));

            // Single proves that exactly one event was written. Its vserver attribute shows that
            // vs1, the first virtual server in the model, carried it on the clustered controller.
            XElement ev = XDocument.Load(file).Root.Elements("ems-event").Single();
            Assert.Equal("vs1", (string)ev.Attribute("vserver"));
            Assert.Equal("4", (string)ev.Attribute("log-level"));
            Assert.Equal("true", (string)ev.Attribute("auto-support"));
            Assert.Equal("7", (string)ev.Attribute("event-id"));
        }

        [Fact]
        public void SetVirtualServer_FallsBackToAnyServerWhenTheIdIsUnknown()
        {
            Model("cluster1", true);
            var server = new NaServerFactory().CreateServer("cluster1", "admin", "pw");
            NaServerInfo info = new NaServerInfo();

            Assert.True(info.IsClustered(server));
            // A known UUID picks its own server, so u-2 gives vs2. An unknown UUID falls back to
            // vs1, the first server in the model.
            info.SetVirtualServer(server, "u-2");
            Assert.Equal("vs2", server.Vserver);
            info.SetVirtualServer(server, "no-such-uuid");
            Assert.Equal("vs1", server.Vserver);
        }

        [Fact]
        public void LogMessage_ReturnsFalseWhenTheControllerCallFails()
        {
            // The fail element makes the ems-autosupport-log call fail with that errno, and
            // LogMessage reports this as false rather than throwing.
            string file = Model("filer1", false, "<fail api='ems-autosupport-log' errno='13001' reason='log full' />");
            AsupSender sender = new AsupSender(new NaServerInfo(), new NaServerFactory().CreateServer("filer1", "admin", "pw"));
            Assert.False(sender.LogMessage(Params()));

            AsupSender wrongLogin = new AsupSender(new NaServerInfo(), new NaServerFactory().CreateServer("filer1", "admin", "bad"));
            Assert.False(wrongLogin.LogMessage(Params()));
            // Neither the failing call nor the wrong login left an event in the model file.
            Assert.Empty(XDocument.Load(file).Root.Elements("ems-event"));
        }
    }
}
