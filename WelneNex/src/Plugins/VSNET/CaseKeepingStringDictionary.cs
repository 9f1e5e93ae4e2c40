using System;
using System.Collections;
using System.Collections.Specialized;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// The reflector's file lists and environment values. A plain StringDictionary stores its keys
	/// lower-cased; this one keeps each key as given, so the checked files' relative paths, the
	/// zip's entry names and the environment names keep their case. Keys still match one another
	/// without regard to case, as StringDictionary's do.
	/// </summary>
	public class CaseKeepingStringDictionary : StringDictionary
	{
		private readonly Hashtable m_Table = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public override int Count
		{
			get { return m_Table.Count; }
		}

		public override string this[string key]
		{
			get { return (string)m_Table[CheckKey(key)]; }
			set { m_Table[CheckKey(key)] = value; }
		}

		public override ICollection Keys
		{
			get { return m_Table.Keys; }
		}

		public override ICollection Values
		{
			get { return m_Table.Values; }
		}

		public override void Add(string key, string value)
		{
			m_Table.Add(CheckKey(key), value);
		}

		public override void Clear()
		{
			m_Table.Clear();
		}

		public override bool ContainsKey(string key)
		{
			return m_Table.ContainsKey(CheckKey(key));
		}

		public override bool ContainsValue(string value)
		{
			return m_Table.ContainsValue(value);
		}

		/// <summary>Copies DictionaryEntry elements, as StringDictionary does.</summary>
		public override void CopyTo(Array array, int index)
		{
			m_Table.CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return m_Table.GetEnumerator();
		}

		public override void Remove(string key)
		{
			m_Table.Remove(CheckKey(key));
		}

		private static string CheckKey(string key)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			return key;
		}
	}
}
