/*
 * Each method reads the value in the reader's own little-endian order, then reverses its bytes, so
 * the stream advances exactly as the plain Read call would.
 */
using System;
using System.IO;
using System.Buffers.Binary;

namespace HELLYEAH_Shared
{
	/// <summary>
	/// Reads big-endian values (files authored for the Xbox 360) with a little-endian BinaryReader.
	/// </summary>
	public static class BinaryReaderEndianExtensions
	{
		public static short ReadInt16ConvertEndian(this BinaryReader _reader)
		{
			// Example: bytes 01 02 are read as 0x0201 and reversed to 0x0102, which is 258.
			return BinaryPrimitives.ReverseEndianness(_reader.ReadInt16());
		}

		public static ushort ReadUInt16ConvertEndian(this BinaryReader _reader)
		{
			return BinaryPrimitives.ReverseEndianness(_reader.ReadUInt16());
		}

		public static int ReadInt32ConvertEndian(this BinaryReader _reader)
		{
			return BinaryPrimitives.ReverseEndianness(_reader.ReadInt32());
		}

		public static uint ReadUInt32ConvertEndian(this BinaryReader _reader)
		{
			return BinaryPrimitives.ReverseEndianness(_reader.ReadUInt32());
		}

		public static float ReadSingleConvertEndian(this BinaryReader _reader)
		{
			// The float is swapped as its raw 32 bits and only then reinterpreted as a float.
			return BitConverter.Int32BitsToSingle(BinaryPrimitives.ReverseEndianness(_reader.ReadInt32()));
		}
	}
}
