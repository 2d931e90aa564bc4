// Stand-in for a Dynamics CRM organization, a server that can't be had here. It is opened on a
// folder and answers from two files in the server's own formats: customizations.xml, a solution
// export, and <entity>ribbon.xml, the entity's ribbon as the server returns it.
using System.IO;
using System.Xml.Linq;

namespace Crm
{
    public class Organization
    {
        private readonly string _folder;

        public Organization(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The organization's base language code, which the export carries as its languagecode.
        /// </summary>
        public string BaseLanguage
        {
            get { return ExportSolution().Attribute("languagecode").Value; }
        }

        /// <summary>
        /// The root ImportExportXml element of the solution export.
        /// </summary>
        public XElement ExportSolution()
        {
            return XDocument.Load(Path.Combine(_folder, "customizations.xml")).Root;
        }

        /// <summary>
        /// The entity's ribbon, the solution's customizations already in it.
        /// </summary>
        public XElement RetrieveEntityRibbon(string entityName)
        {
            return XDocument.Load(Path.Combine(_folder, entityName + "ribbon.xml")).Root;
        }
    }
}
