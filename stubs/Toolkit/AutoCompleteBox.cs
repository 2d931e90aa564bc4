// Stand-in for the toolkit's AutoCompleteBox: an editable ComboBox, so Text, ItemsSource, LostFocus
// and KeyUp work and typed text completes from its items.
namespace System.Windows.Controls
{
    public class AutoCompleteBox : ComboBox
    {
        public AutoCompleteBox()
        {
            this.IsEditable = true;
        }
    }
}
