/*
 * Saves the object as XML to its instance path, but only when it is marked dirty.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using WelneNex.Utils;

namespace WelneNex.Utils {
public partial class SerializableClass {







	public void WriteToDisk() {
		if(m_bClassDataDirty == false) {
			return;
		}
		if(m_sClassInstancePath == null) {
			return;
		}
		// A null path returns silently; an empty one is logged as an error.
		if(m_sClassInstancePath == string.Empty) {
			if(m_GenericLogger != null) {
				m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Empty m_sClassInstancePath");  //do not need to localize
			}
			return;
		}
		// For example, a path of settings.xml is first written as settings.xml.temp.
		string sTempFileName = m_sClassInstancePath + ".temp";
		FileStream fs = null;
		try {
			string directory = Path.GetDirectoryName(m_sClassInstancePath);
			if(directory != string.Empty && Directory.Exists(directory) == false) {
				Directory.CreateDirectory(directory);
			}
			fs = new FileStream(sTempFileName, FileMode.Create);
			XmlSerializer serializer = new XmlSerializer(this.GetType());
			serializer.Serialize(fs, this);
			fs.Close();
			// File.Move throws if the destination exists, so the old file is deleted first.
			if(File.Exists(m_sClassInstancePath)) {
				File.Delete(m_sClassInstancePath);
			}
			File.Move(sTempFileName, m_sClassInstancePath);
		}
		catch(Exception e) {
			if(fs != null) {
				fs.Close();
			}
			if(File.Exists(sTempFileName)) {
				File.Delete(sTempFileName);
			}
			if(m_GenericLogger != null) {
				m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}
		// The flag is also cleared after a caught failure, so no retry happens until the data is
		// marked dirty again.
		m_bClassDataDirty = false;
	}
}
} //namespace WelneNex.Utils
