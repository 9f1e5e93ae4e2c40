// Stand-in for the build-management console's api.php, the server that WelneNex.API talks to.
// It answers the protocol in shared/reference/server-protocol.md over HttpListener on 127.0.0.1,
// keeps its rows in SQLite (schema.sql) and runs no builds: FireBuild and Reflectar only queue them.
// Start: mono ConsoleServer.exe --port 8090 --db console.db --login admin --password secret
//        [--session-timeout SECONDS]  (an empty database gets that user with an access level)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

static class ConsoleServer
{
	class Session { public long UserID; public string Login; public DateTime LastUse; }

	static readonly string[] s_Tables = { "bf_levels", "bf_users", "bf_access", "bf_groups", "bf_projects", "bf_steps", "bf_builds",
		"bf_results", "bf_logs", "bf_classes", "bf_env", "bf_filters", "bf_interfaces", "bf_data", "bf_cron", "bf_servers", "bf_tags" };
	// Columns a build result copies from its step, and the step's own others.
	const string ResultColumns = "bf_description, bf_dir, bf_absolute, bf_timeout, bf_dist, bf_command, bf_nchange, bf_eid, bf_did, " +
		"bf_cid, bf_pnotify, bf_fnotify, bf_resource, bf_pcid, bf_fcid, bf_onfail, bf_canbg";
	const string StepColumns = ResultColumns + ", bf_active, bf_level, bf_inline";
	static readonly Encoding s_Latin1 = Encoding.GetEncoding(28591);
	static readonly Dictionary<string, Session> s_Sessions = new Dictionary<string, Session>();
	static SqliteConnection s_Db;
	static string s_UploadDir;
	static int s_SessionTimeout = 1800;

	// The request being answered (requests are served one at a time).
	static NameValueCollection A;
	static List<KeyValuePair<string, string>> s_Answer;
	static Session s_User;

