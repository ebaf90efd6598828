/*
 * Chooses compact JSON output (None) or indented output.
 */
namespace Newtonsoft.Json
{
    public enum Formatting { None = 0, Indented = 1 }
}
