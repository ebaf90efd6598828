/*
 * Update loops to run in: Unity's three loops plus a SlowUpdate.
 */
namespace MovementEffects 
{
	public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate }
}
