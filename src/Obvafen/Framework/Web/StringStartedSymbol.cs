/*
 * Names the two quote characters a string can start with.
 */
namespace Obvafen.Framework.Web
{
    public enum StringStartedSymbol
    {
        SingleQuotes,
        DoubleQuotes
    }
}
