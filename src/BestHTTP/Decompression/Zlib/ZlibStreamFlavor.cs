/*
 * Stream formats ZLIB, DEFLATE and GZIP with explicit distinct values.
 */
namespace BestHTTP.Decompression.Zlib
{
	internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

  }
