using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace WelneNex.API
{
    /// <summary>
    /// An Interface to build, defect, or test results
    /// </summary>
    [Serializable()]
    [DatabaseTable("bf_interfaces")]
    public sealed class Interface : WelneNexObject
	{
		/// <summary>
		/// The mode, or which type of interface it is
		/// </summary>
        public enum Mode { Source, Defect, Test };
		/// <summary>
		/// The template, or none if it's custom
		/// </summary>
        public enum Template
        {
            ClearCase, ClearCaseBaseline, CVSv1, CVSv1Baseline,
            CVSv2, Perforce, StarTeam, StarTeamBaseline,
            SubVersion, VSS, ClearQuest
        };

		// static class info
		private static readonly NameValueCollection classMemberToDBName;
        private static readonly string validFields;
        private static readonly System.Reflection.FieldInfo[] databaseKeyFields;
        private static readonly string tableName;

        [DatabaseParameter("bf_link", DatabaseKey=true)]
		private String m_sName = null;

        [DatabaseParameter("bf_mode")]
        private String m_sMode = null;
        private Mode m_nMode;

        [DatabaseParameter("bf_template")]
        private String m_sTemplate = null;
        private Template m_nTemplate;

        [DatabaseParameter("bf_interface")]
        private String m_sInterface = null;

        /// <summary>
        /// Runs once per type when statics are first touched, filling the field and key metadata
        /// that Sync passes to the base class.
        /// </summary>
        private static readonly bool staticsInitialized = InitializeStatics(typeof(Interface));

        /// <summary>
        /// The name of the <see cref="Interface"/> in WelneNex
        /// </summary>
        public String Name
        {
            get
            {
                if (!m_bSynched)
                    Sync();
                return m_sName;
            }
        }
        /// <summary>
        /// The mode of the <see cref="Interface"/> in WelneNex
        /// </summary>
        public Mode InterfaceMode
        {
            get
            {
                if (!m_bSynched)
                    Sync();
                return m_nMode;
            }
        }
        /// <summary>
        /// The template for the <see cref="Interface"/> in WelneNex
        /// </summary>
        public Template InterfaceTemplate
        {
            get
            {
                if (!m_bSynched)
                    Sync();
                return m_nTemplate;
            }
        }
        /// <summary>
        /// The contents of the <see cref="Interface"/> in WelneNex as an XML object
        /// </summary>
        public XmlDocument Content
        {
            get
            {
                // Parsed fresh on each read, so edits to the returned document do not change this
                // object; a null or malformed m_sInterface makes LoadXml throw.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(this.m_sInterface);
                return doc;
            }
        }
        /// <summary>
        /// Do not call.  Please use <see cref="ManagementConsole"/> methods to try to find the desired resource
        /// or object.
        /// </summary>
		internal Interface()
		{
		}
      

		/// <summary>
		/// Creates a new <see cref="Interface"/>, stored in the <see cref="ManagementConsole"/>
		/// </summary>
		/// <param name="managementConsole">
		/// The WelneNex <see cref="ManagementConsole"/> where the information about the Interface will be stored
        /// </param>
		/// <param name="name">
		/// The name of the Interface to be created
		/// </param>
		/// <param name="mode">
		/// The mode for the interface to be created
		/// </param>
		/// <param name="template">
		/// The template for the interface to be created
		/// </param>
		public static Interface Create(ManagementConsole managementConsole, String name, Mode mode, Template template)
		{
			NameValueCollection parms = new NameValueCollection();
			parms.Add("Command", "AddInterface");
			parms.Add("Name", name);
            String sMode = Interface.ModeToString(mode);
			parms.Add("InterfaceMode", sMode);
			// The enum name itself is sent as the template, so renaming a Template member changes
			// what the server receives.
			parms.Add("Template", template.ToString() );
			managementConsole.ExecuteAPICall( parms );

			// The list is re-read so the returned object comes from the console cache under the
			// given name.
			managementConsole.SyncInterfaceList();
			Interface retval = managementConsole.GetCachedInterface(name);
			return retval;
		}


		/// <summary>
		/// Edits an existing <see cref="Interface"/>, stored in the <see cref="ManagementConsole"/>
		/// </summary>
		/// <param name="name">
		/// The name of the Interface to be edited
		/// </param>
		/// <param name="xmlContent">
		/// The (optionally) edited contents of the interface
		/// </param>
		/// <param name="mode">
		/// The (optionally) edited mode for the interface
		/// </param>
		/// <param name="template">
		/// The (optionally) edited template for the interface
		/// </param>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void Edit(String name, XmlDocument xmlContent, Mode mode, Template template)
        {
            if (!m_bSynched)
                Sync();

            if (name == null)
                throw new ArgumentNullException("name");
            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "EditInterface");
            parms.Add("Name", name);
            String sMode = Interface.ModeToString(mode);
            // OuterXml sends the full serialized document as the new content.
            parms.Add("Content", xmlContent.OuterXml);
            parms.Add("InterfaceMode", sMode);
            parms.Add("Template", template.ToString());

            // The object stays marked synched after the edit, so cached Name, mode and template
            // still show the values read before it.
            m_ManagementConsole.ExecuteAPICall(parms);
        }

        /// <summary>
		/// Syncs this <see cref="Interface"/> instance with the state in WelneNex.  For most
		/// cases, this is handled for you, unless you manipulate the state of an Interface
		/// via the raw APIs.
		/// </summary>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void Sync()
        {
            // The base Sync fills the attributed string fields; PostSync then converts them to the
            // enum fields.
            Sync(validFields, classMemberToDBName, databaseKeyFields, tableName, null);
			PostSync();
        }



        internal void PostSync()
        {
            // The server stores mode as one letter: S, D or T; any other value throws
            // ArgumentException.
            m_nMode = StringToMode(m_sMode);
            // Template is parsed ignoring case, so "subversion" matches SubVersion; an unknown or
            // null name throws from Enum.Parse.
            m_nTemplate = (Interface.Template)Enum.Parse(typeof(Interface.Template), m_sTemplate, true);
            // Set last so that a parse failure leaves the object unsynched and the next property
            // read retries.
            m_bSynched = true;
        }

		private static Mode StringToMode(String mode)
		{
            switch (mode)
            {
                case "S":
                    return Mode.Source;
                case "D":
                    return Mode.Defect;
                case "T":
                    return Mode.Test;
                default:
                    throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "mode: " + mode, "mode");
            }
		}

        /// <summary>
        /// Inverse of StringToMode; both must use the same letters or a created interface cannot be
        /// read back.
        /// </summary>
        private static String ModeToString(Mode mode)
        {
            switch (mode)
            {
                case Mode.Source:
                    return ( "S" );
                case Mode.Defect:
                    return( "D" );
                case Mode.Test:
                    return ("T");
                  default:
                    throw new ArgumentException(s_ResourceManager.GetString("UnrecognizedValue") + "mode: " + mode, "mode");
            }
        }
	}
}
