// Stand-in for the java.io classes of J#'s runtime library (vjslib) that the add-in calls:
// OutputStream, FileOutputStream(string) and FileInputStream(string) with read(sbyte[]) and
// close(). They hand on to System.IO file streams.
using System;

namespace java.io
{
	/// <summary>A byte sink; here a System.IO stream underneath.</summary>
	public abstract class OutputStream
	{
		internal abstract System.IO.Stream BaseStream { get; }

		public virtual void close()
		{
			BaseStream.Dispose();
		}
	}

	/// <summary>Writes a file, created anew (an existing file is overwritten).</summary>
	public class FileOutputStream : OutputStream
	{
		private readonly System.IO.FileStream m_Stream;

		public FileOutputStream(string name)
		{
			m_Stream = new System.IO.FileStream(name, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		}

		internal override System.IO.Stream BaseStream
		{
			get { return m_Stream; }
		}
	}

	/// <summary>Reads a file from its start.</summary>
	public class FileInputStream
	{
		private readonly System.IO.FileStream m_Stream;

		public FileInputStream(string name)
		{
			m_Stream = new System.IO.FileStream(name, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
		}

		/// <summary>
		/// Fills <paramref name="buffer"/> with up to its length of bytes and returns how many were
		/// read, or -1 at the end of the file.
		/// </summary>
		public virtual int read(sbyte[] buffer)
		{
			byte[] bytes = new byte[buffer.Length];
			int count = m_Stream.Read(bytes, 0, bytes.Length);
			if (count == 0)
				return buffer.Length == 0 ? 0 : -1;
			Buffer.BlockCopy(bytes, 0, buffer, 0, count);
			return count;
		}

		public virtual void close()
		{
			m_Stream.Dispose();
		}
	}
}
