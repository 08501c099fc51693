/*
 * Collects written bytes in a memory stream; GetAllBytes rewinds and copies everything written so
 * far.
 */
using System.IO;

public class ByteArray
{
	private MemoryStream stream;
	private BinaryWriter writer;
	
	public ByteArray() {
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	public void writeByte(byte value) {
		writer.Write(value);
	}

	public byte[] GetAllBytes() {
		byte[] bytes = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(bytes, 0, bytes.Length);
		return bytes;
	}
}
