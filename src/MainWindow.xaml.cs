using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Crm;

namespace VisualRibbonEditor
{
    public partial class MainWindow : Window
    {
        public static Solution CurrentSolution { get; set; }
        public static MainWindow CurrentMainPage { get; set; }

        private bool _showSections;
        private readonly List<GroupSection> _sections = new List<GroupSection>();

        /// <summary>
        /// Connects to the organization in the folder, opens the entity's solution and draws its ribbon.
        /// </summary>
        public MainWindow(string organizationFolder, string entityName)
        {
            InitializeComponent();

            Connection.CurrentConnection = new Connection(new Organization(organizationFolder));
            CurrentSolution = new Solution(Connection.CurrentConnection.Organization, entityName);
            CurrentMainPage = this;
            RenderRibbon();
        }

        /// <summary>
        /// Redraws each tab's groups side by side in Sequence order. The details area is left alone,
        /// because GroupDetails calls this from its own handlers and goes on editing.
        /// </summary>
        public void RenderRibbon()
        {
            _sections.Clear();
            RibbonArea.Children.Clear();

            foreach (var tab in CurrentSolution.Ribbon.Descendants("Tab"))
            {
                var groupsPanel = new StackPanel { Orientation = Orientation.Horizontal };
                foreach (var group in tab.Element("Groups").Elements("Group").OrderBy(x => int.Parse(Helpers.AttributeValue(x, "Sequence"))))
                {
                    groupsPanel.Children.Add(RenderGroup(tab, group));
                }

                RibbonArea.Children.Add(new GroupBox { Header = Helpers.AttributeValue(tab, "Id"), Content = groupsPanel });
            }
        }

        /// <summary>
        /// A bordered box with one GroupSection per element of the group's layout that has a
        /// TemplateAlias, and the title under them. Controls that match no section go into a
        /// GroupSection with no alias.
        /// </summary>
        private Border RenderGroup(XElement tab, XElement group)
        {
            var controls = group.Element("Controls").Elements().OrderBy(x => int.Parse(Helpers.AttributeValue(x, "Sequence"))).ToList();
            var sectionElements = GetLayout(tab, group).Descendants().Where(x => x.Attribute("TemplateAlias") != null).ToList();
            var aliases = sectionElements.Select(x => Helpers.AttributeValue(x, "TemplateAlias")).ToList();

            var sectionsPanel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var sectionElement in sectionElements)
            {
                var alias = Helpers.AttributeValue(sectionElement, "TemplateAlias");
                sectionsPanel.Children.Add(RenderSection(sectionElement, controls.Where(x => Helpers.AttributeValue(x, "TemplateAlias") == alias)));
            }

            var unmatchedControls = controls.Where(x => !aliases.Contains(Helpers.AttributeValue(x, "TemplateAlias"))).ToList();
            if (unmatchedControls.Any())
            {
                sectionsPanel.Children.Add(RenderSection(null, unmatchedControls));
            }

            var groupPanel = new StackPanel();
            groupPanel.Children.Add(sectionsPanel);
            groupPanel.Children.Add(new TextBlock { Text = ResolveLabel(Helpers.AttributeValue(group, "Title")), HorizontalAlignment = HorizontalAlignment.Center });

            var border = new Border
            {
                Child = groupPanel,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                Margin = new Thickness(2),
                Padding = new Thickness(4)
            };
            border.MouseLeftButtonDown += (sender, e) =>
            {
                var details = new GroupDetails(group);
                details.ShowSectionsLinkButton.Text = GetSectionsLinkText();
                DetailsArea.Content = details;
            };
            return border;
        }

        /// <summary>
        /// The Layout of the group's template named by the Size of the group's MaxSize, else the first.
        /// </summary>
        private XElement GetLayout(XElement tab, XElement group)
        {
            var template = CurrentSolution.Ribbon.Descendants("GroupTemplate").First(x => Helpers.AttributeValue(x, "Id") == Helpers.AttributeValue(group, "Template"));
            var maxSize = tab.Element("Scaling").Elements("MaxSize").FirstOrDefault(x => Helpers.AttributeValue(x, "GroupId") == Helpers.AttributeValue(group, "Id"));
            var size = (maxSize == null) ? null : Helpers.AttributeValue(maxSize, "Size");

            return template.Elements("Layout").FirstOrDefault(x => Helpers.AttributeValue(x, "Title") == size) ?? template.Elements("Layout").First();
        }

        private GroupSection RenderSection(XElement sectionElement, IEnumerable<XElement> controls)
        {
            var section = new GroupSection(sectionElement) { ShowTemplateAlias = _showSections };
            foreach (var control in controls)
            {
                if (control.Name.LocalName == "Button")
                {
                    section.Stack.Children.Add(new TextBlock { Text = ResolveLabel(Helpers.AttributeValue(control, "LabelText")), Margin = new Thickness(2) });
                }
                else
                {
                    section.Stack.Children.Add(new UnsupportedControl(control.Name.LocalName + " controls are not drawn."));
                }
            }

            _sections.Add(section);
            return section;
        }

        /// <summary>
        /// A "$LocLabels:" value is shown in the last language used; any other value as it stands.
        /// </summary>
        private static string ResolveLabel(string value)
        {
            if (value != null && value.StartsWith("$LocLabels:"))
            {
                return Helpers.GetLocLabelTextById(value.Replace("$LocLabels:", ""), Connection.CurrentConnection.LastLanguageUsed);
            }
            return value;
        }

        private string GetSectionsLinkText()
        {
            return _showSections ? "Hide sections" : "Show sections";
        }

        /// <summary>
        /// Turns the section borders and template aliases of every drawn group on or off.
        /// </summary>
        public void ToggleSectionLines(TextBlock link)
        {
            _showSections = !_showSections;
            foreach (var section in _sections)
            {
                section.ShowTemplateAlias = _showSections;
            }
            link.Text = GetSectionsLinkText();
        }

        /// <summary>
        /// Shows the dialog modally and hands its result to the callback once it closes.
        /// </summary>
        public void ShowPopupDialog(WebResourceDialog dialog, Action<object> callback)
        {
            var window = new Window
            {
                Title = "Web Resources",
                Content = dialog,
                Owner = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.ShowDialog();
            callback(dialog.Result);
        }
    }
}
