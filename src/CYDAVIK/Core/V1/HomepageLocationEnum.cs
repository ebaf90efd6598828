namespace CYDAVIK.Core.V1
{
	/// <summary>
	/// Which homepage the student homepage controller is showing: the regular student homepage or
	/// the library.
	/// </summary>
	public enum HomepageLocationEnum
	{
		StudentHomepage,
		Library
	}
}
