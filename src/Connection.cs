using Crm;

namespace VisualRibbonEditor
{
    /// <summary>
    /// The connection to one CRM organization, with the languages the editor works in.
    /// </summary>
    public class Connection
    {
        public static Connection CurrentConnection { get; set; }

        public Organization Organization { get; private set; }
        public string BaseLanguage { get; private set; }
        /// <summary>
        /// Starts at the base language; GroupDetails sets it when the user switches languages.
        /// </summary>
        public string LastLanguageUsed { get; set; }

        public Connection(Organization organization)
        {
            this.Organization = organization;
            this.BaseLanguage = organization.BaseLanguage;
            this.LastLanguageUsed = this.BaseLanguage;
        }
    }
}
