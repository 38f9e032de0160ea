using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Data.SharePoint;
using Valnenix.Help.HelpProvider;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.SharePoint.Properties;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.PowerControls.Types.EventArguments;
using Valnenix.Tests.SharePoint;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;

namespace Valnenix.Tests.SharePointSmallJobs
{
    /// <summary>
    /// Issue 21: the main form's help requests and its remote blob storage configuration step
    /// (RBSConfiguration with RBSConfiguratorUIHelper), which runs when an opened store keeps
    /// content in blob storage providers.
    /// </summary>
    [Collection("StringExpander")]
    public class RbsAndHelpTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ValnenixSpRbs_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> pages = new List<string>();
        private readonly SharePointMainForm mainForm;
        private readonly List<RbsStore> stores = new List<RbsStore>();

        public RbsAndHelpTests()
        {
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            Directory.CreateDirectory(folder);
            mainForm = new SharePointMainForm(null, string.Empty, false, true);
            // The factory's provider, with a launcher that records the page instead of opening it.
            typeof(SharePointMainForm).GetField("helpProvider", Private).SetValue(mainForm,
                new HtmlHelpProvider(new RecordingLauncher(pages), StringExpander.ExpandTokenisedString(Resources.STR_PCSP_HELP_SUBFOLDER)));
        }

        public void Dispose()
        {
            mainForm.Dispose();
            foreach (var store in stores)
                store.Database.Dispose();
            Directory.Delete(folder, true);
        }

        private class RecordingLauncher : ILauncherProvider
        {
            private readonly List<string> pages;

            public RecordingLauncher(List<string> pages)
            {
                this.pages = pages;
            }

            public void Launch(string path)
            {
                pages.Add(path);
            }
        }

        /// <summary>An opened content database whose blob storage providers answer as the test scripts them.</summary>
        private sealed class RbsStore : ContentDatabaseStore, IRBSDataStore
        {
            public RbsStore(string path) : base(new ContentDatabase(ContentDatabaseSchema.Open(path, true), false), path, new[] { path })
            {
            }

            public Func<IRBSConfiguratorUIHelper, RBSCommonSupport.RBSConfigurationResult> Configure { get; set; }

            public int Calls { get; private set; }

            public RBSCommonSupport.RBSConfigurationResult ConfigureRBSProviders(IRBSConfiguratorUIHelper uiHelper)
            {
                Calls++;
                return Configure(uiHelper);
            }
        }

        /// <summary>Answers the message boxes the program shows with the given buttons, in order, and keeps their texts.</summary>
        private sealed class MessageBoxAnswers : IDisposable
        {
            private readonly Timer timer = new Timer { Interval = 100 };
            private readonly Queue<string> answers;

