/*
 * Names the kinds of web resource listed; Image is the only kind.
 */
namespace VisualRibbonEditor
{
    public enum ResourceType
    {
        Image
    }
}
