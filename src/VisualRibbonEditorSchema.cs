/*
 * Field-only classes describing a schema of element types, their children and attributes, and each
 * attribute's options and flags.
 */
namespace VisualRibbonEditor
{
    public class ElementType
    {
        public string ElementName;
        /// <summary>
        /// Children are held as element-name strings, not ElementType references.
        /// </summary>
        public string[] ChildElements;
        public AttributeType[] Attributes;
        public string TextFormat;
        public string NewChildTooltip;
        public string Description;
    }
    public class AttributeType
    {
        public string AttributeName;
        public string[] OptionValues;
        public string[] OptionDisplayNames;
        public bool FreeText;
        public bool IsRequired;
     }
}
