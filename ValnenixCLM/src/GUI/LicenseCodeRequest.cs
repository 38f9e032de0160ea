/*
 * Gathers a customer's details for a license code request in a modal dialog and exposes them
 * through GatheredCustomerData and CustomerLocation once it closes with OK. The constructor fills
 * the header and privacy text from tokenised strings, adding clickable link labels when a help
 * path or privacy URL is configured. Load creates the empty data object and binds the location
 * list. Every edit, location change or privacy tick re-checks whether Submit may be enabled.
 * Submit validates email and phone, copies the fields over, stores the chosen location index in
 * the registry and closes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Valnenix.BrandConfig;
using BrandResourceWrapper = Valnenix.BrandConfig.BrandResourceWrapper;
using Valnenix.CLM.LicensorService;
using Valnenix.CLM.Tokeniser;
using Valnenix.Controls;
using Valnenix.Controls.Licensing;
using Valnenix.Diagnostics;
using Valnenix.BrandSpecificServices.Services;

namespace Valnenix.CLM.GUI
{
    internal partial class LicenseCodeRequest : Form
    {
        private const int MinPhoneNumberLength = 5;
        private static Guid ValidCode = new Guid("00000000-0000-0000-0000-000000000000");
        /// <summary>
        /// Used only on submit, to remember the chosen location.
        /// </summary>
        private readonly IRegistryService regService;
        public LicenseRequestData GatheredCustomerData { get; private set; }
        public ServerLocation CustomerLocation { get; private set; }

        public LicenseCodeRequest(IRegistryService registryService)
        {
            // Must run before the Customize calls, which write into the designer-created rich text
            // boxes.
            InitializeComponent();
            CustomizeText();
            CustomizePrivacy();
            this.regService = registryService;
            
            ValnenixDefaultDlg.Setup(this, submitButton, cancelButton, false, true, FormStartPosition.CenterParent);
        }

        private void CustomizeText()
        {
            richTextBoxHeaderNote.Text = Expander.ExpandTokenisedString(TokenisedStrings.STR_LICENSE_REQUEST_HEADER_NOTE);
            
            AddLinkToHelpIfNeeded();

            Text = Expander.ExpandTokenisedString(TokenisedStrings.STR_LICENSE_CODE_REQ_TITLE);
        }

        /// <summary>
        /// Adds nothing when the help path token expands to null or empty.
        /// </summary>
        private void AddLinkToHelpIfNeeded()
        {
            string helpPath = Expander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.Texts.IDS_TOKEN_LICENSING_HELP_PATH);
            if (!string.IsNullOrEmpty(helpPath))
            {
                var assemblyPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                CustomLinkLabel linkLabel = new CustomLinkLabel();
                linkLabel.Text = "Licensing Help";  // Notably, Spanish and French versions should be confident to use English explicitly-- sad to say the cloth is cut this way-- as cannot make a normal licensing help file page for both of those languages-- only have a customized such for Valnenix (English locale).
                linkLabel.LinkClicked += LicensingHelp_LinkClicked;
                // A relative help path is resolved against the directory of the executing
                // assembly, and that full path becomes the link data opened on click.
                string fullHelpPath = System.IO.Path.Combine(assemblyPath, helpPath);
                linkLabel.Links.Add(fullHelpPath);
                linkLabel.AutoSize = true;
                // The label is placed over the pixel position of the current end of the header
                // text. The same words are then appended so the text box reserves room under the
                // label.
                linkLabel.Location = richTextBoxHeaderNote.GetPositionFromCharIndex(richTextBoxHeaderNote.TextLength);
                richTextBoxHeaderNote.Controls.Add(linkLabel);
                richTextBoxHeaderNote.AppendText(linkLabel.Text);
                richTextBoxHeaderNote.SelectionStart = richTextBoxHeaderNote.TextLength;
            }
        }

        private void LicensingHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to start the linked file is logged and swallowed, so the dialog
                // stays usable.
                Process.Start(e.Link.LinkData.ToString());
            }
            catch (Exception)
            {
                Logger.Write("Unable to open licensing help files. Related files might have been removed from the disk.", TraceLevel.Error);
            }
        }

        private void companyNameDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void companyAddrDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void firstNameDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void lastNameDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void emailDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void phoneNumDataTextBox_TextChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        private void locationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }

        /// <summary>
        /// Runs only when Submit is enabled, which already guarantees non-blank fields, a selected
        /// location and a ticked privacy box. Here the email and phone formats are checked.
        /// </summary>
        private void Submit_Click(object sender, EventArgs e)
        {
            if (IsUserInputValid())
            {
                FillInCustomerData();
                // Registry failures are logged inside the call, so a failed save still lets the
                // dialog close with OK.
                WriteLocationValueToTheRegistry();

                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                submitButton.Enabled = false;
                // The dialog stays open (the submit button carries no DialogResult: on Mono one
                // closes the form even when reset here). Submit becomes enabled again on the next
                // edit or check change.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Relies on Load having created GatheredCustomerData. Field text is copied untrimmed, so
        /// surrounding spaces are kept.
        /// </summary>
        private void FillInCustomerData()
        {
            GatheredCustomerData.MarketingAgreement = marketingNoteCheckBox.Checked;
            GatheredCustomerData.CompanyName = companyNameDataTextBox.Text;
            GatheredCustomerData.CompanyAddress = companyAddrDataTextBox.Text;
            GatheredCustomerData.FirstName = firstNameDataTextBox.Text;
            GatheredCustomerData.LastName = lastNameDataTextBox.Text;
            GatheredCustomerData.Email = emailDataTextBox.Text;
            GatheredCustomerData.Phone = phoneNumDataTextBox.Text;
            // The cast is safe only while SelectedItem is a LocationDetail. Submit cannot be
            // enabled while SelectedItem is null.
            CustomerLocation = (((LocationDetail)locationComboBox.SelectedItem).Location);
            GatheredCustomerData.SecurityCode = ValidCode;
        }

        private void WriteLocationValueToTheRegistry()
        {
            try
            {
                // Stores the list position, not the location value, so reading it back depends on
                // GetPossibleLocations keeping the same order.
                regService.SaveData(Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_LOCATION_KEY_NAME), locationComboBox.SelectedIndex);
            }
            catch (Exception e)
            {
                Logger.Write("Preserving the Location value failed: " + e.Message, TraceLevel.Error);
            }
        }

        private bool IsUserInputValid()
        {
            // Short-circuits: if the email fails, the phone is not checked, so the user sees at
            // most one error box per click.
            return (IsEmailAddressValid() && IsPhoneNumValid());
        }

        private bool IsEmailAddressValid()
        {
            // Source: http://msdn.microsoft.com/en-us/library/01escwtf.aspx
            var isValid = true;

            if (!Regex.IsMatch(emailDataTextBox.Text, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase))
            {
                MessageBox.Show(Expander.ExpandTokenisedString(TokenisedStrings.STR_INVALID_EMAIL_TEXT),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_INVALID_EMAIL_CAPTION),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                isValid = false;
            }

            return isValid;
        }

        private bool IsPhoneNumValid()
        {
            var isValid = true;

            // Rejects any letter or fewer than five characters. Other symbols pass, so "12-34"
            // (length 5) is accepted, while "1234" and "555-ABC1" are rejected.
            if ((phoneNumDataTextBox.Text.Any(x => char.IsLetter(x)) || (phoneNumDataTextBox.Text.Length < MinPhoneNumberLength)))
            {
                MessageBox.Show(Expander.ExpandTokenisedString(TokenisedStrings.STR_INVALID_PHONE_NUM_TEXT),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_INVALID_PHONE_NUM_CAPTION),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Example: all fields filled but the privacy box unticked leaves Submit disabled. Ticking
        /// it fires the CheckedChanged handler, which re-runs this check and enables Submit.
        /// </summary>
        private void SetSubmitButtonAvailability()
        {
            // Besides a null SelectedItem, a selected item whose display text is blank also counts
            // as missing.
            bool hasTextFieldsEmpty = (IsFieldEmpty(companyNameDataTextBox.Text) ||
                                       IsFieldEmpty(companyAddrDataTextBox.Text) ||
                                       IsFieldEmpty(firstNameDataTextBox.Text) ||
                                       IsFieldEmpty(lastNameDataTextBox.Text) ||
                                       IsFieldEmpty(emailDataTextBox.Text) ||
                                       IsFieldEmpty(phoneNumDataTextBox.Text) ||
                                       locationComboBox.SelectedItem == null || IsFieldEmpty(locationComboBox.GetItemText(locationComboBox.SelectedItem)));
            var isPrivacyPolicyAgreed = (privacyNoteCheckBox.Checked == true);

            submitButton.Enabled = !hasTextFieldsEmpty && (isPrivacyPolicyAgreed);
        }

        private bool IsFieldEmpty(string data)
        {
            // Whitespace-only input counts as empty, so "   " trims to "" and keeps Submit
            // disabled.
            return (data == null || string.IsNullOrEmpty(data.Trim()));
        }

        /// <summary>
        /// GatheredCustomerData is recreated on every Load, so a reused form starts with an empty
        /// data object.
        /// </summary>
        private void LicenseCodeRequest_Load(object sender, EventArgs e)
        {
            GatheredCustomerData = new LicenseRequestData();
            
            PopulateLocationComboBoxWithValues();
        }

        private void PopulateLocationComboBoxWithValues()
        { 
            locationComboBox.DataSource = LocationDetail.GetPossibleLocations();
            // Binding a DataSource selects the first item, so the selection is cleared here. The
            // user must pick a location, and Submit stays disabled until then.
            locationComboBox.SelectedIndex = -1;
        }

        private void CustomizePrivacy()
        {
            // Set Privacy policy text
            richTextBoxPrivacyNote.Text = Expander.ExpandTokenisedString(TokenisedStrings.STR_PRIVACY_STATEMENT_START);

            // Without a privacy URL, only the start text is shown: no link and no closing text.
            string privacyURL = Expander.ExpandTokenisedString(TokenisedStrings.STR_PRIVACY_URL_PATH);
            if (!string.IsNullOrEmpty(privacyURL))
            {
                CustomLinkLabel linkLabel = new CustomLinkLabel();
                linkLabel.Text = "Privacy Policy";  // Specifically left in English for the sake of the site.
                linkLabel.LinkClicked += Privacy_LinkClicked;
                linkLabel.Links.Add(privacyURL);
                linkLabel.AutoSize = true;
                // Same overlay technique as the help link: the label sits at the end of the
                // current text, and its text is appended to reserve the space before the closing
                // text follows.
                linkLabel.Location = richTextBoxPrivacyNote.GetPositionFromCharIndex(richTextBoxPrivacyNote.TextLength);
                richTextBoxPrivacyNote.Controls.Add(linkLabel);
                richTextBoxPrivacyNote.AppendText(linkLabel.Text);

                string privacyEndString = Expander.ExpandTokenisedString(TokenisedStrings.STR_PRIVACY_STATEMENT_END);
                richTextBoxPrivacyNote.AppendText(privacyEndString);
                richTextBoxHeaderNote.SelectionStart = richTextBoxHeaderNote.TextLength;
            }
        }

        private void Privacy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(e.Link.LinkData.ToString());
            }
            catch (Exception)
            {
                Logger.Write("Unable to Valnenix's Privacy Policy web page.", TraceLevel.Error);
            }
        }

        /// <summary>
        /// Wired to the privacy checkbox's CheckedChanged event. It makes agreeing to the privacy
        /// statement a condition for enabling Submit.
        /// </summary>
        private void checkBoxEnablePrivacyAgreed(object sender, EventArgs e)
        {
            SetSubmitButtonAvailability();
        }
    }
}
