/*
 * A user control that shows an optional message in its Message text block.
 */
using System.Windows.Controls;

namespace VisualRibbonEditor
{
    public partial class UnsupportedControl : UserControl
    {
        public UnsupportedControl()
        {
            this.InitializeComponent();
        }
        public UnsupportedControl(string message)
        {
            this.InitializeComponent();
            this.Message.Text = message;
        }
    }
}
