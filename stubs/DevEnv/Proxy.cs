// Stand-in for the Visual Studio IDE (devenv.exe), the host that loads the WelneNex add-in.
// This file is its automation layer: one DispatchProxy serves each EnvDTE / CommandBars / VCProjectEngine
// interface the add-in calls and routes every call by member name to a small plain class (Model.cs).
// A plain object always gets the same proxy, so ==, Equals and ArrayList.Contains work on projects and windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace DevEnv
{
	/// <summary>A plain class that stands behind a proxy of the interface it serves.</summary>
	public abstract class Plain
	{
		internal readonly Type m_Serves;

		protected Plain(Type serves)
		{
			m_Serves = serves;
		}

		/// <summary>The name Item("...") looks an element up by.</summary>
		internal virtual string Key
		{
			get { return null; }
		}
	}

	/// <summary>The proxy: every interface member lands in Invoke and goes on to its plain object.</summary>
	public class Proxy : DispatchProxy
	{
		internal Plain m_Target;

		private static readonly ConditionalWeakTable<Plain, object> s_Proxies = new ConditionalWeakTable<Plain, object>();
		private static readonly MethodInfo s_Create = typeof(DispatchProxy).GetMethod("Create");
		private static readonly Dictionary<KeyValuePair<MethodInfo, Type>, MethodInfo> s_Routes = new Dictionary<KeyValuePair<MethodInfo, Type>, MethodInfo>();

		/// <summary>The one proxy of a plain object; anything else is handed on as it is.</summary>
		public static object Wrap(object value)
		{
			Plain plain = value as Plain;
			if (plain != null && plain.m_Serves != null)
				return s_Proxies.GetValue(plain, delegate(Plain p)
				{
					object proxy = s_Create.MakeGenericMethod(p.m_Serves, typeof(Proxy)).Invoke(null, null);
					((Proxy)proxy).m_Target = p;
					return proxy;
				});
			object[] array = value as object[];
			if (array != null)
			{
				object[] wrapped = new object[array.Length];
				for (int i = 0; i < array.Length; i++)
					wrapped[i] = Wrap(array[i]);
				return wrapped;
			}
			return value;
		}

		/// <summary>The plain object behind a proxy the add-in hands back.</summary>
		public static object Unwrap(object value)
		{
			Proxy proxy = value as Proxy;
			return proxy != null ? proxy.m_Target : value;
		}

		protected override object Invoke(MethodInfo method, object[] args)
		{
			MethodInfo target = Route(method, m_Target.GetType());
			object[] callArgs = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				callArgs[i] = Unwrap(args[i]);
			object result;
			try
			{
				result = target.Invoke(m_Target, callArgs);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			ParameterInfo[] parameters = method.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
				if (parameters[i].ParameterType.IsByRef)
					args[i] = Wrap(callArgs[i]);
			// An enumerator is a snapshot of proxies, so the caller may delete while it walks.
			IEnumerator enumerator = result as IEnumerator;
			if (enumerator != null)
			{
				ArrayList items = new ArrayList();
				while (enumerator.MoveNext())
					items.Add(Wrap(enumerator.Current));
				return items.GetEnumerator();
			}
			return Wrap(result);
		}

		/// <summary>
		/// Finds the plain member for an interface member: a method of the same name, else for
		/// get_X / set_X the property X, else the method X (indexed properties such as
		/// get_FileNames(i) and get_Item(i)).
		/// </summary>
		private static MethodInfo Route(MethodInfo method, Type type)
		{
			lock (s_Routes)
			{
				MethodInfo found;
				KeyValuePair<MethodInfo, Type> key = new KeyValuePair<MethodInfo, Type>(method, type);
				if (s_Routes.TryGetValue(key, out found))
					return found;
				int count = method.GetParameters().Length;
				found = FindMethod(type, method.Name, count);
				string name = method.Name;
				if (found == null && (name.StartsWith("get_") || name.StartsWith("set_")))
				{
					PropertyInfo property = type.GetProperty(name.Substring(4), BindingFlags.Public | BindingFlags.Instance);
					if (property != null && property.GetIndexParameters().Length == 0)
						found = name[0] == 'g' ? property.GetGetMethod() : property.GetSetMethod();
					if (found == null)
						found = FindMethod(type, name.Substring(4), count);
				}
				if (found == null)
					throw new NotImplementedException("The Visual Studio stand-in has no " + method.DeclaringType.Name + "." + name);
				s_Routes[key] = found;
				return found;
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int count)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
				if (m.Name == name && m.GetParameters().Length == count)
					return m;
			return null;
		}
	}
}
