// Stand-in for the suite framework's Sage.Security.ImpersonateUser, which runs code as another
// Windows account. A plain stand-in: under Mono there is no Windows logon, so no impersonation
// happens and the code keeps running as the current user.
using System;

namespace Sage.Security
{
	public class ImpersonateUser : IDisposable
	{
		public ImpersonateUser(string domain, string userName, string password)
		{
		}

		public void BeginImpersonation()
		{
		}

		public void EndImpersonation()
		{
		}

		public void Dispose()
		{
		}
	}
}
