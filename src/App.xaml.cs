using System.Windows;

namespace VisualRibbonEditor
{
    public partial class App : Application
    {
        /// <summary>
        /// The command line is "&lt;organization folder&gt; &lt;entity&gt;".
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new VisualRibbonEditor.MainWindow(e.Args[0], e.Args[1]).Show();
        }
    }
}
