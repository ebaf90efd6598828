namespace CYDAVIK.Core.V1.Utils
{
	/// <summary>
	/// The school level the student homepage is drawn for (pre-k classroom or first-grade classroom).
	/// </summary>
	public enum School
	{
		PRE_K,
		FIRST_GRADE
	}
}
