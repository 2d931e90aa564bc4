using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace VisualRibbonEditor
{
    public static class WebResourceManager
    {
        /// <summary>
        /// WebResourceType codes in the solution export for each kind: 5 png, 6 jpg, 7 gif.
        /// </summary>
        private static readonly Dictionary<ResourceType, string[]> WebResourceTypes = new Dictionary<ResourceType, string[]>
        {
            { ResourceType.Image, new string[] { "5", "6", "7" } }
        };

        /// <summary>
        /// Names of the solution export's web resources of the given kind, without prefix.
        /// </summary>
        public static List<string> GetWebResourceNames(ResourceType type)
        {
            var typeCodes = WebResourceTypes[type];
            return MainWindow.CurrentSolution.WebResources.Elements("WebResource")
                .Where(x => typeCodes.Contains(x.Element("WebResourceType").Value))
                .Select(x => x.Element("Name").Value)
                .ToList();
        }

        /// <summary>
        /// Lets each box complete typed text from the image web resources, as "$webresource:" names.
        /// </summary>
        public static void SetupImageAutoComplete(AutoCompleteBox[] boxes)
        {
            var imageNames = GetWebResourceNames(ResourceType.Image).Select(x => "$webresource:" + x).ToList();
            foreach (var box in boxes)
            {
                box.ItemsSource = imageNames;
            }
        }
    }
}
