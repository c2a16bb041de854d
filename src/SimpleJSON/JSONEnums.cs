/*
 * Declares enums for array or object containers and compact or indented text.
 */
namespace SimpleJSON
{
    public enum JSONContainerType
    {
        Array,
        Object,
    }

    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
