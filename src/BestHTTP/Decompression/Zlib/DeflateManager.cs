namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// This status is returned after each block step. It tells the caller whether to supply more
    /// input, supply more output space, or stop.
    /// </summary>
    internal enum BlockState
    {
        NeedMore, // block not completed, need more input or more output
        BlockDone, // block flush performed
        FinishStarted, // finish started, need only more output at next deflate
        FinishDone // finish done, accept no more input or output
    };

    /// <summary>
    /// Chooses the compression routine. Store copies bytes unchanged, Fast uses quick string
    /// matching, and Slow uses lazy matching to get a better ratio.
    /// </summary>
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// General strategy which can be used to compress data.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// This strategy is used to compress the data with the default settings.
        /// </summary>
        Default = 0,
        
        /// <summary>
        /// This strategy forces Huffman encoding only (no string match).
        /// </summary>
        HuffmanOnly = 2,
        
        /// <summary>
        /// This strategy is used to compress the data with increased sliding window.
        /// </summary>
        Filtered = 1
    }

	///<summary>
	/// The compression mode used with DeflateStream and GZipStream.
	///</summary>
	public enum CompressionMode 
	{
        /// <summary>
        /// Used when compressing data.
        /// </summary>
		Compress,

        /// <summary>
        /// Used when decompressing data.
        /// </summary>
		Decompress
	}

 	///<summary>
	/// The compression flush used with DeflateStream and GZipStream.
	///</summary>
    public enum FlushType
    {
        /// <summary>
        /// Default value.
        /// </summary>
        None,

        /// <summary>
        /// Call Flush when you want to flush the pending data into the output stream.
        /// </summary>
        Partial,
        
        /// <summary>
        /// Not used right now.
        /// </summary>
        Sync,

        /// <summary>
        /// Not used right now.
        /// </summary>
        Full,

        /// <summary>
        /// Not used right now.
        /// </summary>
        Finish
    }
}
