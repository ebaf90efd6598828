/*
 * Reports whether a line and position are known in JSON text, and if so where.
 */
namespace Newtonsoft.Json
{	
	public interface IJsonLineInfo
	{
		bool    HasLineInfo ();
		int     LineNumber { get; }
		int     LinePosition { get; }
	}
}
