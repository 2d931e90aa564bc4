using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Crm;

namespace VisualRibbonEditor
{
    /// <summary>
    /// The open solution for one entity: its customizations (RibbonDiffXml) and the entity's ribbon,
    /// which the groups are taken from and edited in.
    /// </summary>
    public class Solution
    {
        public List<string> ProvisionedLanguages { get; private set; }
        public XElement RibbonDiffXml { get; private set; }
        public XElement Ribbon { get; private set; }
        public XElement WebResources { get; private set; }

        public Solution(Organization organization, string entityName)
        {
            var export = organization.ExportSolution();
            this.ProvisionedLanguages = export.Element("Languages").Elements("Language").Select(x => x.Value).ToList();
            this.WebResources = export.Element("WebResources");

            // Entity names in the export are schema names, e.g. "Account" for "account".
            var entity = export.Element("Entities").Elements("Entity")
                .First(x => string.Equals(x.Element("Name").Value, entityName, StringComparison.OrdinalIgnoreCase));
            this.RibbonDiffXml = entity.Element("RibbonDiffXml");
            this.Ribbon = organization.RetrieveEntityRibbon(entityName);
        }
    }
}
