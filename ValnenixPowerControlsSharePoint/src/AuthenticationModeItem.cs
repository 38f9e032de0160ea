namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// Item for authentication combo box.
    /// </summary>
    internal class AuthenticationModeItem
    {
        #region Properties

        /// <summary>
        /// Name to be displayed in combo box.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Mode applied when the site is created from this combo box choice.
        /// </summary>
        public Service.Types.CreateSiteAuthenticationType AuthenticationType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The combo box shows an item through ToString, so this controls the displayed text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
