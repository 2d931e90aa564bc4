using System.Linq;
using System.Xml.Linq;

namespace VisualRibbonEditor
{
    public static class Deleter
    {
        /// <summary>
        /// Removes the group's MaxSize and Scale elements from its tab's Scaling, and the diff's
        /// custom actions that add them.
        /// </summary>
        public static void DeleteGroupScales(XElement group)
        {
            var groupId = Helpers.AttributeValue(group, "Id");

            group.Ancestors("Tab").First().Element("Scaling").Elements()
                .Where(x => Helpers.AttributeValue(x, "GroupId") == groupId)
                .Remove();

            Helpers.GetCustomActions().Elements("CustomAction")
                .Where(x => x.Elements("CommandUIDefinition").Elements().Any(e => Helpers.AttributeValue(e, "GroupId") == groupId))
                .Remove();
        }
    }
}
