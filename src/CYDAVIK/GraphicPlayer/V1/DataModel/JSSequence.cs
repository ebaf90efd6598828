/*
 * Holds a start and end pair from the animation's sequence list, compared and hashed by value.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
	/// <summary>
	/// Represent a sequence in mouse.
	/// </summary>
	public class JSSequence  {
		public int start;
		public int end;

		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;
			if(System.Object.ReferenceEquals(this, obj))
				return true;
			if(obj.GetType() != typeof(JSSequence))
			{
				return false;
			}
			JSSequence other = (JSSequence)obj;
			return start == other.start && end == other.end;
		}
		public override int GetHashCode()
		{
			// XOR makes (2,5) and (5,2) hash alike, and any pair whose start equals its end hashes
			// to 0.
			return start.GetHashCode() ^ end.GetHashCode();
		}
	}
}
