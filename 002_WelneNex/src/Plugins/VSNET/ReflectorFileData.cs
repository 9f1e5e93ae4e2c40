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
public partial class ReflectorFileData : SerializableClass {






}
} //namespace