            public MessageBoxAnswers(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                timer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Tag == null && f.GetType().Name == "MessageBoxForm");
                    if (box == null)
                        return;
                    box.Tag = "answered";
                    Texts.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", Private).GetValue(box));
                    string answer = this.answers.Dequeue();
                    AllControls(box).OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
                };
                timer.Start();
            }

            public readonly List<string> Texts = new List<string>();

            public void Dispose()
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        private RbsStore OpenedStore(out OpenStoreCompletedEventArgs opened)
        {
            string path = Path.Combine(folder, "WSS_Content.mdf");
            if (!File.Exists(path))
                using (new ContentFile(path, "WSS_Content", Guid.NewGuid())) { }
            var store = new RbsStore(path);
            opened = new OpenStoreCompletedEventArgs(store, new SPSqlLibConnectionStringBuilder { PrimaryFile = path }, null, false, null);
            return store;
        }

        private bool RBSConfiguration(OpenStoreCompletedEventArgs opened)
        {
            return (bool)typeof(SharePointMainForm).GetMethod("RBSConfiguration", Private).Invoke(mainForm, new object[] { opened, SharePointProcessManager.GetInstance() });
        }

        private string Page(int topic)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", topic + ".htm");
        }

        [Fact]
        public void HelpMenuButtonAndF1OpenTheDefaultTopicPage()
        {
            typeof(SharePointMainForm).GetMethod("contentsToolStripMenuItem_Click", Private).Invoke(mainForm, new object[] { null, EventArgs.Empty });
            typeof(SharePointMainForm).GetMethod("helpToolStripButton_Click", Private).Invoke(mainForm, new object[] { null, EventArgs.Empty });
            typeof(Control).GetMethod("OnHelpRequested", Private).Invoke(mainForm, new object[] { new HelpEventArgs(System.Drawing.Point.Empty) });
            Assert.Equal(new[] { Page(1000), Page(1000), Page(1000) }, pages);
            Assert.True(File.Exists(Page(1000)));
        }

        [Fact]
        public void ProvidersGetTheirHelpPagesAndMessagesAndTheUsersAnswersDecideTheOpen()
        {
            OpenStoreCompletedEventArgs opened;
            RbsStore store = OpenedStore(out opened);
            stores.Add(store);
            using (var boxes = new MessageBoxAnswers("OK", "Yes", "No", "OK", "Yes"))
            {
                // Configured: help for each provider it names, an unreadable container reported.
                store.Configure = helper =>
                {
                    foreach (var provider in new[] { "StoragePointRBS", "Filestream", "StorSimpleBlobStore", "SomeOtherProvider" })
                        helper.DisplayHelp(provider);
                    helper.FileStream_DisplayInvalidContainer("/data/fs/container", 4);
                    Assert.True(helper.ContinueOpeningWithUnsupportedProviders(new List<string> { "LegacyA", "LegacyB" }));
                    return RBSCommonSupport.RBSConfigurationResult.OK;
                };
                Assert.True(RBSConfiguration(opened));
                Assert.Equal(new[] { Page(1007), Page(1008), Page(1006), Page(1000) }, pages);
                Assert.All(pages, page => Assert.True(File.Exists(page)));
                Assert.Contains("/data/fs/container", boxes.Texts[0]);
                Assert.Contains(StringExpander.ExpandTokenisedString(Resources.STR_RBS_ERR_FILESTREAM_GUIDMISMATCH), boxes.Texts[0]);
                Assert.Contains("LegacyA, LegacyB", boxes.Texts[1]);

                // Not configured: No asks again, and a cancel then stops the open.
                int calls = store.Calls;
                store.Configure = helper => store.Calls == calls + 1 ? RBSCommonSupport.RBSConfigurationResult.Resumable : RBSCommonSupport.RBSConfigurationResult.UserCanceled;
                Assert.False(RBSConfiguration(opened));
                Assert.Equal(calls + 2, store.Calls);
                Assert.Contains(opened.ConnectionString["Primary File"].ToString(), boxes.Texts[2]);

                // Providers the program can't read: a warning naming the database, and the store opens.
                store.Configure = helper => { throw new ERBSUnsupportedProviders("LegacyC"); };
                Assert.True(RBSConfiguration(opened));
                Assert.Contains(opened.ConnectionString["Primary File"].ToString(), boxes.Texts[3]);

                // Not configured, Yes: opened anyway.
                store.Configure = helper => RBSCommonSupport.RBSConfigurationResult.Resumable;
                Assert.True(RBSConfiguration(opened));
                Assert.Equal(5, boxes.Texts.Count);
            }
        }

        [Fact]
        public void ProviderConfigurationIsKeptInTheSettingsByName()
        {
            OpenStoreCompletedEventArgs opened;
            RbsStore store = OpenedStore(out opened);
            stores.Add(store);
            var settings = Settings.Default;
            var savedList = settings.SearchGeolocation;
            bool savedFlag = settings.CheckPrincipals;
            {
                store.Configure = helper =>
                {
                    // Unknown names are refused, as are values missing.
                    Assert.Null(helper.GetConfigurationData("NoSuchProviderSetting"));
                    Assert.False(helper.SetConfigurationData("NoSuchProviderSetting", new[] { "x" }));
                    Assert.Throws<ArgumentException>(() => helper.SetConfigurationData("SearchGeolocation", null));

                    // A list is replaced in place and saved; a flag takes a parsable value only.
                    Assert.True(helper.SetConfigurationData("SearchGeolocation", new[] { "/data/fs1", "/data/fs2" }));
                    Assert.True(helper.SetConfigurationData("CheckPrincipals", new[] { (!savedFlag).ToString() }));
                    Assert.True(helper.SetConfigurationData("CheckPrincipals", new[] { "not a flag" }));
                    return RBSCommonSupport.RBSConfigurationResult.OK;
                };
                try
                {
                    Assert.True(RBSConfiguration(opened));
                    settings.Reload();
                    Assert.Equal(new[] { "/data/fs1", "/data/fs2" }, settings.SearchGeolocation.Cast<string>());
                    Assert.Equal(!savedFlag, settings.CheckPrincipals);
                    store.Configure = helper =>
                    {
                        Assert.Equal(new[] { "/data/fs1", "/data/fs2" }, helper.GetConfigurationData("SearchGeolocation"));
                        Assert.Equal(new[] { (!savedFlag).ToString() }, helper.GetConfigurationData("CheckPrincipals"));
                        return RBSCommonSupport.RBSConfigurationResult.OK;
                    };
                    Assert.True(RBSConfiguration(opened));
                }
                finally
                {
                    settings.SearchGeolocation = savedList;
                    settings.CheckPrincipals = savedFlag;
                    settings.Save();
                }
            }
        }
    }
}
