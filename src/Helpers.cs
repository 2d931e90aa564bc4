using System.Linq;
using System.Xml.Linq;

namespace VisualRibbonEditor
{
    /// <summary>
    /// Reads and edits the open solution's RibbonDiffXml.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Returns null when the element lacks the attribute.
        /// </summary>
        public static string AttributeValue(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            return (attribute == null) ? null : attribute.Value;
        }

        /// <summary>
        /// Only groups that this solution added, and so the diff's CustomActions hold, are editable.
        /// </summary>
        public static bool IsGroupEditable(string groupId)
        {
            return GetCustomActions().Descendants("Group").Any(x => AttributeValue(x, "Id") == groupId);
        }

        public static string GetLocLabelTextById(string id, string languageCode)
        {
            var title = GetLocLabelTitle(id, languageCode);
            return (title == null) ? string.Empty : AttributeValue(title, "description");
        }

        /// <summary>
        /// Adds the LocLabel and its Title for the language where they are missing.
        /// </summary>
        public static void SetLocLabelTextById(string id, string languageCode, string text)
        {
            var title = GetLocLabelTitle(id, languageCode);
            if (title == null)
            {
                var locLabels = MainWindow.CurrentSolution.RibbonDiffXml.Element("LocLabels");
                var locLabel = locLabels.Elements("LocLabel").FirstOrDefault(x => AttributeValue(x, "Id") == id);
                if (locLabel == null)
                {
                    locLabel = new XElement("LocLabel", new XAttribute("Id", id), new XElement("Titles"));
                    locLabels.Add(locLabel);
                }

                title = new XElement("Title", new XAttribute("languagecode", languageCode));
                locLabel.Element("Titles").Add(title);
            }

            title.SetAttributeValue("description", text);
        }

        /// <summary>
        /// Adds a CustomAction holding a copy of the element, placed under the element's parent.
        /// </summary>
        public static void AddCustomActionToDiffXml(XElement element)
        {
            var customAction = new XElement("CustomAction",
                new XAttribute("Id", AttributeValue(element, "Id") + ".CustomAction"),
                new XAttribute("Location", AttributeValue(element.Parent, "Id") + "._children"),
                new XAttribute("Sequence", AttributeValue(element, "Sequence")),
                new XElement("CommandUIDefinition", new XElement(element)));

            GetCustomActions().Add(customAction);
        }

        internal static XElement GetCustomActions()
        {
            return MainWindow.CurrentSolution.RibbonDiffXml.Descendants("CustomActions").First();
        }

        private static XElement GetLocLabelTitle(string id, string languageCode)
        {
            return MainWindow.CurrentSolution.RibbonDiffXml.Elements("LocLabels").Elements("LocLabel")
                .Where(x => AttributeValue(x, "Id") == id)
                .Elements("Titles").Elements("Title")
                .FirstOrDefault(x => AttributeValue(x, "languagecode") == languageCode);
        }
    }
}
