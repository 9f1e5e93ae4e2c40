using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using WelneNex.Utils;

namespace WelneNex.Utils {
/// <summary>
/// Base for settings objects saved as XML at ClassInstancePath; a subclass is written with its own
/// runtime type, so its public members define the file format.
/// </summary>
public class SerializableClass {
	protected string m_sClassInstancePath;
	protected bool m_bClassDataDirty;
	protected GenericLogger m_GenericLogger;

	[XmlIgnore]
	public string ClassInstancePath {
		set {
			m_sClassInstancePath = value;
		}
		get {
			return m_sClassInstancePath;
		}
	}

	[XmlIgnore]
	public GenericLogger GenericLogger {
		get {
			return m_GenericLogger;
		}
		set {
			m_GenericLogger = value;
		}
	}

	public SerializableClass() {
		// A new instance counts as dirty so that defaults are written on the first WriteToDisk
		// even if nothing is set.
		m_bClassDataDirty = true;
	}
	~SerializableClass() {
		// The finalizer saves unsaved changes, so this may run on the finalizer thread after the
		// logger or path are gone.
		WriteToDisk();
	}


	private void serializer_UnknownNode(object sender, XmlNodeEventArgs e) {
		if(m_GenericLogger != null) {
			m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Unknown Node:{0}\t{1}", e.Name, e.Text);
		}
		// Marking dirty after unknown input means the next write rewrites the file in the current
		// format.
		m_bClassDataDirty = true;
	}
	private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e) {
		System.Xml.XmlAttribute attr = e.Attr;
		if(m_GenericLogger != null) {
			m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Unknown attribute {0}='{1}'", attr.Name, attr.Value);
		}
		m_bClassDataDirty = true;
	}
	private void serializer_UnknownElement(object sender, XmlElementEventArgs e) {
		System.Xml.XmlElement element = e.Element;
		if(m_GenericLogger != null) {
			m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Unknown Element {0}='{1}'", element.Name, element.Value);
		}
		m_bClassDataDirty = true;
	}

	/// <summary>
	/// A missing file leaves the constructor defaults in place. Errors are logged, not thrown, and
	/// keep the current values.
	/// </summary>
	public void ReadFromDisk() {
		if(!File.Exists(m_sClassInstancePath)) {
			return;
		}
		FileStream fs = null;
		try {
			Type thisClass = this.GetType();
			fs = new FileStream(m_sClassInstancePath, FileMode.Open);
			
			XmlSerializer serializer = new XmlSerializer(thisClass);
			serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
			serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
			serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);				
			object obj = serializer.Deserialize(fs);
			// Deserialize always yields the root type of the XML; a file written by another
			// subclass is rejected here.
			if(!thisClass.Equals(obj.GetType())) {
				if(m_GenericLogger != null) {
					m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "type mismatch!");
				}
				return;
			}

			SerializableClass serializableClass = obj as SerializableClass;
			// Clearing the flag on the throwaway copy stops its finalizer from writing over the
			// file just read.
			serializableClass.m_bClassDataDirty = false;

			fs.Close();

			// Only public instance fields are copied; values behind private fields and properties
			// stay in the deserialized copy.
			FieldInfo[] fieldInfo = thisClass.GetFields(BindingFlags.Instance | BindingFlags.Public);
	
			foreach (FieldInfo field in fieldInfo) {
				field.SetValue(this, field.GetValue(obj));
			}
			// This clears any dirty flag raised by the unknown-node handlers during Deserialize.
			m_bClassDataDirty = false;
		}
		catch(Exception e) {
			if(fs != null) {
				fs.Close();
			}
			if(m_GenericLogger != null) {
				m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace);
			}
		}
	}

	/// <summary>
	/// Writes only when dirty. A null path is skipped silently, an empty one is logged.
	/// </summary>
	public void WriteToDisk() {
		if(m_bClassDataDirty == false) {
			return;
		}
		if(m_sClassInstancePath == null) {
			return;
		}
		if(m_sClassInstancePath == string.Empty) {
			if(m_GenericLogger != null) {
				m_GenericLogger.WriteString(WelneNex.Utils.GenericLogger.LogSeverity.Error, "Empty m_sClassInstancePath");  //do not need to localize
			}
			return;
		}
		// Writing to a side file first leaves the old file intact if serialization fails partway.
		string sTempFileName = m_sClassInstancePath + ".temp";
		FileStream fs = null;
		try {
			string directory = Path.GetDirectoryName(m_sClassInstancePath);
			if(Directory.Exists(directory) == false) {
				Directory.CreateDirectory(directory);
			}
			fs = new FileStream(sTempFileName, FileMode.Create);
			XmlSerializer serializer = new XmlSerializer(this.GetType());
			serializer.Serialize(fs, this);
			fs.Close();
			if(File.Exists(m_sClassInstancePath)) {
				// File.Move fails if the target exists, so the old file is deleted first.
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
		// The flag is cleared even after a failed write, so a failure is not retried until the
		// data changes.
		m_bClassDataDirty = false;
	}
}
} //namespace WelneNex.Utils
