// Stand-in for the java.util.zip classes of J#'s runtime library (vjslib) that the add-in calls:
// ZipEntry(string) and ZipOutputStream(OutputStream) with setLevel, putNextEntry,
// write(sbyte[], int, int), closeEntry and close. They hand on to System.IO.Compression.ZipArchive.
using System;
using System.IO.Compression;

namespace java.util.zip
{
	/// <summary>One entry of a zip archive, named by its path inside the archive ("src/a.cs").</summary>
	public class ZipEntry
	{
		private readonly string m_sName;

		public ZipEntry(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			m_sName = name;
		}

		public virtual string getName()
		{
			return m_sName;
		}
	}

	/// <summary>
	/// Writes a zip archive to a stream: each putNextEntry starts an entry, the writes after it
	/// are its bytes, closeEntry ends it, close finishes the archive and closes the stream.
	/// </summary>
	public class ZipOutputStream : java.io.OutputStream
	{
		private readonly java.io.OutputStream m_Out;
		private readonly ZipArchive m_Archive;
		private System.IO.Stream m_EntryStream;
		private CompressionLevel m_Level = CompressionLevel.Optimal;

		public ZipOutputStream(java.io.OutputStream output)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			m_Out = output;
			m_Archive = new ZipArchive(output.BaseStream, ZipArchiveMode.Create, true);
		}

		internal override System.IO.Stream BaseStream
		{
			get { return m_Out.BaseStream; }
		}

		/// <summary>
		/// The deflate level, 0 (stored) to 9 (smallest), for the entries put after it; -1 is the
		/// default. System.IO.Compression knows three levels: 0 stores, 1 to 5 are the fast level
		/// and 6 to 9 (and the default) the optimal one.
		/// </summary>
		public virtual void setLevel(int level)
		{
			if (level < -1 || level > 9)
				throw new ArgumentOutOfRangeException("level", level, "The level must be -1 or between 0 and 9.");

			if (level == 0)
				m_Level = CompressionLevel.NoCompression;
			else if (level >= 1 && level <= 5)
				m_Level = CompressionLevel.Fastest;
			else
				m_Level = CompressionLevel.Optimal;
		}

		public virtual void putNextEntry(ZipEntry entry)
		{
			if (entry == null)
				throw new ArgumentNullException("entry");
			closeEntry();
			m_EntryStream = m_Archive.CreateEntry(entry.getName(), m_Level).Open();
		}

		public virtual void write(sbyte[] buffer, int offset, int length)
		{
			if (m_EntryStream == null)
				throw new InvalidOperationException("No zip entry is open: putNextEntry must come first.");

			byte[] bytes = new byte[length];
			Buffer.BlockCopy(buffer, offset, bytes, 0, length);
			m_EntryStream.Write(bytes, 0, length);
		}

		public virtual void closeEntry()
		{
			if (m_EntryStream == null)
				return;
			m_EntryStream.Dispose();
			m_EntryStream = null;
		}

		public override void close()
		{
			closeEntry();
			m_Archive.Dispose();
			m_Out.close();
		}
	}
}
