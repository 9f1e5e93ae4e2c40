/*
 * Marks the settings dirty when BuildRefreshEnabled changes, and lets callers set the dirty flag
 * directly through the write-only ClassDataDirty property.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Forms;
using System.Collections;
using WelneNex.Utils;

namespace WelneNex.Plugins.VSNET {
public partial class Settings : WelneNex.Utils.SerializableClass {
	static private readonly ResourceManager s_ResourceManager = new System.Resources.ResourceManager(typeof(words));
	public bool ClassDataDirty {
		set {
			m_bClassDataDirty = value;
		}
	}

	public bool BuildRefreshEnabled {
		get {
			return m_bBuildRefreshEnabled;
		}
		set {
			// Assigning the value already held returns early, so the data is not marked dirty.
			if(m_bBuildRefreshEnabled == value) {
				return;
			}
			m_bClassDataDirty = true;
			m_bBuildRefreshEnabled = value;
		}
	}










} //class Settings
} //namespace
