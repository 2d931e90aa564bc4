using System.Windows;
using System.Windows.Controls;

namespace VisualRibbonEditor
{
    /// <summary>
    /// Lists the web resources of one kind. Result is the chosen name on OK, and null on Cancel or
    /// when the window is closed.
    /// </summary>
    public partial class WebResourceDialog : UserControl
    {
        public object Result { get; private set; }

        public WebResourceDialog(ResourceType type, string currentName)
        {
            InitializeComponent();

            this.ResourceList.ItemsSource = WebResourceManager.GetWebResourceNames(type);
            this.ResourceList.SelectedItem = currentName;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = this.ResourceList.SelectedItem;
            Window.GetWindow(this).Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
