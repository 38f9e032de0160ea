/*
 * Builds one licensing facade for the SQL application id and clears the License value under the
 * brand's registry root in the current user hive. Tests write a key or a file path there through
 * SetLicense, and Dispose disposes the facade and clears the value again. Each check is asserted
 * as a ClientErrorCode for no license, a license that cannot be read, and the online and heartbeat
 * paths. The dialog tests run modal dialogs and drive them from a Windows Forms timer, whose Tick
 * runs on the UI thread inside the dialog's message loop. The handler finds forms through
 * Application.OpenForms, fills controls found by name and closes message boxes as they appear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Valnenix.BrandSpecificServices.Services;
using Valnenix.CLM;
using Valnenix.CLM.CLS;
using Valnenix.CLM.GUI;
using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;
using Valnenix.CLM.SharedTypes.ClientErrorCodes;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;
using Valnenix.CLM.Tokeniser;
using Valnenix.Controls.Licensing;
using Xunit;
using static Valnenix.Tests.Ui;

namespace Valnenix.Tests.Licensing
{
    /// <summary>
    /// The licensing facade as a program gets it (Definitions.GetClmLicensing), on this machine
    /// where there is no license, no hardware key and no license service. The license it reads is
    /// the registry value the license dialog saves, so these cases share one class (run in turn).
    /// </summary>
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// One facade per test, since xUnit builds a new instance for each; Dispose disposes it.
        /// </summary>
        private readonly IClmLicensing licensing;
        private readonly string rootPath;

        public LicensingTests()
        {
            licensing = Definitions.GetClmLicensing(
                new ClientIdentifier { ApplicationId = ApplicationId.Pcsql, UndecoratedApplicationNameAndVersion = "PowerControls for SQL" },
                new OasConnectInfo(null),
                null,
                AppDomain.CurrentDomain.BaseDirectory + "\\",
                new EncryptionDictionary(),
                new EnforcementDictionary());
            // The root is tokenised, so it is expanded to the brand's own path before use.
            rootPath = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_ROOT_PATH);
            // Clears a value an earlier run may have left, so each test starts with no license.
            SetLicense(null);
        }

        public void Dispose()
        {
            licensing.Dispose();
            SetLicense(null);
        }

        private void SetLicense(string license)
        {
            // CreateSubKey opens the key, creating it if absent, so this works on a machine where
            // the key has never existed.
            using (var key = Registry.CurrentUser.CreateSubKey(rootPath))
            {
                if (license == null)
                {
                    // False stops DeleteValue from throwing when the value is already absent.
                    key.DeleteValue("License", false);
                }
                else
                {
                    key.SetValue("License", license);
                }
            }
        }

        [Fact]
        public void GeneralCheck_RefusesWithNoLicense_AndWithALicenseThatCantBeRead()
        {
            // With no License value the check reports a missing license file.
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.GeneralLicenseCheck(null));

            // The brand licenses by key: neither a key nor a license file can be read here.
            SetLicense("AAAA-BBBB-CCCC-DDDD");
            Assert.Equal(ClientErrorCode.InvalidLicenseKey, licensing.GeneralLicenseCheck(null));

            // The file exists and has a License section, yet the check still answers
            // InvalidLicenseKey and TestLicenseFile rejects it.
            string file = Path.Combine(Path.GetTempPath(), "License.ini");
            File.WriteAllText(file, "[License]\r\nId=1\r\n");
            SetLicense(file);
            Assert.Equal(ClientErrorCode.InvalidLicenseKey, licensing.GeneralLicenseCheck(null));
            Assert.False(licensing.TestLicenseFile(file));

            bool isFreeTrial;
            // The free trial check passes but reports no free trial.
            Assert.Equal(ClientErrorCode.Pass, licensing.FreeTrialModeCheck(null, out isFreeTrial));
            Assert.False(isFreeTrial);
        }

        [Fact]
        public void FeatureChecks_RefuseWhileTheLicenseDoes()
        {
            // Without a license no enforcement is set, yet nothing is granted: feature checks
            // answer only once the license passes.
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.CheckAgentKey(null, PowerControlsAgent.UmbrellaSql));
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.CheckExchangeServerName(null, "mail01"));
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.CheckSharePointDatabase(null, "WSS_Content", Guid.NewGuid()));

            SetLicense("AAAA-BBBB-CCCC-DDDD");
            // With a key present, the feature check returns the general check's reason instead.
            Assert.Equal(ClientErrorCode.InvalidLicenseKey, licensing.CheckAgentKey(null, PowerControlsAgent.UmbrellaSql));

            string edition;
            // A plain Fail, and an empty edition rather than null.
            Assert.Equal(ClientErrorCode.Fail, licensing.GetProductEdition(null, out edition));
            Assert.Equal("", edition);
        }

        [Fact]
        public void ExpiryAndDaysRemaining_ReportNoLicense()
        {
            long expirationDate;
            bool noExpiration;
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.GetExpirationDate(null, out expirationDate, out noExpiration));
            // With no license every output is zero or false, except defaultLicense, which is true.
            Assert.Equal(0, expirationDate);
            Assert.False(noExpiration);

            double daysRemaining;
            bool unlimited, defaultLicense;
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.GetDaysRemaining(null, out daysRemaining, out unlimited, out defaultLicense));
            Assert.Equal(0, daysRemaining);
            Assert.False(unlimited);
            Assert.True(defaultLicense);
        }

        [Fact]
        public void ExpiryAndDaysRemaining_OfAKeyThatCantBeRead_GiveTheGeneralChecksReason()
        {
            SetLicense("AAAA-BBBB-CCCC-DDDD");
            long expirationDate;
            bool noExpiration, unlimited, defaultLicense;
            double daysRemaining;
            // Both return the same reason as the general check.
            Assert.Equal(ClientErrorCode.InvalidLicenseKey, licensing.GetExpirationDate(null, out expirationDate, out noExpiration));
            Assert.Equal(ClientErrorCode.InvalidLicenseKey, licensing.GetDaysRemaining(null, out daysRemaining, out unlimited, out defaultLicense));
        }

        [Fact]
        public void OnlineCheck_ReportsNoCommunication_WithTheServiceOnThisMachine()
        {
            // The Europe location resolves to a loopback address, where no service answers.
            var facade = new ServiceFacade(ServerLocation.Europe);
            Assert.True(facade.Address.IsLoopback);

            var watch = Stopwatch.StartNew();
            // Must give up within a minute rather than hang.
            Assert.Equal(ClientErrorCode.OnlineLicenseNoCommunication, new OnlineLicenseService(facade).CheckStatus("licence-id"));
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60));
        }

        [Fact]
        public void HeartBeat_WithNoServiceAnswering_LogsTheOutage()
        {
            // Without a license the heartbeat cannot be started.
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.ToggleHeartBeat(null, true));

            SetLicense("AAAA-BBBB-CCCC-DDDD");
            using (var key = Registry.CurrentUser.CreateSubKey(rootPath))
            {
                // Removes an outage start left by an earlier run so the first check sees none.
                key.DeleteValue("OutageStart", false);
            }
            var outageLog = new OutageLogger(rootPath, "OutageStart");
            Assert.False(outageLog.CheckOutageOccured());

            Assert.Equal(ClientErrorCode.Pass, licensing.ToggleHeartBeat(null, true));
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms for up to 60 seconds, since the outage is recorded while the
            // heartbeat runs in the background.
            while (!outageLog.CheckOutageOccured() && watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                Thread.Sleep(100);
            }
            // Stopped before asserting, so the heartbeat does not outlive the test whatever the
            // result.
            Assert.Equal(ClientErrorCode.Pass, licensing.ToggleHeartBeat(null, false));

            Assert.True(outageLog.CheckOutageOccured());
            // The recorded start is no later than the present moment in UTC.
            Assert.True(outageLog.ReadOutage() <= DateTime.UtcNow);
        }

        [Fact]
        public void LicenseRequest_WithEmptyOrMalformedEmail_IsRefusedByTheForm()
        {
            // The form reads and writes through the same registry root as the facade.
            var registry = new RegistryService(rootPath, Registry.CurrentUser);
            using (var form = new LicenseCodeRequest(registry))
            {
                // Shown modelessly so the test can set fields and call the handler itself.
                form.Show();
                Set(form, "companyNameDataTextBox", "Example Ltd");
                Set(form, "companyAddrDataTextBox", "1 High Street");
                Set(form, "firstNameDataTextBox", "Ann");
                Set(form, "lastNameDataTextBox", "Smith");
                Set(form, "phoneNumDataTextBox", "0123 456789");
                Field<ComboBox>(form, "locationComboBox").SelectedIndex = 1;
                Field<CheckBox>(form, "privacyNoteCheckBox").Checked = true;
                var submit = Field<Button>(form, "submitButton");

                // An empty email keeps Submit disabled.
                Set(form, "emailDataTextBox", "");
                Assert.False(submit.Enabled);

                // A malformed address still enables Submit; it is refused only on submit.
                Set(form, "emailDataTextBox", "ann.smith@");
                Assert.True(submit.Enabled);
                int messageBoxes = 0;
                // The handler shows a modal message box that blocks the call below; this timer
                // ticks inside that box's loop, counts it and closes it.
                using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    closer.Tick += (sender, e) =>
                    {
                        var messageBox = OpenMessageBox();
                        if (messageBox != null)
                        {
                            messageBoxes++;
                            messageBox.Close();
                        }
                    };
                    closer.Start();
                    // The private Click handler is invoked directly, not through the button.
                    typeof(LicenseCodeRequest).GetMethod("Submit_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { submit, EventArgs.Empty });
                }

                // Exactly one box, the refusal; the form stays open with no result, Submit
                // disabled again and no email gathered.
                Assert.Equal(1, messageBoxes);
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.False(submit.Enabled);
                Assert.Null(form.GatheredCustomerData.Email);
                Assert.True(form.Visible);
            }
        }

        [Fact]
        public void LicenseRequest_FilledInTabOrder_StaysOpenOnARefusedPhoneNumber_AndSubmitsOnceValid()
        {
            // In tab order: company, address, first and last name, e-mail, phone; then the region.
            var values = new Queue<string>(new[] { "Example Ltd", "1 High Street", "Ann", "Smith", "ann.smith@example.com", "1234" });
            // Captions in the order their boxes appeared.
            var captions = new List<string>();
            bool openAfterRefusal = false;
            // 0 before filling, 1 after the first submit, 2 after the phone number is corrected.
            int step = 0;
            DialogResult result;
            using (var driver = new System.Windows.Forms.Timer { Interval = 200 })
            {
                driver.Tick += (sender, e) =>
                {
                    // A message box is handled first and ends the tick, so form steps never run
                    // while one is open.
                    var messageBox = OpenMessageBox();
                    if (messageBox != null)
                    {
                        captions.Add(messageBox.Text);
                        messageBox.Close();
                        return;
                    }
                    // Only a visible request form is driven; ticks before it opens do nothing.
                    var form = Application.OpenForms.OfType<LicenseCodeRequest>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                    {
                        return;
                    }
                    var submit = Field<Button>(form, "submitButton");
                    if (step == 0)
                    {
                        step = 1;
                        // Controls are visited by TabIndex so the queued values land in tab order;
                        // a seventh text box would make Dequeue throw.
                        foreach (Control field in form.Controls.Cast<Control>().OrderBy(c => c.TabIndex))
                        {
                            if (field is TextBox)
                                field.Text = values.Dequeue();
                            else if (field is ComboBox)
                                ((ComboBox)field).SelectedIndex = 1;
                        }
                        Field<CheckBox>(form, "privacyNoteCheckBox").Checked = true;
                        // BeginInvoke queues the click, so this tick returns before the click's
                        // message box opens.
                        form.BeginInvoke(new Action(submit.PerformClick));
                    }
                    else if (step == 1 && captions.Count == 1)
                    {
                        // Reached once the phone refusal has been closed and the form is still
                        // visible, which proves it stayed open.
                        step = 2;
                        openAfterRefusal = true;
                        Set(form, "phoneNumDataTextBox", "0123 456789");
                        form.BeginInvoke(new Action(submit.PerformClick));
                    }
                };
                driver.Start();
                // Returns only when the dialog closes; until then the timer drives it from inside
                // its message loop.
                result = licensing.ShowRequestLicenseDialog(null);
            }

            Assert.True(openAfterRefusal);
            // Submitted: the request goes to the license service on this machine, where none answers.
            Assert.Equal(new[] { Expander.ExpandTokenisedString(TokenisedStrings.STR_INVALID_PHONE_NUM_CAPTION), Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_CAPTION_GENERIC) }, captions);
            Assert.Equal(DialogResult.Abort, result);
        }

        [Fact]
        public void LicenseDialog_ShowsWhyTheProductRefuses_AndDoesNotKeepAnInvalidKey()
        {
            string details = null;
            int step = 0, messageBoxes = 0;
            // These start at the opposite of the expected outcome, so the assertions show the
            // dialog set them.
            bool licenseHasChanged = true;
            ClientErrorCode agentState = ClientErrorCode.Pass;
            DialogResult result;
            using (var driver = new System.Windows.Forms.Timer { Interval = 200 })
            {
                driver.Tick += (sender, e) =>
                {
                    // ?? keeps the first LicenseInformationForm found.
                    LicenseInformationForm dialog = null;
                    foreach (Form open in Application.OpenForms)
                    {
                        dialog = dialog ?? open as LicenseInformationForm;
                    }
                    var messageBox = OpenMessageBox();
                    // Ticks before the dialog opens do nothing.
                    if (dialog == null)
                    {
                        return;
                    }
                    if (step == 0)
                    {
                        step = 1;
                        // Read before any key is entered, so it holds the reason for having no
                        // license.
                        details = Field<TextBox>(dialog, "detailsTextBox").Text;
                        // The key is typed into the combo box and OK is queued.
                        Field<ComboBox>(dialog, "licenseComboBox").Text = "AAAA-BBBB-CCCC-DDDD";
                        dialog.BeginInvoke(new Action(() => Field<Button>(dialog, "okButton").PerformClick()));
                    }
                    else if (step == 1 && messageBox != null)
                    {
                        // The box raised for the bad key is counted and closed.
                        step = 2;
                        messageBoxes++;
                        messageBox.Close();
                    }
                    else if (step == 2 && messageBox == null)
                    {
                        // Once no message box is open, Cancel is queued to close the dialog.
                        step = 3;
                        dialog.BeginInvoke(new Action(() => Field<Button>(dialog, "cancelButton").PerformClick()));
                    }
                };
                driver.Start();
                result = licensing.ShowLicenseDialog(null, out agentState, out licenseHasChanged);
            }

            Assert.Equal(DialogResult.Cancel, result);
            Assert.Contains(Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_BAD), details);
            Assert.Equal(1, messageBoxes);
            // The invalid key was not kept: nothing changed and the general check still finds no
            // license.
            Assert.False(licenseHasChanged);
            Assert.Equal(ClientErrorCode.AgentNotAvailable, agentState);
            Assert.Equal(ClientErrorCode.MissingLicenseFile, licensing.GeneralLicenseCheck(null));
        }

        private static Form OpenMessageBox()
        {
            // Matches any open form whose full type name contains MessageBox.
            foreach (Form open in Application.OpenForms)
            {
                if (open.GetType().FullName.Contains("MessageBox"))
                {
                    return open;
                }
            }
            return null;
        }

        private static void Set(Form form, string textBox, string text)
        {
            Field<TextBox>(form, textBox).Text = text;
        }
    }
}
