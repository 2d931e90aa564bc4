/*
 * Each test opens the Crm folder beside the test binaries and loads the account solution into the
 * static Connection and MainWindow state that Helpers and Deleter read. The tests then check
 * languages, which groups are editable, per-language LocLabel reads and writes, and how a group's
 * scales are deleted and a new scale is recorded as a custom action.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Crm;
using Xunit;

namespace VisualRibbonEditor
{
    // One class, so that the tests that share MainWindow.CurrentSolution run one at a time.
    public class RibbonTests
    {
        /// <summary>
        /// Defined in the diff's CustomActions, so editable; the system group is only in the
        /// ribbon.
        /// </summary>
        private const string AddedGroupId = "new.account.Form.Tools";
        private const string SystemGroupId = "Mscrm.Form.account.MainTab.Actions";

        public RibbonTests()
        {
            // xUnit makes a new instance for each test, so this constructor reloads both files and
            // no test sees another's edits.
            Connection.CurrentConnection = new Connection(new Organization(Path.Combine(AppContext.BaseDirectory, "Crm")));
            MainWindow.CurrentSolution = new Solution(Connection.CurrentConnection.Organization, "account");
        }

        private static XElement RibbonGroup(string id)
        {
            // Single throws when the id is absent or appears twice, so a wrong id fails loudly.
            return MainWindow.CurrentSolution.Ribbon.Descendants("Group").Single(x => Helpers.AttributeValue(x, "Id") == id);
        }

        [Fact]
        public void OpeningTheOrganizationReadsLanguagesDiffAndRibbon()
        {
            Assert.Equal("1033", Connection.CurrentConnection.BaseLanguage);
            Assert.Equal("1033", Connection.CurrentConnection.LastLanguageUsed);
            Assert.Equal(new[] { "1033", "1036" }, MainWindow.CurrentSolution.ProvisionedLanguages);
            Assert.Equal("RibbonDiffXml", MainWindow.CurrentSolution.RibbonDiffXml.Name.LocalName);
            // The ribbon file has one tab holding three groups.
            Assert.Equal(3, MainWindow.CurrentSolution.Ribbon.Descendants("Tab").Single().Element("Groups").Elements("Group").Count());
        }

        [Fact]
        public void OnlyGroupsInTheDiffAreEditable()
        {
            Assert.True(Helpers.IsGroupEditable(AddedGroupId));
            Assert.False(Helpers.IsGroupEditable(SystemGroupId));
        }

        [Fact]
        public void LocLabelsAreReadAndSetPerLanguage()
        {
            Assert.Equal("Outils", Helpers.GetLocLabelTextById("new.account.Form.Tools.Title", "1036"));
            // A language with no Title reads as an empty string, not null.
            Assert.Equal(string.Empty, Helpers.GetLocLabelTextById("new.account.Form.Tools.Hello.LabelText", "1036"));

            Helpers.SetLocLabelTextById("new.account.Form.Tools.Hello.LabelText", "1036", "Bonjour");
            Helpers.SetLocLabelTextById("new.account.Form.Tools.Title", "1033", "Utilities");

            Assert.Equal("Bonjour", Helpers.GetLocLabelTextById("new.account.Form.Tools.Hello.LabelText", "1036"));
            // These checks show that writing one language leaves the other language's text
            // unchanged.
            Assert.Equal("Hello", Helpers.GetLocLabelTextById("new.account.Form.Tools.Hello.LabelText", "1033"));
            Assert.Equal("Utilities", Helpers.GetLocLabelTextById("new.account.Form.Tools.Title", "1033"));
            Assert.Equal("Outils", Helpers.GetLocLabelTextById("new.account.Form.Tools.Title", "1036"));
        }

        [Fact]
        public void TemplateChangeReplacesOnlyThatGroupsScales()
        {
            var group = RibbonGroup(AddedGroupId);
            var scaling = group.Ancestors("Tab").First().Element("Scaling");
            var customActions = MainWindow.CurrentSolution.RibbonDiffXml.Element("CustomActions");

            Deleter.DeleteGroupScales(group);

            Assert.DoesNotContain(scaling.Elements(), x => Helpers.AttributeValue(x, "GroupId") == AddedGroupId);
            // Only this group's entries go; three entries for other groups stay.
            Assert.Equal(3, scaling.Elements().Count());
            // The group's own custom action stays, since none of its definition's child elements
            // carries this GroupId.
            Assert.Equal(new[] { AddedGroupId + ".CustomAction" }, customActions.Elements().Select(x => Helpers.AttributeValue(x, "Id")));

            var maxSize = new XElement("MaxSize", new XAttribute("Id", AddedGroupId + ".MaxSize"), new XAttribute("GroupId", AddedGroupId), new XAttribute("Sequence", "10"));
            scaling.Add(maxSize);
            Helpers.AddCustomActionToDiffXml(maxSize);

            var customAction = customActions.Elements().Last();
            Assert.Equal(AddedGroupId + ".MaxSize.CustomAction", Helpers.AttributeValue(customAction, "Id"));
            // Location is the Id of the MaxSize's parent, the tab's Scaling, plus "._children".
            Assert.Equal("Mscrm.Form.account.MainTab.Scaling._children", Helpers.AttributeValue(customAction, "Location"));
            Assert.Equal("10", Helpers.AttributeValue(customAction, "Sequence"));
            // The definition holds a deep copy equal to the added MaxSize.
            Assert.True(XNode.DeepEquals(maxSize, customAction.Element("CommandUIDefinition").Elements().Single()));
        }
    }
}
