/*
 * Fills the caller's list with user names, taken from the local machine in demo mode or from the
 * configured domain otherwise, and creates the list first if null was passed.
 */
using System;
using System.Collections;
using Sage.Network;
using Sage.DocumentManagement.Common;


namespace Sage.DocumentManagement.UI.Utils
{
	//This DomainList is a local wrapper to the Sage.Network.NetworkInfo Class.
	public class DomainList
	{
		public static void DomainUserList(ref ArrayList domainUsers)
		{
			if(domainUsers == null)
			{
				domainUsers = new ArrayList();
			}
			
			Sage.Network.UserCollection users;
			if(ClientLocator.IsDemoMode)
			{
                users = new UserCollection();
				users.Populate(Environment.MachineName);
			}
			else
			{
				Sage.Network.INetworkInfo info = new Sage.Network.NetworkInfo();
				users = (Sage.Network.UserCollection)info.Users;
				users.Populate(ClientLocator.DomainName);
			}


            // Cleared only after the user collection is populated, so any earlier entries are
            // replaced by the new names.
            domainUsers.Clear();

            foreach (IUser user in users)
            {
                domainUsers.Add(user.Name);
            }
		}
	}
}
