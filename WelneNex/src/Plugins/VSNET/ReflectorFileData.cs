/*
 * Keeps three string-to-string tables (checked items, all files and environment) so that
 * XmlSerializer can save and load them. Each table is exposed twice. A StringDictionary property
 * is marked XmlIgnore, and a DictionaryEntry[] property is what gets serialized. The array getter
 * copies the dictionary into a new array, and the array setter rebuilds the dictionary from the
 * array.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml.Serialization;

using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET
{
	public partial class ReflectorFileData : SerializableClass
	{
		/// <summary>
		/// This dictionary is the live store. The entries array beside it is only a snapshot that
		/// is rebuilt on every read.
		/// </summary>
		private StringDictionary		m_DictionaryCheckedItems;
		private DictionaryEntry[]		m_DictionaryCheckedItemEntries;
		private StringDictionary		m_DictionaryAllFiles;
		private DictionaryEntry[]		m_DictionaryAllFileEntries;
		private StringDictionary		m_DictionaryEnvironment;
		private DictionaryEntry[]		m_DictionaryEnvironmentEntries;
		private bool					m_bActive;

		public bool Active
		{
			get { return m_bActive; }
			set { m_bActive = value; }
		}

		/// <summary>
		/// XmlSerializer skips this property, so the checked items reach XML only through
		/// DictionaryCheckedItemEntries.
		/// </summary>
		[XmlIgnore]
		public StringDictionary DictionaryCheckedItems 
		{ 
			get { return m_DictionaryCheckedItems; }
			set { m_DictionaryCheckedItems = value; }
		}
		public DictionaryEntry[] DictionaryCheckedItemEntries
		{
			get 
			{ 
				// Each read makes a new array sized to Count, so three items give a fresh
				// three-element array. Editing the returned array does not change the dictionary.
				m_DictionaryCheckedItemEntries = new DictionaryEntry[m_DictionaryCheckedItems.Count];
				m_DictionaryCheckedItems.CopyTo(m_DictionaryCheckedItemEntries, 0);
				return m_DictionaryCheckedItemEntries;
			}
			set 
			{ 
				// Clearing first makes loaded entries replace the old contents instead of merging
				// with them. A null array empties the dictionary and then throws in the foreach.
				m_DictionaryCheckedItems.Clear();
				m_DictionaryCheckedItemEntries = value;
				foreach(DictionaryEntry dictEntry in m_DictionaryCheckedItemEntries)
				{
					// Keys keep their case (CaseKeepingStringDictionary). A duplicate or null key
					// throws, and an entry read this way leaves the
					// dictionary partly filled.
					m_DictionaryCheckedItems.Add(dictEntry.Key as string, dictEntry.Value as string);
				}
			}
		}

		[XmlIgnore]
		public StringDictionary DictionaryAllFiles 
		{ 
			get { return m_DictionaryAllFiles; }
			set { m_DictionaryAllFiles = value; }
		}

		public DictionaryEntry[] DictionaryAllFileEntries
		{
			get 
			{ 
				// This is the same snapshot-on-read pattern as the checked items, applied to the
				// file table.
				m_DictionaryAllFileEntries = new DictionaryEntry[m_DictionaryAllFiles.Count];
				m_DictionaryAllFiles.CopyTo(m_DictionaryAllFileEntries, 0);
				return m_DictionaryAllFileEntries;
			}
			set 
			{ 
				// Clearing first makes loaded entries replace the file table rather than add to
				// it.
				m_DictionaryAllFiles.Clear();
				m_DictionaryAllFileEntries = value;
				foreach(DictionaryEntry dictEntry in m_DictionaryAllFileEntries)
				{
					m_DictionaryAllFiles.Add(dictEntry.Key as string, dictEntry.Value as string);
				}
			}
		}

		[XmlIgnore]
		public StringDictionary DictionaryEnvironment 
		{ 
			get { return m_DictionaryEnvironment; }
			set { m_DictionaryEnvironment = value; }
		}
		public DictionaryEntry[] DictionaryEnvironmentEntries
		{
			get 
			{ 
				m_DictionaryEnvironmentEntries = new DictionaryEntry[m_DictionaryEnvironment.Count];
				m_DictionaryEnvironment.CopyTo(m_DictionaryEnvironmentEntries, 0);
				return m_DictionaryEnvironmentEntries;
			}
			set 
			{ 
				// Clearing first makes loaded entries replace the environment table rather than
				// add to it.
				m_DictionaryEnvironment.Clear();
				m_DictionaryEnvironmentEntries = value;
				foreach(DictionaryEntry dictEntry in m_DictionaryEnvironmentEntries)
				{
					m_DictionaryEnvironment.Add(dictEntry.Key as string, dictEntry.Value as string);
				}
			}
		}

		//-------------------If anything changes above this, should be marked dirty.
		public bool Dirty
		{
			// This property is write-only. It sets m_bClassDataDirty, which the base class
			// declares.
			set { m_bClassDataDirty = value; }
		}
    /// <summary>
    /// The dictionaries must exist before any Entries setter runs, because each setter calls Clear
    /// on its dictionary.
    /// </summary>
    public ReflectorFileData() 
	{
		// Initalize the Dicitonary
		m_DictionaryCheckedItems		= new CaseKeepingStringDictionary();
		m_DictionaryAllFiles			= new CaseKeepingStringDictionary();	
		m_DictionaryEnvironment			= new CaseKeepingStringDictionary();
		// Initialize the DictionaryEntry
		m_DictionaryCheckedItemEntries	= new DictionaryEntry[0];
		m_DictionaryAllFileEntries		= new DictionaryEntry[0];
		m_DictionaryEnvironmentEntries	= new DictionaryEntry[0];
    } 


	}
}
