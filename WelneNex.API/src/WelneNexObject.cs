using System;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Specialized;
using System.Resources;

namespace WelneNex.API
{
	/// <summary>
	/// This class is the base class for all objects that exist in the WelneNex
	/// database. It provides a generic way to synchronize the client object with
	/// its database counterpart.
	/// </summary>
    /// 
    [Serializable]
    public abstract class WelneNexObject
	{
		/// <summary>
		/// Text for every exception message in this file and in the subclasses is looked up here by
		/// key; a missing key yields null, so the message loses its leading text.
		/// </summary>
		internal static readonly ResourceManager s_ResourceManager = new ResourceManager("WelneNex.API.TextResources.WelneNexObjectText", Assembly.GetExecutingAssembly());
		/// <summary>
		/// Zero marks an unset numeric ID. Sync skips key fields that still hold it, and Build's
		/// constructor rejects it.
		/// </summary>
		private static readonly uint invalidIDValue = 0;
		protected bool	m_bSynched;

		protected ManagementConsole	m_ManagementConsole;

        static internal uint InvalidIDValue {
            get { return invalidIDValue; }
        }

        // We want this property to be "protected" but the latest versions
		// of the compiler don't normally allow marking external methods
		// as "protected".
		internal bool Synched {
			set {
				m_bSynched = value;
			}
			get {
				return m_bSynched;
			}
		}

		/// <summary>
		/// This property specifies the ManagementConsole to which this object is
		/// attached. It must be valid for all operations to succeed.
		/// </summary>
		public ManagementConsole ManagementConsole {
			get {
				return m_ManagementConsole;
			}

			set {
				m_ManagementConsole = value;
			}
		}

