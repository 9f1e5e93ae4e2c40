using System;
using System.Collections.Specialized;

namespace WelneNex.API
{	
    /// <summary>
    /// A group of users in WelneNex, or a bundling of email addresses into one named entity.
    /// </summary>
    [Serializable()]
    [DatabaseTable("bf_groups")]
	public sealed class Group : WelneNexObject
	{
		[DatabaseParameter("bf_name", DatabaseKey = true)]
        private string m_sName;
        private string[] m_sEmailAddressesArray;
        private User[] m_userArray;
        private static string uninitializedGroupName = null;
        internal static string UninitializedGroupName { get { return uninitializedGroupName; } }

        /// <summary>
        /// The Name of this Group in WelneNex.
        /// </summary>
        public string Name
        {
            get { return m_sName; }
        }

        /// <summary>
        /// The names of all of the user email addresses contained in this group.
        /// </summary>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public string[] EmailAddresses
        {
            get
            {
                // Lazy load: the first read queries the server, later reads return the cached
                // array until Sync runs again.
                if (!m_bSynched)
                    Sync();
                return m_sEmailAddressesArray;
            }
        }
        
        /// <summary>
        /// The users contained in this Group.  Note that this only gives you the
        /// users associated with this group -- to get individual email addresses, use the
        /// EmailAddress property.
        /// </summary>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public User[] Users
        {
            get
            {
                if (!m_bSynched)
                    Sync();
                return m_userArray;
            }
        }


        /// <summary>
        /// Creates an uninitialized <see cref="Group"/>
        /// </summary>
        internal Group()
        {
        }


        /// <summary>
		/// Creates a representation of a <see cref="Group"/> object.  This only constructs
		/// the object as it currently exists on the server, and does not create a new Group object there if
		/// it does not exist.
		/// that represents the group called <c>name</c>.
		/// To create a new <see cref="Group"/> on the server, use static the <see cref="Create()"/> function.
		/// </summary>
		/// <param name="managementConsole">
		/// The WelneNex <see cref="ManagementConsole"/> where the information about this Group is stored
		/// </param>
		/// <param name="name">
		/// The name of the Group in WelneNex
		/// </param>
		public Group( ManagementConsole managementConsole, string name ): 
            base(managementConsole)
		{
            if (name == null)
                throw new ArgumentNullException("name");
            m_sName = name;
		}
		

        /// <summary>
		/// Creates a new <see cref="Group"/> in WelneNex and returns an object
        /// that represents it.
		/// </summary>
		/// <param name="managementConsole">
		/// The WelneNex <see cref="ManagementConsole"/> where the information about the Group will be stored
        /// </param>
		/// <param name="name">
		/// The name of the Group to create
		/// </param>
		/// <param name="initialUser">
		/// A user in the group to be created
		/// </param>
		public static Group Create( ManagementConsole managementConsole, string name, User initialUser)
		{
			if( managementConsole == null)
				throw new ArgumentNullException("managementConsole");
			if( name == null)
				throw new ArgumentNullException("name");
			if (initialUser == null)
				throw new ArgumentNullException("initialUser");

			// A user from another console has a DatabaseID that means nothing on this server, so
			// the mismatch is rejected before any call is sent.
			if (initialUser.ManagementConsole != managementConsole)
				throw new ArgumentException(String.Format(s_ResourceManager.GetString("MismatchedConsoles"), initialUser.Name), "initialUser");

			NameValueCollection parms = new NameValueCollection();
			parms.Add("Command", "AddGroup");
			parms.Add("Name", name);
			// Invariant culture keeps the ID free of locale-specific digit grouping.
			parms.Add("MemberID", initialUser.DatabaseID.ToString(System.Globalization.CultureInfo.InvariantCulture));
			managementConsole.ExecuteAPICall( parms );
			// The group list is re-read so the returned object comes from the console cache rather
			// than a fresh instance.
			managementConsole.SyncGroupList();
			Group retval = managementConsole.GetCachedGroup(name);
			return retval;
		}


        /// <summary>
		/// Creates a new <see cref="Group"/> in WelneNex and returns an object
        /// that represents it.
		/// </summary>
		/// <param name="managementConsole">
		/// The WelneNex <see cref="ManagementConsole"/> where the information about the Group will be stored
        /// </param>
		/// <param name="name">
		/// The name of the Group to create
		/// </param>
		/// <param name="directEmailAddress">
		/// An email address to be added to the group
		/// </param>
		public static Group Create( ManagementConsole managementConsole, string name, string directEmailAddress)
		{
			if( managementConsole == null)
				throw new ArgumentNullException("managementConsole");
			if( name == null)
				throw new ArgumentNullException("name");
			if (directEmailAddress == null)
				throw new ArgumentNullException("directEmailAddress");

			NameValueCollection parms = new NameValueCollection();
			parms.Add("Command", "AddGroup");
			parms.Add("Name", name);
			parms.Add("Email", directEmailAddress);
			managementConsole.ExecuteAPICall( parms );
			managementConsole.SyncGroupList();
			Group retval = managementConsole.GetCachedGroup(name);
			return retval;
		}


        /// <summary>
        /// Deletes the <see cref="Group"/> from the WelneNex server.
        /// </summary>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void Delete()
        {
            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "DeleteGroup");
            parms.Add("Group", m_sName);

            // The object is not marked unsynched here, so cached members stay readable after
            // deletion.
            m_ManagementConsole.ExecuteAPICall(parms);
        }


