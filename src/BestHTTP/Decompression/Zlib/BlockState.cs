namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Explicit values pin each state's number, so reordering members does not change them.
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// need more data
        /// </summary>
        NeedMore = 0,

        /// <summary>
        /// block done
        /// </summary>
        BlockDone = 1,

        /// <summary>
        /// finish started, need only more output at next deflate
        /// </summary>
        FinishStarted = 2,

        /// <summary>
        /// finish done, accept no more input or output 
        /// </summary>
        FinishDone = 3
    }
}
