using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Serialization;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET {
/// <summary>
/// Per-project tracked state. StringDictionary cannot be XML-serialized, so each dictionary is
/// saved through a DictionaryEntry array property.
/// </summary>
public class ReflectorFileData : SerializableClass {
	private StringDictionary	m_DictionaryCheckedItems;
	private DictionaryEntry[]	m_DictionaryCheckedItemEntries;
	private StringDictionary	m_DictionaryAllFiles;
	private DictionaryEntry[]	m_DictionaryAllFileEntries;
	private StringDictionary	m_DictionaryEnvironment;
	private DictionaryEntry[]	m_DictionaryEnvironmentEntries;
	private bool				m_bActive;

	public bool Active {
		get {
			return m_bActive;
		}
		set {
			m_bActive = value;
		}
	}

	[XmlIgnore]
	public StringDictionary DictionaryCheckedItems {
		get {
			return m_DictionaryCheckedItems;
		}
		set {
			m_DictionaryCheckedItems = value;
		}
	}
	/// <summary>
	/// The getter copies a new snapshot on each call; changes to the returned array do not reach
	/// the dictionary.
	/// </summary>
	public DictionaryEntry[] DictionaryCheckedItemEntries {
		get {
			m_DictionaryCheckedItemEntries = new DictionaryEntry[m_DictionaryCheckedItems.Count];
			m_DictionaryCheckedItems.CopyTo(m_DictionaryCheckedItemEntries, 0);
			return m_DictionaryCheckedItemEntries;
		}
		// The setter replaces the contents. A duplicate key in the array makes Add throw.
		set {
			m_DictionaryCheckedItems.Clear();
			m_DictionaryCheckedItemEntries = value;
			foreach(DictionaryEntry de in m_DictionaryCheckedItemEntries) {
				m_DictionaryCheckedItems.Add(de.Key as String, de.Value as String);
			}
		}
	}

	[XmlIgnore]
	public StringDictionary DictionaryAllFiles {
		get {
			return m_DictionaryAllFiles;
		}
		set {
			m_DictionaryAllFiles = value;
		}
	}
	public DictionaryEntry[] DictionaryAllFileEntries {
		get {
			m_DictionaryAllFileEntries = new DictionaryEntry[m_DictionaryAllFiles.Count];
			m_DictionaryAllFiles.CopyTo(m_DictionaryAllFileEntries, 0);
			return m_DictionaryAllFileEntries;
		}
		set {
			m_DictionaryAllFiles.Clear();
			m_DictionaryAllFileEntries = value;
			foreach(DictionaryEntry de in m_DictionaryAllFileEntries) {
				m_DictionaryAllFiles.Add(de.Key as String, de.Value as String);
			}
		}
	}

	[XmlIgnore]
	public StringDictionary DictionaryEnvironment {
		get {
			return m_DictionaryEnvironment;
		}
		set {
			m_DictionaryEnvironment = value;
		}
	}
	public DictionaryEntry[] DictionaryEnvironmentEntries {
		get {
			m_DictionaryEnvironmentEntries = new DictionaryEntry[m_DictionaryEnvironment.Count];
			m_DictionaryEnvironment.CopyTo(m_DictionaryEnvironmentEntries, 0);
			return m_DictionaryEnvironmentEntries;
		}
		set {
			m_DictionaryEnvironment.Clear();
			m_DictionaryEnvironmentEntries = value;
			foreach(DictionaryEntry de in m_DictionaryEnvironmentEntries) {
				m_DictionaryEnvironment.Add(de.Key as String, de.Value as String);
			}
		}
	}

	/// <summary>
	/// Write-only so callers can force a save after editing the dictionaries in place, which sets
	/// no flag.
	/// </summary>
	public bool Dirty {
		set {
			m_bClassDataDirty = value;
		}
	}

	/// <summary>
	/// The dictionaries must exist before deserialization calls the Entries setters, which use them
	/// without a null check.
	/// </summary>
	public ReflectorFileData() {
		m_DictionaryCheckedItems = new StringDictionary();
		m_DictionaryAllFiles = new StringDictionary();
		m_DictionaryEnvironment = new StringDictionary();

		m_DictionaryCheckedItemEntries = new DictionaryEntry[0];
		m_DictionaryAllFileEntries = new DictionaryEntry[0];
		m_DictionaryEnvironmentEntries = new DictionaryEntry[0];
	}
}
} //namespace
