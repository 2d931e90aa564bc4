/*
 * Shows the template alias and display mode of an overflow section as a short label, with the full
 * values in its tooltip. ShowTemplateAlias turns the border and label on or off together.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace VisualRibbonEditor
{
    public partial class GroupSection : UserControl
    {
        private bool _showTemplateAlias;

        public GroupSection(XElement overflowSection)
        {
            InitializeComponent();

            // A null section leaves the label empty.
            if (overflowSection != null)
            {
                var alias = Helpers.AttributeValue(overflowSection, "TemplateAlias");
                var size = Helpers.AttributeValue(overflowSection, "DisplayMode");

                // Example: alias "o1" with DisplayMode Large shows " o1/Lg "; any other mode is
                // shown unchanged.
                if (size == "Large") { size = "Lg"; }
                if (size == "Medium") { size = "Md"; }
                if (size == "Small") { size = "Sm"; }

                this.SectionTemplateAlias.Text = string.Format(" {0}/{1} ", alias, size);

                var alt = new StringBuilder();
                alt.AppendLine("Template Alias: " + alias);
                alt.AppendLine("Display Mode: " + Helpers.AttributeValue(overflowSection, "DisplayMode"));
                this.SectionTemplateAlias.ToolTip = alt.ToString();
            }
            else
            {
                this.SectionTemplateAlias.Text = string.Empty;
            }
        }

        /// <summary>
        /// True draws a one-pixel border and shows the label; false removes both.
        /// </summary>
        public bool ShowTemplateAlias
        {
            get { return _showTemplateAlias; }
            set
            {
                _showTemplateAlias = value;

                if (_showTemplateAlias)
                {
                    SectionBorder.BorderThickness = new Thickness(1, 1, 1, 1);
                    this.SectionTemplateAlias.Visibility = Visibility.Visible;
                }
                else
                {
                    SectionBorder.BorderThickness = new Thickness(0);
                    this.SectionTemplateAlias.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
