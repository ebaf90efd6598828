/*
 * Holds the results of a deflate step, ordered from NeedMore to FinishDone; later members mean
 * compression is further along.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore,		// block not completed, need more input or more output
        BlockDone,		// block flush performed
        FinishStarted,	// finish started, need only more output at next deflate
        FinishDone		// finish done, accept no more input or output
    }
}