		/// <summary>
		/// Constructor that attaches the newly created object to the given database connection
		/// object.
		///
		/// param@ managementConsole The existing database connection
		/// </summary>
		/// 
		internal WelneNexObject(ManagementConsole managementConsole)
		{
			if (managementConsole == null) {
				throw new ArgumentNullException("managementConsole");
			}

			m_ManagementConsole = managementConsole;
			m_bSynched = false;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// 
		internal WelneNexObject() {
		}
#pragma warning disable 169

		/// <summary>
		/// Runs once per subclass from that class's static initializer. It fills the class's four
		/// private static fields: validFields, classMemberToDBName, databaseKeyFields and
		/// tableName. The subclass must declare all four with these exact names and types, because
		/// a missing field gives a null FieldInfo and the next line throws. It returns true only so
		/// that it can be assigned to a static bool.
		/// </summary>
		internal static bool InitializeStatics(Type currentClassType) {
			//
			// Here is where we do the real work of initializing helpful static information
			// that our instance methods depend on.
			//

			//
			// First off, get the relevant meta information for this object, that is exposed
			// through custom attributes.
			//

			// Table field that contains a comma-separated list of the database fields
			// required to initialize the instance exhaustively.
			FieldInfo validFieldsFieldInfo = currentClassType.GetField("validFields", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			// The type checks run before any values are written, so a class with a wrongly typed
			// field fails while its type is still initializing and never reaches a half-filled
			// state.
			if (validFieldsFieldInfo.FieldType != typeof(string)) {
				throw new SyncException(s_ResourceManager.GetString("InvalidDatabaseTableAttribute"));
			}

			// Table field that describes how members of the object are mapped to table
			// field names.
			FieldInfo classMemberToDBNameFieldInfo = currentClassType.GetField("classMemberToDBName", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (classMemberToDBNameFieldInfo.FieldType != typeof(NameValueCollection)) {
				throw new SyncException(s_ResourceManager.GetString("InvalidDatabaseTableAttribute"));
			}

			// Table field that describes an array of fields that define the database
			// key set.
			FieldInfo databaseKeyFieldsFieldInfo = currentClassType.GetField("databaseKeyFields", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (databaseKeyFieldsFieldInfo.FieldType != typeof(FieldInfo[])) {
				throw new SyncException(s_ResourceManager.GetString("InvalidDatabaseTableAttribute"));
			}

			// Table field that contains the name of the database table(s) this class
			// instances can be retrieved from.
			FieldInfo tableNameFieldInfo = currentClassType.GetField("tableName", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (tableNameFieldInfo.FieldType != typeof(string)) {
				throw new SyncException(s_ResourceManager.GetString("InvalidDatabaseTableAttribute"));
			}

			//
			// Now go through and collect the interesting attributes
			//
			object[] databaseTableAttributeArray = currentClassType.GetCustomAttributes(typeof(DatabaseTableAttribute), false);
			// The class must carry a DatabaseTable attribute. Without one the array is empty and
			// indexing it throws.
			DatabaseTableAttribute databaseTableAttribute = databaseTableAttributeArray[0] as DatabaseTableAttribute;
			string databaseTableName = databaseTableAttribute.DatabaseTableName;
			// Passing the Type as the target is accepted only because these fields are static;
			// reflection ignores the object argument for static fields.
			tableNameFieldInfo.SetValue(currentClassType, databaseTableName);

			// Go through all synchronized fields to build:
			//	1) The hashtable that will translate object members to database columns, and 
			//	2) The key fields that describe this object.

			// DB field->Column name characteristic table.
			NameValueCollection characteristicTable = new NameValueCollection();

			// This will be used to collect all the attributes that are marked as
			// forming the database key for this table.
			ArrayList	databaseKeyAttributes = new ArrayList();

			// First go through and collect together all the
			// fields that are marked as data to be synchronized
			System.Text.StringBuilder validFields = new System.Text.StringBuilder();
			
			// Go through all non-public instance fields of the class
			FieldInfo[] fieldInfos = currentClassType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// The order of key fields follows the order in which reflection returns the fields.
			// Sync uses the first usable key in that order, so this order decides which key wins
			// when several keys are set.
			foreach (FieldInfo fieldInfo in fieldInfos) {
				// Is this a sychronized field?
				object[] attributes = fieldInfo.GetCustomAttributes(typeof(DatabaseParameterAttribute), false);

				if (attributes.Length > 0) {
					DatabaseParameterAttribute databaseParameterAttribute = attributes[0] as DatabaseParameterAttribute;

					// Insert the characteristic
					characteristicTable.Add(fieldInfo.Name, databaseParameterAttribute.DatabaseName);

					// Make a mark of all key fields
					if (databaseParameterAttribute.DatabaseKey == true) {
						databaseKeyAttributes.Add(fieldInfo);
					}

					// Add field name to valid list
					if (validFields.Length > 0) {
						// The result is a comma-separated list of column names, for example
						// "bf_level, bf_name, bf_def, bf_dn" for Access.
						validFields.Append(", ");
					}
					validFields.Append(databaseParameterAttribute.DatabaseName);
				}
			}

			// Persist valid field names in a more extractable way.
			string sValidFields = validFields.ToString();
			validFieldsFieldInfo.SetValue(currentClassType, sValidFields);

			// Persist the member to column name table
			classMemberToDBNameFieldInfo.SetValue(currentClassType, characteristicTable);

			// Persist all key fields
			FieldInfo[] databaseKeyFields = new FieldInfo[databaseKeyAttributes.Count];
			// The ArrayList is copied into a typed array because the static field must be exactly
			// FieldInfo[] to pass the type check above.
			for (int index = 0; index < databaseKeyAttributes.Count; index ++) {
				databaseKeyFields[index] = (FieldInfo) databaseKeyAttributes[index];
			}
			databaseKeyFieldsFieldInfo.SetValue(currentClassType, databaseKeyFields);

			return true;
		}
#pragma warning restore 169

		/// <summary>
		/// This method will ensure that all meaningful fields of the object have been
		/// initialized by reading the values from the database, if necessary.
		///
		/// If a where clause is submitted by the calling routine, it will be used as the
		/// basis for locating the desired object. Otherwise, the <code>databaseKeyFields</code>
		/// parameter will be harvested for the values needed to locate the requested instance.
		/// </summary>
		/// 
		internal void Sync(string sCurrentValidFields, NameValueCollection classMemberToDBName, FieldInfo[] databaseKeyFields, string sTableName, string whereClause) {
            //
            // First, if a where clause is required, make sure one is generated appropriately
            //
            if (whereClause == null) {
                //
                // Generate a where clause automatically from the key field array.
                // Look for a key with a non-default value.
                //
                FieldInfo	keyField = null;
                bool		bValueIsString = false;

                // The first key field in array order that holds a usable value wins. A uint key
                // counts only when it is nonzero, and a string key counts only when it is not
                // null. An empty string still counts as a key.
                foreach (FieldInfo fieldInfo in databaseKeyFields) {
                    if (keyField != null) {
                        // Only set whereClause once, using initial match
                        break;
                    }

                    switch (fieldInfo.FieldType.ToString()) {
                        case "System.UInt32":
						    if ((uint) fieldInfo.GetValue(this) == InvalidIDValue) {
							    continue;
						    }
						    keyField = fieldInfo;
						    break;

                        case "System.String":
						    if (!(fieldInfo.GetValue(this) is string)) {
							    continue;
						    }
						    keyField = fieldInfo;
						    bValueIsString = true;
						    break;

                        default:
						    // Only uint and string keys can be turned into a where clause. A key
						    // of any other type fails here, even when an earlier key field was
						    // unset.
						    throw new SyncException(s_ResourceManager.GetString("UnhandledKeyType") + fieldInfo.FieldType.ToString());
                    }
                }

                // Make sure we have a valid key!
                if (keyField == null) {
                    // This throws when every key field is still unset. For example, an Access
                    // object built with neither an ID nor a name cannot sync.
                    throw new SyncException(s_ResourceManager.GetString("AllKeyFieldsNull"));
                }

                // Key is valid so build a where clause out of it
                StringBuilder	whereClauseBuilder = new StringBuilder();
                whereClauseBuilder.Append("where ");
                whereClauseBuilder.Append(classMemberToDBName.Get(keyField.Name));
                whereClauseBuilder.Append(" = ");
                if (bValueIsString) {
                    whereClauseBuilder.Append("'");
                }

                object value = keyField.GetValue(this);
                if (bValueIsString) {
                    // Single quotes are doubled so that a name such as O'Neil becomes where
                    // bf_name = 'O''Neil' and stays inside the string literal.
                    value = ((string) value).Replace("'", "''");
                }
                whereClauseBuilder.Append(value);
                if (bValueIsString) {
                    whereClauseBuilder.Append("'");
                }

                whereClause = whereClauseBuilder.ToString();
            }

            //
            // With a valid where clause, get the data.
            //
            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("Command", "APIQueryRecords");
            parameters.Add("Table", sTableName);

		    // When we're synching the results it's not an error
		    // to get back an empty string.  Tell the server this
		    // by requesting all fields....
		    if (this.GetType() == typeof(BuildStepResult)) {
			    parameters.Add("Fields", sCurrentValidFields);
		    } else {
			    parameters.Add("Fields", "*");
		    }

            parameters.Add("Clause", whereClause);
            // The query returns only one record, so a where clause that matches several rows fills
            // the object from whichever row the server returns first.
            parameters.Add("Limit", "1");

            NameValueCollection values = m_ManagementConsole.ExecuteAPICall(parameters);

            //
            // Fill in all attributes
            //
            Type currentClassType = GetType();

            foreach (string classMemberName in classMemberToDBName) {
                FieldInfo fieldInfo = currentClassType.GetField(classMemberName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

				// Fields that the console reports as not valid are skipped entirely and keep their
				// initializer values. Presumably the console decides this from the field's
				// DatabaseSchemeVersions.
				if (m_ManagementConsole.ValidField(fieldInfo)) {
					string fieldDBName = classMemberToDBName.Get(classMemberName);

					string value = values.Get(fieldDBName);
					// A column that the server left out of the reply is an error and is not
					// treated as an empty value. It throws before m_bSynched is set, so fields
					// already assigned stay set while the object still counts as unsynced.
					if (value == null) {
						//No field with that name! Probibly a graph record
						throw new SyncException(s_ResourceManager.GetString("ServerIgnoredField") + fieldDBName);
					} else {
						// Set the value in the field
						switch (fieldInfo.FieldType.ToString()) {
							case "System.UInt32":
								// uint.Parse and int.Parse throw a FormatException on an empty or
								// non-numeric value, and an OverflowException on a value out of
								// range. These are not wrapped in SyncException.
								uint u = uint.Parse(value);
								fieldInfo.SetValue(this, u);
								break;
							case "System.Int32":
								int i = int.Parse(value);
								fieldInfo.SetValue(this, i);
								break;
							case "System.String":
								fieldInfo.SetValue(this, value);
								break;
							case "System.Boolean":
								// Note that there are a couple of different data formats used.
								bool b = ((value == "1") || (value == "y") || (value == "Y"));
								fieldInfo.SetValue(this, b);
								break;
							default:
								throw new SyncException(s_ResourceManager.GetString("UnhandledFieldType") + fieldInfo.FieldType.ToString());
						}
					}
				}
            }

            // This is set only after every field parsed, so a failed Sync leaves the object to be
            // synced again on the next property read.
            m_bSynched = true;
        }
    }
}
