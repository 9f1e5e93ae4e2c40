using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelneNex.Utils
{
	/// <summary>
	/// Base for objects saved as XML at ClassInstancePath, with a dirty flag so unchanged data is
	/// not rewritten.
	/// </summary>
	public partial class SerializableClass
	{
		protected string m_sClassInstancePath;
		protected bool m_bClassDataDirty;
		protected GenericLogger m_GenericLogger;

		#region properties
		[XmlIgnore]
		public string ClassInstancePath
		{
			get{ return m_sClassInstancePath; }
			set{ m_sClassInstancePath = value;}
		}
		[XmlIgnore]
		public GenericLogger GenericLogger
		{
			get{ return m_GenericLogger;}
			set{ m_GenericLogger = value;}
		}
		#endregion

		public SerializableClass()
		{
			// Starts dirty so a fresh instance with defaults is written even when no setting was
			// changed.
			m_bClassDataDirty = true;
		}
		~SerializableClass()
		{
			// Finalizer saves any pending changes, so a dirty instance is written when it is
			// collected even if nobody called WriteToDisk. Nothing may escape a finalizer: the
			// logger a failed save writes to may itself be finalized already.
			try
			{
				WriteToDisk();
			}
			catch( Exception )
			{
			}
		}
		private void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
		{
			if( m_GenericLogger != null)
				m_GenericLogger.WriteString( GenericLogger.LogSeverity.Error, "Unknown Node:{0}\t{1}", e.Name,e.Text );
			// Marking dirty after unknown XML means the next write rewrites the file in the
			// current schema.
			m_bClassDataDirty = true;
		}
		private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			System.Xml.XmlAttribute attr = e.Attr;
			if( m_GenericLogger != null)
				m_GenericLogger.WriteString( GenericLogger.LogSeverity.Error, "Unknown attribute {0}='{1}'", attr.Name,attr.Value );
			m_bClassDataDirty = true;
		}
		private void serializer_UnknownElement(object sender, XmlElementEventArgs e)
		{
			System.Xml.XmlElement elem = e.Element;
			if( m_GenericLogger != null)
				m_GenericLogger.WriteString( GenericLogger.LogSeverity.Error, "Unknown Element {0}='{1}'", elem.Name, elem.Value );
			m_bClassDataDirty = true;
		}
		public void ReadFromDisk()
		{
			// A missing file leaves the constructor defaults in place and the instance still
			// dirty.
			if( !System.IO.File.Exists( m_sClassInstancePath ) )
				return;

			FileStream inputFile = null;
			try
			{
				Type thisType = this.GetType();
				inputFile = new System.IO.FileStream(m_sClassInstancePath, FileMode.Open);

				XmlSerializer serializer = new XmlSerializer(thisType);
				serializer.UnknownNode +=new XmlNodeEventHandler(serializer_UnknownNode);
				serializer.UnknownAttribute +=new XmlAttributeEventHandler(serializer_UnknownAttribute);
				serializer.UnknownElement +=new XmlElementEventHandler(serializer_UnknownElement);

				// Use the Deserialize method to restore the object's state with
				// data from the XML file
				object deserializedObject = serializer.Deserialize(inputFile);

				// A file holding a different serialized type is rejected, leaving this instance
				// unchanged.
				if( thisType.Equals( deserializedObject.GetType() ) == false )
				{
					if( m_GenericLogger != null )
						m_GenericLogger.WriteString( GenericLogger.LogSeverity.Error, "type mismatch!" );
					inputFile.Close();
					return;
				}
				SerializableClass deserializedInstance = deserializedObject as SerializableClass;
				// The temporary copy is marked clean so its own finalizer does not write it back
				// to disk.
				deserializedInstance.m_bClassDataDirty = false;
				inputFile.Close();

				// Only non-public instance fields are copied into this object, so the deserialized
				// values replace the defaults set by the constructor. This class's own fields (path,
				// logger, dirty flag) are not read from the file and stay as they are.
				FieldInfo[] fields = thisType.GetFields( BindingFlags.NonPublic | BindingFlags.Instance);
				foreach( FieldInfo field in fields )
				{
					if( field.DeclaringType != typeof( SerializableClass ) )
						field.SetValue( this, field.GetValue( deserializedObject ) );
				}
				//This function won't clear the flag... so do it now
				m_bClassDataDirty = false;

			}
			catch( Exception e )
			{
				if( inputFile != null )
					inputFile.Close();
				if( m_GenericLogger != null )
					m_GenericLogger.WriteString( GenericLogger.LogSeverity.Error, "{0}\r\n{1}", e.Message, e.StackTrace );
			}
		}

	}
}
