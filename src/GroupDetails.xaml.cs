/*
 * Shows one ribbon group XElement in an editing panel: its Id, its Title and Description in a
 * chosen language, its Sequence, its group template and its popup image. Each edit is written to
 * the source element and usually also to the matching Group under the custom actions diff
 * (GetDiffGroup), and then the ribbon is redrawn through MainWindow.CurrentMainPage. The
 * constructor must set _sourceElement and _isEditable, and fill the language list, before labels
 * and templates are loaded, because those steps read all three. When Helpers.IsGroupEditable is
 * false the panel is read-only and no edit handlers are wired. Pressing Enter in an edit box runs
 * the same save as leaving the box.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace VisualRibbonEditor
{
    public partial class GroupDetails : UserControl
    {
        /// <summary>
        /// The group element this panel shows. Edits write its attributes, and its Id is used to
        /// find the matching diff group.
        /// </summary>
        private XElement _sourceElement;
        /// <summary>
        /// Set once in the constructor. When false, controls are locked, the template picker is
        /// disabled and the label handlers do nothing.
        /// </summary>
        private bool _isEditable;

        /// <summary>
        /// Builds the bare panel with no element bound; any handler that reads _sourceElement needs
        /// the other constructor.
        /// </summary>
        public GroupDetails()
        {
            InitializeComponent();
        }

        public GroupDetails(XElement element)
        {
            InitializeComponent();

            this._sourceElement = element;
            this.IdTextBox.Text = Helpers.AttributeValue(element, "Id");

            // Computed before the language loop and LoadTemplateList, because both branch on it.
            _isEditable = Helpers.IsGroupEditable(Helpers.AttributeValue(element, "Id"));

            // Add the list of languages
            int locId;
            // Only provisioned languages that parse as integer culture ids get an item; any other
            // value is skipped without notice.
            foreach (var solutionLocId in MainWindow.CurrentSolution.ProvisionedLanguages)
            {
                if(int.TryParse(solutionLocId, out locId))
                {
                    var culture = CultureInfo.GetCultureInfo(locId);
                    // Example: "1033" shows "[1033] " plus the native name only, while an id such
                    // as 1036 shows its native name, then " - " and its English name.
                    var itemDisplay = string.Format("[{0}] {1}{2}", 
                        solutionLocId, 
                        culture.NativeName, 
                        (locId == 1033)? string.Empty : " - " + culture.EnglishName);
                    // Tag keeps the raw language id string, which GetSelectedLanguage returns for
                    // loading and saving labels.
                    var comboBoxItem = new ComboBoxItem {Content = itemDisplay, Tag = solutionLocId};

                    LanguageId.Items.Add(comboBoxItem);

                    // Editable groups reopen in the last language used and show the base language
                    // in bold; read-only groups always show the base language.
                    if(_isEditable)
                    {
                        if (solutionLocId == Connection.CurrentConnection.LastLanguageUsed)
                        {
                            LanguageId.SelectedItem = comboBoxItem;
                        }

                        if(solutionLocId == Connection.CurrentConnection.BaseLanguage)
                        {
                            comboBoxItem.FontWeight = FontWeights.Bold;
                        }
                    }
                    else
                    {
                        if (solutionLocId == Connection.CurrentConnection.BaseLanguage)
                        {
                            LanguageId.SelectedItem = comboBoxItem;
                        } 
                    }
                }
            }


            // Labels load after the language list so GetSelectedLanguage sees the selection made
            // above; with nothing selected it falls back to the base language.
            LoadLabel(element, "Title", this.LabelTextBox);
            LoadLabel(element, "Description", this.TooltipTextBox);
            PositionTextBox.Text = Helpers.AttributeValue(element, "Sequence");

            LoadTemplateList();
            Image32TextBox.Text = Helpers.AttributeValue(element, "Image32by32Popup");


            // Read-only system control
            if (!_isEditable)
            {
                ReadOnlyButtonWarining.Visibility = Visibility.Visible;
                this.LanguageId.IsReadOnly = true;
                this.LanguageId.IsEnabled = false;
                this.LabelTextBox.IsReadOnly = true;
                this.TooltipTextBox.IsReadOnly = true;
                this.PositionTextBox.IsReadOnly = true;
                this.MoveLeft.Visibility = Visibility.Collapsed;
                this.MoveRight.Visibility = Visibility.Collapsed;
                this.Image32TextBox.Visibility = Visibility.Collapsed;
                this.Image32TextBoxReadOnly.Visibility = Visibility.Visible;
                this.Image32TextBoxReadOnly.Text = this.Image32TextBox.Text;
                this.BrowseForImage32.Visibility = Visibility.Collapsed;

                // The early return leaves read-only groups without image autocomplete and without
                // Enter-key handlers.
                return;
            }



            WebResourceManager.SetupImageAutoComplete(new AutoCompleteBox[] {this.Image32TextBox});
            // Enter in each box runs the same save as losing focus, so the user can commit without
            // leaving the box.
            this.SetupEnterKeyHandler(this.LabelTextBox, this.LabelTextBox_LostFocus);
            this.SetupEnterKeyHandler(this.TooltipTextBox, this.TooltipTextBox_LostFocus);
            this.SetupEnterKeyHandler(this.PositionTextBox, this.PositionTextBox_LostFocus);
            this.SetupEnterKeyHandler(this.Image32TextBox, this.Image32TextBox_LostFocus);
        }

        private void LoadTemplateList()
        {
            // Only allow the user to change the template when it's an editable group
            if (_isEditable)
            {
                // Ancestors().Last() is the document root, so templates are collected from the
                // whole ribbon XML. The item whose Id equals the group's Template attribute is
                // preselected.
                var relevantTemplates = this._sourceElement.Ancestors().Last().Descendants("GroupTemplate");
                foreach (var templateElement in relevantTemplates)
                {
                    var templateId = Helpers.AttributeValue(templateElement, "Id");
                    var comboItem = new ComboBoxItem();
                    comboItem.Tag = templateId;
                    comboItem.Content = templateId;

                    if (Helpers.AttributeValue(this._sourceElement, "Template") == templateId)
                    {
                        comboItem.IsSelected = true;
                    }

                    TemplatePicker.Items.Add(comboItem);
                }

                TemplatePicker.IsEnabled = true;
                // The handler is attached only after the items are added, so preselecting the
                // current template does not count as a change.
                TemplatePicker.SelectionChanged += new SelectionChangedEventHandler(TemplatePicker_SelectionChanged);
            }
            else
            {
                // Read-only groups get one plain string item, not a ComboBoxItem. The selection
                // handler, which casts to ComboBoxItem, is never attached for them.
                TemplatePicker.Items.Add(Helpers.AttributeValue(this._sourceElement, "Template"));
                TemplatePicker.SelectedIndex = 0;
                TemplatePicker.IsEnabled = false;
            }
        }

        /// <summary>
        /// Switching templates rewrites the group's scaling. It sets Template on both the source
        /// and diff group, deletes the old scales, adds one scale per layout chosen from the new
        /// template, then redraws.
        /// </summary>
        private void TemplatePicker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBoxItem selectedTemplate = (ComboBoxItem)TemplatePicker.SelectedItem;
            string templateId = selectedTemplate.Tag.ToString();

            // Picking the template the group already has changes nothing.
            if (templateId != Helpers.AttributeValue(this._sourceElement, "Template"))
            {
                // Update the attribute for the group
                this._sourceElement.SetAttributeValue("Template", templateId);
                GetDiffGroup().SetAttributeValue("Template", templateId);
                // Old scales are removed first so that the tab keeps only the scales for the new
                // template.
                Deleter.DeleteGroupScales(this._sourceElement);  //remove existing scales elements

                var layoutsInTemplate = GetLayoutNamesFromTemplate(templateId);
                AddScales(layoutsInTemplate);

                MainWindow.CurrentMainPage.RenderRibbon();
            }
        }


        /// <summary>
        /// Returns layout names in scaling order: the first becomes MaxSize in AddScales and any
        /// later ones become Scale entries. The template is found by Id anywhere in the document.
        /// </summary>
        private string[] GetLayoutNamesFromTemplate(string templateId)
        {
            // Get the template element
            var template = this._sourceElement.Ancestors().Last().Descendants("GroupTemplate").Where(x => Helpers.AttributeValue(x, "Id") == templateId).FirstOrDefault();

            // If one of the layouts is named "Popup", return that
            var popupLayout = template.Elements("Layout").Where(x => Helpers.AttributeValue(x, "Title") == "Popup").FirstOrDefault();
            // A layout whose Title is "Popup" takes priority: its LayoutTitle attribute comes
            // first, followed by "Popup".
            if (popupLayout != null)
            {
                string popupLayoutName = Helpers.AttributeValue(popupLayout, "LayoutTitle");
                return new string[] { popupLayoutName, "Popup" };
            }

            // If there are 2 layouts, return those in the proper order          
            if (template.Elements("Layout").Count() >= 2)
            {
                // With three or more layouts, only the first and last are used.
                string firstLayout = Helpers.AttributeValue(template.Elements("Layout").First(), "Title");
                string lastLayout = Helpers.AttributeValue(template.Elements("Layout").Last(), "Title");
                return new string[] {firstLayout, lastLayout};
            }

            // If there is only one layout, return that
            var onlyLayout = Helpers.AttributeValue(template.Elements("Layout").First(), "Title");
            return new string[] { onlyLayout };
        }

        /// <summary>
        /// Adds one scaling element per layout name to the Scaling element of the enclosing Tab,
        /// and records each one in the diff XML.
        /// </summary>
        private void AddScales(string[] layouts)
        {
            var parentScales = this._sourceElement.Ancestors("Tab").First().Element("Scaling");

            for (int i = 0; i < layouts.Length; i++)
            {
                // Example: for group "G" and layouts ["A","B"], this adds MaxSize "G.MaxSize" with
                // Sequence 10 and Size A, then Scale "G.Scale.B" with Sequence 300 and Size B.
                // Every element after the first gets Sequence 300.
                var type = (i == 0) ? "MaxSize" : "Scale";
                var sequence = (i == 0) ? "10" : "300";
                var idSuffix = (i == 0) ? ".MaxSize" : ".Scale." + layouts[i];

                var solutionFileId = Helpers.AttributeValue(_sourceElement, "Id") + idSuffix;

                // Update the xml file
                var solutionElement = new XElement(type);
                solutionElement.SetAttributeValue("Id", solutionFileId);
                solutionElement.SetAttributeValue("GroupId", Helpers.AttributeValue(_sourceElement, "Id"));
                solutionElement.SetAttributeValue("Sequence", sequence);
                solutionElement.SetAttributeValue("Size", layouts[i]);
                parentScales.Add(solutionElement);

                Helpers.AddCustomActionToDiffXml(solutionElement);
            }
            
        }

        #region Label Handlers

        /// <summary>
        /// Saves the text as Title in the selected language; ignored for read-only groups.
        /// </summary>
        private void LabelTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_isEditable) { SaveLabel(this.LabelTextBox, new string[] { "Title" }); }
        }
        private void TooltipTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_isEditable) { SaveLabel(this.TooltipTextBox, new string[] { "Description" }); }
        }
        #endregion
        #region Language Handling

        /// <summary>
        /// Returns the selected item's Tag, or the base language when nothing is selected, for
        /// example when no provisioned language parsed.
        /// </summary>
        private string GetSelectedLanguage()
        {
            if (LanguageId.SelectedItem == null)
            {
                return Connection.CurrentConnection.BaseLanguage;
            }
            var selectedLanguage = (ComboBoxItem)LanguageId.SelectedItem;
            return selectedLanguage.Tag.ToString();
        }
        #endregion
        #region Label methods

        /// <summary>
        /// A value starting with "$LocLabels:" is a reference; the rest of it is the label id, and
        /// its text is looked up in the selected language. Any other value, or a missing attribute
        /// read as empty, is shown as is.
        /// </summary>
        private void LoadLabel(XElement buttonElement, string attributeName, TextBox tb)
        {
            var language = GetSelectedLanguage();
            var attributeValue = Helpers.AttributeValue(buttonElement, attributeName) ?? string.Empty;

            if (attributeValue.StartsWith("$LocLabels:"))
            {
                var locLabelId = attributeValue.Replace("$LocLabels:", "");
                tb.Text = Helpers.GetLocLabelTextById(locLabelId, language);
                return;
            }
            else //text is not translatable
            {
                tb.Text = attributeValue;
                return;
            }
        }

        private void SaveLabel(TextBox tb, string[] attributes)
        {
            SaveLabel(tb, attributes, GetSelectedLanguage());
        }
        /// <summary>
        /// Text starting with a $Resources prefix is stored straight into the attributes of the
        /// source element only, not the diff group.
        /// </summary>
        private void SaveLabel(TextBox tb, string[] attributes, string language)
        {
            var newValue = tb.Text;

            if (newValue.StartsWith("$Resources:") || newValue.StartsWith("$Resources(EntityDisplayName):"))
            {
                foreach (string attribute in attributes)
                {
                    this._sourceElement.SetAttributeValue(attribute, newValue);
                }
                return;
            }
            
            // Otherwise each attribute must already hold a $LocLabels reference, whose text is set
            // for the given language. A plain attribute cannot be edited here, and a message box
            // reports it.
            foreach (string attribute in attributes)
            {
                string attributeValue = Helpers.AttributeValue(this._sourceElement, attribute) ?? string.Empty;

                if (attributeValue.StartsWith("$LocLabels:"))
                {
                    attributeValue = attributeValue.Replace("$LocLabels:", "");
                    Helpers.SetLocLabelTextById(attributeValue, language, newValue);
                }
                else
                {
                    MessageBox.Show("Unable to set label for attribute " + attribute);
                }
            }
        }
        #endregion
        #region Position Handling

        /// <summary>
        /// Valid integers go to SetButtonSequence; anything else puts the stored Sequence back in
        /// the box.
        /// </summary>
        private void PositionTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            int newPosition = 0;
            if (int.TryParse(PositionTextBox.Text, out newPosition))
            {
                SetButtonSequence(this._sourceElement, newPosition);
            }
            else
            {
                // If it's not a valid number, reset it
                PositionTextBox.Text = Helpers.AttributeValue(this._sourceElement, "Sequence");
            }
        }

        /// <summary>
        /// Moves the group one place left among its siblings by choosing a new Sequence value.
        /// </summary>
        private void MoveLeft_Click(object sender, RoutedEventArgs e)
        {
            // Every sibling must have an integer Sequence attribute, or int.Parse throws.
            int currentSequence = int.Parse(this._sourceElement.Attribute("Sequence").Value);

            List<int> allSequences = new List<int>();
            // Get a list of sequences.
            foreach (var b in this._sourceElement.Parent.Elements())
            {
                allSequences.Add(int.Parse(b.Attribute("Sequence").Value));
            }
            allSequences.Sort();

            if (allSequences[0] == currentSequence)
            {
                return; // Already the leftmost button, no more moving to do.
            }

            // Example: with siblings 10, 20, 30 and current 20, the new value is 0, placing the
            // group before 10. SetButtonSequence raises any negative result to 0.
            if (allSequences[1] == currentSequence)
            {
                SetButtonSequence(this._sourceElement, allSequences[0] - 10);
                return; // We're the second button. Being careful with the math, lets just subtract from the first sequence. Always nice to have negative sequences.
            }

            // Example: with [10,20,30,40] and current 40 at index 3, the new value is (30+20)/2 =
            // 25, between 20 and 30.
            for (int i = 0; i < allSequences.Count; i++)
            {
                if (allSequences[i] == currentSequence)
                {
                    // Now we are in the third spot and beyond, cool. Take the average of the buttons to the left
                    int newSequence = (allSequences[i-1] + allSequences[i-2])/2;
                    SetButtonSequence(this._sourceElement, newSequence);
                    return;
                }
            }
        }

        /// <summary>
        /// Mirrors MoveLeft on the sequences sorted in descending order.
        /// </summary>
        private void MoveRight_Click(object sender, RoutedEventArgs e)
        {
            int currentSequence = int.Parse(this._sourceElement.Attribute("Sequence").Value);

            List<int> allSequences = new List<int>();
            // Get a list of sequences.
            foreach (var b in this._sourceElement.Parent.Elements())
            {
                allSequences.Add(int.Parse(b.Attribute("Sequence").Value));
            }

            allSequences.Sort();
            allSequences.Reverse();

            if (allSequences[0] == currentSequence)
            {
                return; // Already the rightmost button, no more moving to do.
            }

            if (allSequences[1] == currentSequence)
            {
                // Example: with [40,30,20,10] and current 30, the new value is 50.
                SetButtonSequence(this._sourceElement, allSequences[0] + 10);
                return; // We're the 2nd-right most button. Being careful with the math, lets just add 10 to the previous sequence
            }

            // Example: with current 20 at index 2, the new value is (30+40)/2 = 35, between 30 and
            // 40.
            for (int i = 0; i < allSequences.Count; i++)
            {
                if (allSequences[i] == currentSequence)
                {
                    // Now we are at least 3 spots from the right. Cool. Take the average of the buttons to the right
                    int newSequence = (allSequences[i-1] + allSequences[i-2])/2;
                    SetButtonSequence(this._sourceElement, newSequence);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the old value from button but writes to _sourceElement; every caller here passes
        /// _sourceElement. When the value changes, it is written to the source and diff group, the
        /// ribbon is redrawn and the text box is synced.
        /// </summary>
        private void SetButtonSequence(XElement button, int newSequence)
        {

            // Can't be negative.
            if (newSequence < 0)
            {
                newSequence = 0;
            }

            var oldSequence = Helpers.AttributeValue(button, "Sequence");
            
            if(newSequence.ToString() != oldSequence)
            {
                this._sourceElement.SetAttributeValue("Sequence", newSequence.ToString());
                GetDiffGroup().SetAttributeValue("Sequence", newSequence.ToString());
                 
                MainWindow.CurrentMainPage.RenderRibbon();
                PositionTextBox.Text = newSequence.ToString();
            }
        }
        #endregion

        #region Image handler

        private void Image32TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateImage(Image32TextBox, "Image32by32Popup");
        }
        /// <summary>
        /// Only text that differs from the stored attribute is written to the source and diff
        /// group, so repeated Enter presses or focus loss do not redraw again.
        /// </summary>
        private void UpdateImage(AutoCompleteBox imageBox, string attributeName)
        {
            string currentImage = Helpers.AttributeValue(this._sourceElement, attributeName);
            if (String.Compare(currentImage, imageBox.Text) != 0)
            {
                // Update both the diff and solution files with the new image.
                this._sourceElement.SetAttributeValue(attributeName, imageBox.Text);
                GetDiffGroup().SetAttributeValue(attributeName, imageBox.Text);
                MainWindow.CurrentMainPage.RenderRibbon();
            }
        }
        #endregion
        #region Keyhandling

        /// <summary>
        /// On key-up of Return, calls the given handler with the control as sender.
        /// </summary>
        private void SetupEnterKeyHandler(Control c, Action<object, RoutedEventArgs> method)
        {
            c.KeyUp += (sender, e) =>
                   {
                       if (e.Key == Key.Return)
                       {
                           method.Invoke(c, e);
                       }
                   };
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Looks up the Group with the same Id among the custom actions from
        /// Helpers.GetCustomActions. FirstOrDefault returns null when no such group exists.
        /// </summary>
        private XElement GetDiffGroup()
        {
            var id = this._sourceElement.Attribute("Id").Value;
            var customActionsElement = Helpers.GetCustomActions();

            return customActionsElement.Descendants("Group").Where(x => x.Attribute("Id").Value == id).FirstOrDefault();
        }
        #endregion


        /// <summary>
        /// Clicking the link toggles section outlines on the rendered ribbon.
        /// </summary>
        private void ShowSectionsLinkButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.CurrentMainPage.ToggleSectionLines((TextBlock)sender);
        }

        /// <summary>
        /// Keyboard version of the click above, triggered by Enter.
        /// </summary>
        private void ShowSectionsLinkButton_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MainWindow.CurrentMainPage.ToggleSectionLines((TextBlock)sender);
            }
        }

        /// <summary>
        /// For an editable group, the typed labels are first saved under the language being left
        /// (the removed item's Tag), then the new language is stored as LastLanguageUsed. Labels
        /// are then reloaded in the new language. Saving after the reload would overwrite the text
        /// being saved.
        /// </summary>
        private void LanguageId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && _isEditable)
            {
                ComboBoxItem removedLanguage = (ComboBoxItem)e.RemovedItems[0];

                // Save the current label and tooltip in the last selected language
                var selectedLanguage = removedLanguage.Tag.ToString();
                if (_isEditable)
                {
                    this.SaveLabel(this.LabelTextBox, new string[] { "Title" }, selectedLanguage);
                    this.SaveLabel(this.TooltipTextBox, new string[] { "Description" }, selectedLanguage);

                    Connection.CurrentConnection.LastLanguageUsed = GetSelectedLanguage();
                }
            }

            // Load the label and tooltip for the current language
            this.LoadLabel(this._sourceElement, "Title", this.LabelTextBox);
            this.LoadLabel(this._sourceElement, "Description", this.TooltipTextBox);
        }

        private void BrowseForImage32_Click(object sender, RoutedEventArgs e)
        {
            BrowseForImage(Image32TextBox, "Image32by32Popup");
        }

        /// <summary>
        /// Opens the web resource dialog with the current value minus its "$webresource:" prefix;
        /// blank text becomes empty. When the dialog closes with a non-null result, the prefix is
        /// added back and the image is saved through UpdateImage.
        /// </summary>
        private void BrowseForImage(AutoCompleteBox acBox, string attributeName)
        {
            var currentResource = acBox.Text;
            if (string.IsNullOrWhiteSpace(currentResource))
            {
                currentResource = string.Empty;
            }

            var dialog = new WebResourceDialog(ResourceType.Image, currentResource.Replace("$webresource:", ""));

            MainWindow.CurrentMainPage.ShowPopupDialog(dialog, (object result) =>
            {
                if (result != null)
                {
                    acBox.Text = "$webresource:" + result.ToString();
                    this.UpdateImage(acBox, attributeName);
                }
            });



        }
    }
}
