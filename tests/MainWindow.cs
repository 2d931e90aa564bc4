namespace VisualRibbonEditor
{
    // Test-only: holds the open solution that the linked files read, as the app's MainWindow does.
    public class MainWindow
    {
        public static Solution CurrentSolution { get; set; }
    }
}
