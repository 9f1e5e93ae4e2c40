using System;
using System.Reflection;

using WelneNex.API;

namespace WelneNex.Utils
{
	/// <summary>
	/// Reaches the members the WelneNex API keeps non-public (database IDs, the client name sent
	/// with each call, the reflect request), which the add-in needs. The API stays its own
	/// assembly, so they are found by name through reflection.
	/// </summary>
	public sealed class InternalAPIAccess
	{
		private const BindingFlags NonPublicInstance = BindingFlags.Instance | BindingFlags.NonPublic;

		private InternalAPIAccess()
		{
		}

		public static uint GetDatabaseID(Project project)
		{
			return (uint)GetProperty(project, "DatabaseID");
		}

		public static uint GetDatabaseID(Step step)
		{
			return (uint)GetProperty(step, "DatabaseID");
		}

		public static uint GetDatabaseID(Build build)
		{
			return (uint)GetProperty(build, "DatabaseID");
		}

		/// <summary>
		/// Sets the client name the console is told in the "Client" argument of its calls.
		/// </summary>
		public static void SetConsoleClientString(ManagementConsole managementConsole, string client)
		{
			if (managementConsole == null)
				throw new ArgumentNullException("managementConsole");

			FindField(typeof(ManagementConsole), "m_sClient").SetValue(managementConsole, client);
		}

		/// <summary>
		/// Whether the console has been connected (Refresh), which the API needs before its first call.
		/// </summary>
		public static bool IsConnected(ManagementConsole managementConsole)
		{
			if (managementConsole == null)
				throw new ArgumentNullException("managementConsole");

			return FindField(typeof(ManagementConsole), "m_uriConsole").GetValue(managementConsole) != null;
		}

		/// <summary>
		/// Posts a reflect request: the files (zip archives) are uploaded with the relative path and
		/// the environment lines ("S:name:value\n"), and the server starts a build of the step.
		/// Returns the new build, or null when the console gave no information back.
		/// </summary>
		public static Build PostReflection(ManagementConsole managementConsole, Project project, Step step,
			string relativePath, string[] filesToPost, string environmentString)
		{
			if (managementConsole == null)
				throw new ArgumentNullException("managementConsole");

			MethodInfo postReflection = typeof(ManagementConsole).GetMethod("PostReflection", NonPublicInstance, null,
				new Type[] { typeof(Project), typeof(Step), typeof(string), typeof(string[]), typeof(string) }, null);
			if (postReflection == null)
				throw new MissingMethodException(typeof(ManagementConsole).FullName, "PostReflection");

			return (Build)Invoke(postReflection, managementConsole,
				new object[] { project, step, relativePath, filesToPost, environmentString });
		}

		private static object GetProperty(object target, string name)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			PropertyInfo property = target.GetType().GetProperty(name, NonPublicInstance);
			if (property == null)
				throw new MissingMemberException(target.GetType().FullName, name);

			return Invoke(property.GetGetMethod(true), target, null);
		}

		private static FieldInfo FindField(Type type, string name)
		{
			FieldInfo field = type.GetField(name, NonPublicInstance);
			if (field == null)
				throw new MissingFieldException(type.FullName, name);
			return field;
		}

		/// <summary>
		/// The API's own exceptions (a failed sync, a refused request) reach the caller as thrown,
		/// not wrapped in a TargetInvocationException.
		/// </summary>
		private static object Invoke(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException exception)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
				throw;
			}
		}
	}
}
