// Stand-in for the suite framework's Sage.Shared.AppDomainIsolationHelper, which runs an installer step
// with its implementation class in an application domain of its own (so the assemblies can be shadow
// copied). Plain stand-in: the install context is no object that can cross domains, so here the step
// runs in the installer's own domain: a new instance of the implementation class runs its "before"
// method (InstallContext, IDictionary), then the base installer step runs, then the "after" method.
// A null method name skips that call.
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;

namespace Sage.Shared
{
	public delegate void InstallerMethod(IDictionary state);

	public sealed class AppDomainIsolationHelper
	{
		private AppDomainIsolationHelper()
		{
		}

		public static void ExecuteInstallerMethod(InstallContext context, IDictionary state, Type implementation,
			string beforeMethodName, string afterMethodName, InstallerMethod baseMethod)
		{
			object instance = Activator.CreateInstance(implementation, true);
			Invoke(instance, beforeMethodName, context, state);
			if (baseMethod != null)
				baseMethod(state);
			Invoke(instance, afterMethodName, context, state);
		}

		private static void Invoke(object instance, string methodName, InstallContext context, IDictionary state)
		{
			if (methodName == null)
				return;
			instance.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
				null, instance, new object[] { context, state });
		}
	}
}