        /// <summary>
        /// Adds a <see cref="User"/> object to the <see cref="Group"/> in WelneNex
        /// </summary>
		/// <param name="user">
		/// The User to add to the group in WelneNex
        /// </param>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void AddMember(User user)
        {
			if (user.ManagementConsole != ManagementConsole)
				throw new ArgumentException(String.Format(s_ResourceManager.GetString("MismatchedConsoles"), user.Name), "user");

            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "AddGroupMember");
            parms.Add("Name", m_sName);
            parms.Add("MemberID", user.DatabaseID.ToString());
            // An empty Email with a nonzero MemberID marks the row as a user member.
            parms.Add("Email", "");

            m_ManagementConsole.ExecuteAPICall(parms);
            // Re-reads membership so Users and EmailAddresses reflect the server after the change.
            Sync();
        }

        /// <summary>
        /// Adds an email address to the <see cref="Group"/> in WelneNex
        /// </summary>
		/// <param name="directEmailAddress">
		/// The email address to add to the group
        /// </param>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void AddDirectEmail(string directEmailAddress)
        {
            if (directEmailAddress == null)
                throw new ArgumentNullException("directEmailAddress");

            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "AddGroupMember");
            parms.Add("Name", m_sName );
            // MemberID "0" marks the row as a direct email address rather than a user.
            parms.Add("MemberID", "0");
            parms.Add("Email", directEmailAddress);

            m_ManagementConsole.ExecuteAPICall(parms);
            Sync();
        }


        /// <summary>
        /// Deletes a <see cref="User"/> from the <see cref="Group"/> in WelneNex
        /// </summary>
		/// <param name="user">
		/// The User to delete from the group in WelneNex
        /// </param>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void DeleteMember(User user)
        {
			if (user.ManagementConsole != ManagementConsole)
				throw new ArgumentException(String.Format(s_ResourceManager.GetString("MismatchedConsoles"), user.Name), "user");

            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "DeleteGroupMember");
            // Deletion identifies the group by ShowGroup and the member by UserID plus Email,
            // unlike AddGroupMember, which uses Name and MemberID.
            parms.Add("ShowGroup", m_sName );
            parms.Add("UserID", user.DatabaseID.ToString());
            parms.Add("Email", user.EmailAddress);

            m_ManagementConsole.ExecuteAPICall(parms);
            Sync();
        }

        /// <summary>
        /// Deletes an email address from the <see cref="Group"/> in WelneNex
        /// </summary>
		/// <param name="directEmailAddress">
		/// The email address to delete from the group
        /// </param>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void DeleteDirectEmail(string directEmailAddress)
        {
            if( directEmailAddress == null)
                throw new ArgumentNullException("directEmailAddress");

            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "DeleteGroupMember");
            parms.Add("ShowGroup", m_sName );
            // UserID "0" selects the direct-email row matching the given address.
            parms.Add("UserID", "0");
            parms.Add("Email", directEmailAddress);

            m_ManagementConsole.ExecuteAPICall(parms);
            Sync();
        }


        /// <summary>
        /// Gets the member and email info for this <see cref="Group"/> from WelneNex
        /// </summary>
        /// <exception cref="AuthenticationException">
        /// if the login credentials specified in the <see cref="ManagementConsole"/> are not authorized to call these APIs.
        /// </exception>
        /// <exception cref="WelneNexResponseException">
        /// if any other errors occur on the server.
        /// </exception>
        public void Sync()
        {
            // Single quotes are doubled so a name such as O'Neil becomes O''Neil and stays inside
            // the quoted literal of the WHERE clause.
            String sEscapedName = (m_sName == null) ? null : m_sName.Replace("'", "''");
            String sWhereClause = String.Format("WHERE bf_name='{0}'", sEscapedName);
            NameValueCollection parms = new NameValueCollection();
            parms.Add("Command", "APIQueryRecords");
            parms.Add("Table", "bf_groups");
            parms.Add("Fields", "bf_userid, bf_email" );
            parms.Add("Clause", sWhereClause);

            NameValueCollection results = m_ManagementConsole.ExecuteAPICall(parms);

            // We shouldn't have a single user that is id 0.  Special IDs '0' mean an email address.
            // A group with no rows answers no values at all.
            String[] values = results.GetValues("bf_userid") ?? new String[0];
            String[] emails = results.GetValues("bf_email");
            System.Collections.Generic.List<String> directEmails = new System.Collections.Generic.List<String>();
            // Make sure array size is acurate; account for 0 valued ids   
            int i = 0;
            // First pass sizes the array exactly; for IDs "5", "0", "9" the count is 2 and the
            // array holds two users.
            int count = 0;
            foreach (String value in values)
            {
                if (value != "0")
                    count++;
            }

            m_userArray = new User[count];
            // The loop counter is i, declared before the loop, while j only tracks the next free
            // slot in m_userArray; j never exceeds count because it advances only on the same
            // non-"0" test used to size the array.
            for (int j = 0; i < values.Length; i++)
            {
                if (values[i] != "0")
                    m_userArray[j++] = m_ManagementConsole.GetCachedUser(UInt32.Parse(values[i]));
                else
                    directEmails.Add(emails[i]);
            }
            
            // Only the rows of direct email addresses (id 0) give addresses.
            m_sEmailAddressesArray = directEmails.ToArray();
            
            // Set only after both arrays are filled, so a failed call leaves the group unsynched
            // and the next property read retries.
            m_bSynched = true;
        }
	}
}