	static int Main(string[] args)
	{
		int port = 8090;
		string db = "console.db", login = null, password = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--db": db = args[i + 1]; break;
				case "--login": login = args[i + 1]; break;
				case "--password": password = args[i + 1]; break;
				case "--session-timeout": s_SessionTimeout = int.Parse(args[i + 1]); break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		db = Path.GetFullPath(db);
		s_UploadDir = Path.Combine(Path.GetDirectoryName(db), Path.GetFileNameWithoutExtension(db) + "_uploads");
		s_Db = new SqliteConnection("Data Source=" + db);
		s_Db.Open();
		if (Long("SELECT COUNT(*) FROM sqlite_master WHERE name='bf_users'") == 0)
		{
			Exec(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "schema.sql")));
		}
		if (Long("SELECT COUNT(*) FROM bf_users") == 0)
		{
			if (login == null || password == null)
			{
				Console.Error.WriteLine("an empty database needs --login and --password");
				return 2;
			}
			long level = Insert("INSERT INTO bf_levels (bf_name, bf_def) VALUES ('Administrators', 1)");
			long user = Insert("INSERT INTO bf_users (bf_login, bf_name, bf_password, bf_level) VALUES (@p0, @p0, @p1, @p2)", login, password, level);
			Exec("INSERT INTO bf_access (bf_userid, bf_level) VALUES (@p0, @p1)", user, level);
		}

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("ConsoleServer listening on http://127.0.0.1:" + port + "/api.php");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				Serve(context);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
			context.Response.Close();
		}
	}

	static void Serve(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.EndsWith("api.php"))
		{
			context.Response.StatusCode = 404;
			return;
		}
		MemoryStream body = new MemoryStream();
		request.InputStream.CopyTo(body);
		string contentType = request.ContentType ?? "";
		List<byte[]> files = new List<byte[]>();
		A = contentType.StartsWith("multipart/form-data") ? ParseMultipart(body.ToArray(), contentType, files) : ParseForm(body.ToArray());
		bool plain = A["plaintext"] == "1";
		s_Answer = new List<KeyValuePair<string, string>>();
		Exec("BEGIN");
		try
		{
			Dispatch(files);
			Exec("COMMIT");
		}
		catch (Exception e)
		{
			Exec("ROLLBACK");
			s_Answer.Clear();
			Answer("_error", e.Message);
		}
		Console.WriteLine((A["Command"] ?? "login") + (s_Answer.Count > 0 && s_Answer[0].Key == "_error" ? ": " + s_Answer[0].Value : ""));

		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string> line in s_Answer)
		{
			text.Append(line.Key).Append('=').Append(plain ? line.Value : Hex(line.Value)).Append('\n');
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
		context.Response.StatusCode = 200;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	// "&key=hexvalue" pairs, keys raw; values raw only when plaintext=1 is among them.
	static NameValueCollection ParseForm(byte[] body)
	{
		NameValueCollection raw = new NameValueCollection();
		foreach (string pair in s_Latin1.GetString(body).Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			raw.Add(eq < 0 ? pair : pair.Substring(0, eq), eq < 0 ? "" : pair.Substring(eq + 1));
		}
		if (raw["plaintext"] == "1")
			return raw;
		NameValueCollection decoded = new NameValueCollection();
		foreach (string key in raw.AllKeys)
		{
			foreach (string value in raw.GetValues(key))
				decoded.Add(key, Unhex(value));
		}
		return decoded;
	}

	// Parts split on "\r\n--boundary"; the client ends the body without the closing "--".
	static NameValueCollection ParseMultipart(byte[] body, string contentType, List<byte[]> files)
	{
		string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
		NameValueCollection args = new NameValueCollection();
		foreach (string chunk in s_Latin1.GetString(body).Split(new string[] { "\r\n--" + boundary }, StringSplitOptions.None))
		{
			string part = chunk.StartsWith("\r\n") ? chunk.Substring(2) : chunk;
			int headerEnd = part.IndexOf("\r\n\r\n");
			Match name = Regex.Match(headerEnd < 0 ? "" : part.Substring(0, headerEnd), "name=\"([^\"]*)\"");
			if (!name.Success)
				continue;
			byte[] content = s_Latin1.GetBytes(part.Substring(headerEnd + 4));
			if (part.Substring(0, headerEnd).Contains("filename="))
				files.Add(content);
			else
				args.Add(name.Groups[1].Value, Encoding.UTF8.GetString(content));
		}
		return args;
	}

	static string Hex(string text)
	{
		StringBuilder hex = new StringBuilder();
		foreach (char c in text)
			hex.Append(((int)(c > 0xFF ? '?' : c)).ToString("x2"));
		return hex.ToString();
	}

	static string Unhex(string hex)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i + 1 < hex.Length; i += 2)
			text.Append((char)Convert.ToInt32(hex.Substring(i, 2), 16));
		return text.ToString();
	}

	static void Answer(string key, object value)
	{
		s_Answer.Add(new KeyValuePair<string, string>(key, Convert.ToString(value, CultureInfo.InvariantCulture)));
	}

	static void Dispatch(List<byte[]> files)
	{
		string command = A["Command"];
		if (command == null)
		{
			Login();
			return;
		}
		string token = S("token");
		if (!s_Sessions.TryGetValue(token, out s_User))
			throw new Exception("unknown session id");
		if (s_SessionTimeout > 0 && (DateTime.UtcNow - s_User.LastUse).TotalSeconds > s_SessionTimeout)
		{
			s_Sessions.Remove(token);
			throw new Exception("session expired");
		}
		s_User.LastUse = DateTime.UtcNow;

		long pid = N("ShowProject");
		switch (command)
		{
			case "APIQueryRecords": QueryRecords(); break;

			// Projects
			case "AddProject":
				Unique("bf_projects", "bf_description", S("Desc"), "project");
				pid = Insert("INSERT INTO bf_projects (bf_description, bf_tag, bf_level, bf_platform, bf_sticky, bf_class, bf_eid, bf_maxthread, bf_exclusive, " +
					"bf_snotify, bf_pnotify, bf_fnotify, bf_tagsync) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
					S("Desc"), S("Tag"), N("Level"), S("Server"), B("Sticky"), S("Class"), N("EID"), N("Maxthread"), B("excl"),
					S("Snotify"), S("Pnotify"), S("Fnotify"), N("TagSync"));
				if (A["Copy"] != null)
					Exec("INSERT INTO bf_steps (bf_uid, bf_pid, bf_sid, " + StepColumns + ") SELECT lower(hex(randomblob(8))), @p0, bf_sid, " + StepColumns +
						" FROM bf_steps WHERE bf_pid=@p1", pid, N("Copy"));
				Answer("_info", "Project " + S("Desc") + " added");
				break;
			case "FireBuild":
				Answer("_info", "Build queued. Build ID: " + QueueBuild(N("Project"), "", "FireBuild by " + s_User.Login));
				break;
			case "Reflectar":
				Reflect(files);
				break;
			case "ClobberProject":
				RequireProject(N("PID"));
				Exec("INSERT INTO bf_builds (bf_pid, bf_start, bf_state, bf_resource, bf_userid, bf_level, bf_class, bf_process, bf_fired) " +
					"SELECT bf_pid, @p1, 'W', bf_platform, @p2, bf_level, bf_class, 'N', @p1 FROM bf_projects WHERE bf_pid=@p0", N("PID"), Now(), s_User.UserID);
				Answer("_info", "Clobber queued");
				break;
			case "AddProjectStep":
				RequireProject(pid);
				Exec("INSERT INTO bf_steps (bf_uid, bf_pid, bf_sid, bf_description, bf_dir, bf_command, bf_cid, bf_absolute, bf_level, bf_eid, bf_did, " +
					"bf_dist, bf_pcid, bf_fcid, bf_onfail, bf_pnotify, bf_fnotify, bf_resource, bf_canbg, bf_nchange) " +
					"SELECT lower(hex(randomblob(8))), @p0, IFNULL(MAX(bf_sid), 0) + 1, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, " +
					"@p13, @p14, @p15, @p16, @p17 FROM bf_steps WHERE bf_pid=@p0",
					pid, S("Description"), S("Dir"), S("Cmd"), N("CID"), B("absolute"), N("Level"), N("EID"), N("DID"), B("Dist"),
					N("PCID") * (B("PSync") == 1 ? -1 : 1), N("FCID") * (B("FSync") == 1 ? -1 : 1), OnFail(), S("PNotify"), S("FNotify"),
					S("Server"), Thread(), Changers());
				break;
			case "UpdateProjectStep":
				UpdateStep(pid, N("EditStep"));
				break;
			case "EnableStep":
				Require(Exec("UPDATE bf_steps SET bf_active=1 WHERE bf_pid=@p0 AND bf_sid=@p1", N("PID"), N("SID")), "step");
				break;
			case "DeleteProjectStep":
				Require(Exec("DELETE FROM bf_steps WHERE bf_pid=@p0 AND bf_sid=@p1", pid, N("SID")), "step");
				break;
			case "AddProjectTagVar":
				RequireProject(pid);
				Exec("INSERT INTO bf_tags (bf_pid, bf_name, bf_value, bf_autoinc, bf_parent) VALUES (@p0, @p1, @p2, @p3, @p4)",
					pid, S("Name"), N("Initial"), B("Auto"), N("Width"));
				break;
			case "DeleteProjectTagVar":
				Require(Exec("DELETE FROM bf_tags WHERE bf_pid=@p0 AND bf_tid=@p1", pid, N("TID")), "tag variable");
				break;
			case "AddProjectReg":
				RequireProject(pid);
				Exec("DELETE FROM bf_data WHERE bf_pid=@p0 AND bf_register=@p1", pid, S("Register"));
				Exec("INSERT INTO bf_data (bf_pid, bf_register, bf_data) VALUES (@p0, @p1, @p2)", pid, S("Register"), S("Data"));
				break;
			case "DelProjectReg":
				Require(Exec("DELETE FROM bf_data WHERE bf_pid=@p0 AND bf_register=@p1", pid, S("Register")), "register");
				break;

			// Builds and their steps
			case "PurgeBuild": ChangeBuild("bf_state='A'", null); break;
			case "LockBuild": ChangeBuild("bf_state='L'", null); break;
			case "UnlockBuild": ChangeBuild("bf_state='C'", "'L'"); break;
			case "CancelRunning":
				ChangeBuild("bf_state='C', bf_result='B', bf_can='Y'", "'W','F','R'");
				Exec("UPDATE bf_results SET bf_result='B' WHERE bf_bid=@p0 AND bf_result IN ('Q','R')", N("BID"));
				break;
			case "DeleteBuildWaiting":
				ChangeBuild(null, "'W','F'");
				Exec("DELETE FROM bf_logs WHERE bf_uid IN (SELECT bf_lid FROM bf_results WHERE bf_bid=@p0)", N("BID"));
				Exec("DELETE FROM bf_results WHERE bf_bid=@p0", N("BID"));
				Exec("DELETE FROM bf_builds WHERE bf_bid=@p0", N("BID"));
				break;
			case "RunStep": ChangeStep("R", "run"); break;
			case "PauseStep": ChangeStep("Q", "pause"); break;
			case "CancelStep": ChangeStep("B", "cancel"); break;

			// Classes
			case "AddClass":
				Unique("bf_classes", "bf_name", S("Name"), "class");
				Exec("INSERT INTO bf_classes (bf_name, bf_level, bf_archive_days, bf_archive_server, bf_purge_days, bf_precious, bf_pid) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", S("Name"), N("Level"), N("MaxBuilds"), S("PurgeRule"), N("PurgeDays"), S("Precious"), N("PID"));
				break;
			case "DeleteClass":
				Require(Exec("DELETE FROM bf_classes WHERE bf_name=@p0", S("Name")), "class");
				break;

			// Environments (bf_eid=0) and their variables (bf_eid>0), grouped by bf_bid
			case "AddEnvGroup":
				Unique("bf_env", "bf_eid=0 AND bf_param", S("Name"), "environment");
				long eid = Long("SELECT IFNULL(MAX(bf_bid), 0) + 1 FROM bf_env");
				Exec("INSERT INTO bf_env (bf_bid, bf_eid, bf_param, bf_level) VALUES (@p0, 0, @p1, @p2)", eid, S("Name"), N("Level"));
				if (A["Copy"] != null)
					Exec("INSERT INTO bf_env (bf_bid, bf_eid, bf_param, bf_value, bf_action, bf_mode, bf_level) " +
						"SELECT @p0, bf_eid, bf_param, bf_value, bf_action, bf_mode, bf_level FROM bf_env WHERE bf_bid=@p1 AND bf_eid>0", eid, N("Copy"));
				break;
			case "DeleteEnvGroup":
				Require(Exec("DELETE FROM bf_env WHERE bf_bid=@p0", N("Group")), "environment");
				break;
			case "AddEnvGroupValue":
				Require(Exec("INSERT INTO bf_env (bf_bid, bf_eid, bf_param, bf_value, bf_action, bf_mode, bf_level) " +
					"SELECT bf_bid, (SELECT MAX(bf_eid) + 1 FROM bf_env WHERE bf_bid=@p0), @p1, @p2, @p3, @p4, bf_level FROM bf_env WHERE bf_bid=@p0 AND bf_eid=0",
					N("ShowGroup"), S("Variable"), S("Value"), S("Action"), S("Mode")), "environment");
				break;
			case "DeleteEnvGroupValue":
				Require(Exec("DELETE FROM bf_env WHERE bf_bid=@p0 AND bf_eid=@p1 AND bf_eid>0", N("ShowGroup"), N("EID")), "variable");
				break;

			// Groups: one row per member, bf_userid 0 for a direct e-mail address
			case "AddGroup":
				Unique("bf_groups", "bf_name", S("Name"), "group");
				Exec("INSERT INTO bf_groups (bf_name, bf_userid, bf_email) VALUES (@p0, @p1, @p2)", S("Name"), N("MemberID"), S("Email"));
				break;
			case "DeleteGroup":
				Require(Exec("DELETE FROM bf_groups WHERE bf_name=@p0", S("Group")), "group");
				break;
			case "AddGroupMember":
				Require(Long("SELECT COUNT(*) FROM bf_groups WHERE bf_name=@p0", S("Name")), "group");
				Exec("INSERT INTO bf_groups (bf_name, bf_userid, bf_email) VALUES (@p0, @p1, @p2)", S("Name"), N("MemberID"), S("Email"));
				break;
			case "DeleteGroupMember":
				Require(Exec("DELETE FROM bf_groups WHERE bf_name=@p0 AND bf_userid=@p1 AND (@p1<>0 OR bf_email=@p2)", S("ShowGroup"), N("UserID"), S("Email")), "member");
				break;

			// Interfaces
			case "AddInterface":
				Unique("bf_interfaces", "bf_link", S("Name"), "interface");
				Exec("INSERT INTO bf_interfaces (bf_link, bf_mode, bf_template) VALUES (@p0, @p1, @p2)", S("Name"), S("InterfaceMode"), S("Template"));
				break;
			case "EditInterface":
				Require(Exec("UPDATE bf_interfaces SET bf_interface=@p1, bf_mode=@p2, bf_template=@p3 WHERE bf_link=@p0",
					S("Name"), S("Content"), S("InterfaceMode"), S("Template")), "interface");
				break;

			// Schedules
			case "AddSchedule":
				RequireProject(N("PID"));
				Exec("INSERT INTO bf_cron (bf_description, bf_pid, bf_class, bf_eid, bf_server, bf_minute, bf_hour, bf_dom, bf_month, bf_dow, bf_owner, bf_env, bf_nextrun) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)", S("Description"), N("PID"), S("RunClass"), N("EID"), S("Server"),
					S("Minute"), S("Hour"), S("DayOfMonth"), S("Month"), S("WeekDay"), N("Owner"), S("Env"),
					NextRun(S("Minute"), S("Hour"), S("DayOfMonth"), S("Month"), S("WeekDay")));
				break;
			case "DeleteSchedule":
				Require(Exec("DELETE FROM bf_cron WHERE bf_cid=@p0", N("SID")), "schedule");
				break;
			case "ResetSchedule":
				foreach (Dictionary<string, string> cron in Rows("SELECT bf_minute, bf_hour, bf_dom, bf_month, bf_dow FROM bf_cron WHERE bf_cid=@p0", N("Reset")))
				{
					Exec("UPDATE bf_cron SET bf_active=1, bf_nextrun=@p1 WHERE bf_cid=@p0", N("Reset"),
						NextRun(cron["bf_minute"], cron["bf_hour"], cron["bf_dom"], cron["bf_month"], cron["bf_dow"]));
					return;
				}
				throw new Exception("no such schedule " + N("Reset"));

			// Servers
			case "AddServer":
				Unique("bf_servers", "bf_name", S("name"), "server");
				Exec("INSERT INTO bf_servers (bf_name, bf_level, bf_path, bf_eid, bf_host, bf_jobs, bf_minfree, bf_username, bf_platform, bf_password, bf_publish) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)", S("name"), N("level"), S("path"), N("EID"), S("host"), N("jobs"),
					N("minfree"), S("logon"), S("platform"), S("passwd"), S("publish"));
				break;
			case "EnableServer":
			case "DisableServer":
				Require(Exec("UPDATE bf_servers SET bf_active=@p1 WHERE bf_name=@p0", S("sname"), command == "EnableServer" ? 1 : 0), "server");
				break;
			case "DeleteServer":
				Require(Exec("DELETE FROM bf_servers WHERE bf_name=@p0", S("Name")), "server");
				break;

			// Users
			case "AddUser":
				Unique("bf_users", "bf_login", S("account"), "login");
				if (S("apikey") != S("confirm"))
					throw new Exception("passwords do not match");
				long uid = Insert("INSERT INTO bf_users (bf_name, bf_login, bf_password, bf_maxbuilds, bf_email, bf_tzone, bf_datefmt, bf_pexpire, bf_priority, bf_level) " +
					"VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", S("name"), S("account"), S("apikey"), N("maxbuilds"), S("email"), S("tzone"),
					S("dfmt"), B("doexpire"), B("pri"), N("access_group_id"));
				foreach (string level in A.GetValues("Access[]") ?? new string[0])
					Exec("INSERT INTO bf_access (bf_userid, bf_level) VALUES (@p0, @p1)", uid, long.Parse(level));
				break;
			case "DeleteUser":
				Require(Exec("DELETE FROM bf_users WHERE bf_userid=@p0", N("UID")), "user");
				Exec("DELETE FROM bf_access WHERE bf_userid=@p0", N("UID"));
				Exec("DELETE FROM bf_groups WHERE bf_userid=@p0", N("UID"));
				break;

			default:
				throw new Exception("unknown command " + command);
		}
	}

	static void Login()
	{
		long uid = Long("SELECT bf_userid FROM bf_users WHERE bf_login=@p0 AND bf_password=@p1", S("login"), S("password"));
		if (uid == 0)
		{
			Answer("_error", "invalid login or password");
			return;
		}
		string token = Guid.NewGuid().ToString("N");
		s_Sessions[token] = new Session { UserID = uid, Login = S("login"), LastUse = DateTime.UtcNow };
		Answer("_token", token);
		Answer("_version", "7.0001");
	}

	// The client's Fields and Clause go in as sent, for the console's own tables only.
	static void QueryRecords()
	{
		string table = S("Table");
		if (Array.IndexOf(s_Tables, table) < 0)
			throw new Exception("unknown table " + table);
		string sql = "SELECT " + S("Fields") + " FROM " + table + " " + S("Clause") + (A["Limit"] != null ? " LIMIT @p0" : "");
		using (SqliteCommand command = A["Limit"] != null ? Command(sql, N("Limit")) : Command(sql))
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			for (int row = 1; reader.Read(); row++)
			{
				Answer("_record", row);
				for (int i = 0; i < reader.FieldCount; i++)
				{
					bool number = (reader.GetDataTypeName(i) ?? "").ToUpperInvariant().Contains("INT");
					Answer(reader.GetName(i), reader.IsDBNull(i) ? (number ? "0" : "") : reader.GetValue(i));
				}
			}
		}
	}

	// Queues a build of the project (state W) with one result per step and a log line per result.
	static long QueueBuild(long pid, string environment, string asked)
	{
		RequireProject(pid);
		long now = Now();
		long bid = Insert("INSERT INTO bf_builds (bf_pid, bf_start, bf_state, bf_resource, bf_tag, bf_userid, bf_level, bf_result, bf_class, bf_process, bf_fired, bf_env) " +
			"SELECT bf_pid, @p1, 'W', bf_platform, bf_tag, @p2, bf_level, '', bf_class, 'B', @p1, @p3 FROM bf_projects WHERE bf_pid=@p0", pid, now, s_User.UserID, environment);
		Exec("INSERT INTO bf_results (bf_bid, bf_uid, bf_lid, bf_spid, bf_ssid, bf_sid, bf_result, bf_caller, bf_owner, " + ResultColumns + ") " +
			"SELECT @p0, bf_uid, lower(hex(randomblob(8))), bf_pid, bf_sid, bf_sid, CASE WHEN bf_active THEN 'Q' ELSE 'S' END, bf_pid, @p1, " +
			ResultColumns + " FROM bf_steps WHERE bf_pid=@p2", bid, s_User.UserID, pid);
		Exec("INSERT INTO bf_logs (bf_bid, bf_sid, bf_uid, bf_type, bf_stamp, bf_message) SELECT bf_bid, bf_sid, bf_lid, 'STEP', @p1, " +
			"@p2 || ': step ' || bf_description || ' queued to run ''' || bf_command || ''' in ' || bf_dir FROM bf_results WHERE bf_bid=@p0", bid, now, asked);
		return bid;
	}

	// Reflectar: plaintext multipart with the zip of the files to reflect into the step's directory.
	static void Reflect(List<byte[]> files)
	{
		long bid = QueueBuild(N("RunProject"), S("APIEnvAdd"), "Reflectar by " + s_User.Login);
		Directory.CreateDirectory(s_UploadDir);
		for (int i = 0; i < files.Count; i++)
		{
			string path = Path.Combine(s_UploadDir, "build" + bid + "_" + i + ".zip");
			File.WriteAllBytes(path, files[i]);
			using (ZipArchive zip = new ZipArchive(new MemoryStream(files[i])))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					Exec("INSERT INTO bf_logs (bf_bid, bf_sid, bf_uid, bf_type, bf_stamp, bf_message) SELECT bf_bid, bf_sid, bf_lid, 'MANIFEST', @p2, @p3 " +
						"FROM bf_results WHERE bf_bid=@p0 AND (bf_uid=@p1 OR bf_sid=@p1)", bid, S("SID[]"), Now(),
						"reflected " + Path.Combine(S("relpath[]"), entry.FullName).Replace('\\', '/') + " (" + path + ")");
				}
			}
		}
		Answer("_info", "Reflection queued. Build ID is " + bid);
	}

	static void ChangeBuild(string set, string states)
	{
		Require(Long("SELECT COUNT(*) FROM bf_builds WHERE bf_bid=@p0" + (states == null ? "" : " AND bf_state IN (" + states + ")"), N("BID")),
			states == null ? "build" : "build in state " + states);
		if (set != null)
			Exec("UPDATE bf_builds SET " + set + " WHERE bf_bid=@p0", N("BID"));
	}

	static void ChangeStep(string result, string what)
	{
		Require(Exec("UPDATE bf_results SET bf_result=@p2 WHERE bf_bid=@p0 AND bf_sid=@p1", N("BID"), N("ID"), result), "step in that build");
		Exec("INSERT INTO bf_logs (bf_bid, bf_sid, bf_uid, bf_type, bf_stamp, bf_message) SELECT bf_bid, bf_sid, bf_lid, 'STEP', @p2, @p3 || ' ' || bf_description " +
			"FROM bf_results WHERE bf_bid=@p0 AND bf_sid=@p1", N("BID"), N("ID"), Now(), what + " requested by " + s_User.Login + ": step");
		if (result == "R")
			Exec("UPDATE bf_builds SET bf_state='R' WHERE bf_bid=@p0 AND bf_state IN ('W','F')", N("BID"));
	}

	static void UpdateStep(long pid, long sid)
	{
		Require(Exec("UPDATE bf_steps SET bf_description=@p2, bf_dir=@p3, bf_command=@p4, bf_cid=@p5, bf_absolute=@p6, bf_level=@p7, bf_dist=@p8, " +
			"bf_onfail=@p9, bf_canbg=@p10, bf_timeout=@p11, bf_nchange=@p12, bf_pcid=@p13 * abs(IFNULL(@p14, bf_pcid)), bf_fcid=@p15 * abs(IFNULL(@p16, bf_fcid)) " +
			"WHERE bf_pid=@p0 AND bf_sid=@p1", pid, sid, S("Description"), S("Dir"), S("Cmd"), N("CID"), B("absolute"), N("Level"), B("Dist"),
			OnFail(), Thread(), N("timeout"), Changers(), B("PSync") == 1 ? -1 : 1, A["PCID"] == null ? null : (object)N("PCID"),
			B("FSync") == 1 ? -1 : 1, A["FCID"] == null ? null : (object)N("FCID")), "step");
		string[] optional = { "EID", "bf_eid", "DID", "bf_did", "PNotify", "bf_pnotify", "FNotify", "bf_fnotify", "Server", "bf_resource" };
		for (int i = 0; i < optional.Length; i += 2)
		{
			if (A[optional[i]] != null)
				Exec("UPDATE bf_steps SET " + optional[i + 1] + "=@p2 WHERE bf_pid=@p0 AND bf_sid=@p1", pid, sid, S(optional[i]));
		}
		// Location is the step's new place in the project; the steps in between shift by one.
		long to = N("Location");
		if (to != 0 && to != sid)
		{
			Exec("UPDATE bf_steps SET bf_sid=-1 WHERE bf_pid=@p0 AND bf_sid=@p1", pid, sid);
			if (to < sid)
				Exec("UPDATE bf_steps SET bf_sid=bf_sid+1 WHERE bf_pid=@p0 AND bf_sid>=@p1 AND bf_sid<@p2", pid, to, sid);
			else
				Exec("UPDATE bf_steps SET bf_sid=bf_sid-1 WHERE bf_pid=@p0 AND bf_sid>@p1 AND bf_sid<=@p2", pid, sid, to);
			Exec("UPDATE bf_steps SET bf_sid=@p1 WHERE bf_pid=@p0 AND bf_sid=-1", pid, to);
		}
	}

	// First run time (Unix seconds) from now matching the cron fields: "*", "n", "a-b", lists and "/step".
	static long NextRun(string minute, string hour, string dayOfMonth, string month, string dayOfWeek)
	{
		DateTime now = DateTime.Now;
		DateTime t = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Local).AddMinutes(1);
		for (int i = 0; i < 366 * 24 * 60; i++, t = t.AddMinutes(1))
		{
			if (Cron(month, t.Month) && Cron(dayOfMonth, t.Day) && Cron(dayOfWeek, (int)t.DayOfWeek) && Cron(hour, t.Hour) && Cron(minute, t.Minute))
				return (long)(t.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
		throw new Exception("schedule never runs");
	}

	static bool Cron(string field, int value)
	{
		foreach (string item in (field == "" ? "*" : field).Split(','))
		{
			string[] stepped = item.Split('/');
			string[] range = stepped[0].Split('-');
			bool all = stepped[0] == "*";
			int low = all ? 0 : int.Parse(range[0]);
			int high = all || (range.Length == 1 && stepped.Length > 1) ? int.MaxValue : int.Parse(range[range.Length - 1]);
			if (value >= low && value <= high && (value - low) % (stepped.Length > 1 ? int.Parse(stepped[1]) : 1) == 0)
				return true;
		}
		return false;
	}

	static string OnFail() { return S("OnFail") == "on" || S("OnFail") == "C" ? "C" : "H"; }

	static string Thread()
	{
		if (S("Thread") != "N" && S("Thread") != "Y" && S("Thread") != "J")
			throw new Exception("invalid Thread " + S("Thread"));
		return S("Thread");
	}

	static string Changers()
	{
		int pass = B("pchange"), fail = B("fchange");
		return pass == 1 ? (fail == 1 ? "B" : "P") : (fail == 1 ? "F" : "N");
	}

	static string S(string key) { return A[key] ?? ""; }

	static long N(string key)
	{
		long value;
		return long.TryParse(A[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	static int B(string key)
	{
		string value = A[key];
		return value == "on" || value == "1" || value == "Y" || value == "y" ? 1 : 0;
	}

	static long Now() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

	static void Require(long count, string what)
	{
		if (count == 0)
			throw new Exception("no such " + what);
	}

	static void RequireProject(long pid) { Require(Long("SELECT COUNT(*) FROM bf_projects WHERE bf_pid=@p0", pid), "project " + pid); }

	static void Unique(string table, string column, string value, string what)
	{
		if (value == "")
			throw new Exception("a " + what + " needs a name");
		if (Long("SELECT COUNT(*) FROM " + table + " WHERE " + column + "=@p0", value) > 0)
			throw new Exception(what + " " + value + " already exists");
	}

	static SqliteCommand Command(string sql, params object[] values)
	{
		SqliteCommand command = new SqliteCommand(sql, s_Db);
		for (int i = 0; i < values.Length; i++)
			command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
		return command;
	}

	static int Exec(string sql, params object[] values)
	{
		using (SqliteCommand command = Command(sql, values))
			return command.ExecuteNonQuery();
	}

	static long Long(string sql, params object[] values)
	{
		using (SqliteCommand command = Command(sql, values))
		{
			object value = command.ExecuteScalar();
			return value == null || value is DBNull ? 0 : Convert.ToInt64(value);
		}
	}

	static long Insert(string sql, params object[] values)
	{
		Exec(sql, values);
		return Long("SELECT last_insert_rowid()");
	}

	static List<Dictionary<string, string>> Rows(string sql, params object[] values)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		using (SqliteCommand command = Command(sql, values))
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			while (reader.Read())
			{
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int i = 0; i < reader.FieldCount; i++)
					row[reader.GetName(i)] = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
				rows.Add(row);
			}
		}
		return rows;
	}
}
