// Stand-in for the suite framework's Sage.Network (NetworkInfo, UserCollection, IUser, UserValidation),
// which lists and checks the user accounts of a Windows domain.
// Here this machine's accounts stand in for the domain's, whatever domain is named: the regular users of
// /etc/passwd (uid 1000 to 59999, the range Debian gives people) and the account this process runs as.
using System;
using System.Collections;
using System.IO;

namespace Sage.Network
{
	/// <summary>
	/// A user account.
	/// </summary>
	public interface IUser
	{
		string Name { get; }
	}

	/// <summary>
	/// What the network offers: its users.
	/// </summary>
	public interface INetworkInfo
	{
		IEnumerable Users { get; }
	}

	public class NetworkInfo : INetworkInfo
	{
		/// <summary>An empty UserCollection; Populate fills it for a domain.</summary>
		public IEnumerable Users
		{
			get { return new UserCollection(); }
		}
	}

	internal class User : IUser
	{
		private string _name;

		public User(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}

	/// <summary>
	/// The user accounts of a domain (IUser items).
	/// </summary>
	public class UserCollection : ReadOnlyCollectionBase
	{
		private const string PasswdFile = "/etc/passwd";
		private const int FirstRegularUid = 1000;
		private const int LastRegularUid = 59999;

		/// <summary>
		/// Fills the collection with the accounts of <paramref name="domain"/>: this machine's accounts.
		/// </summary>
		public void Populate(string domain)
		{
			InnerList.Clear();
			ArrayList names = new ArrayList();

			if (File.Exists(PasswdFile))
			{
				foreach (string line in File.ReadAllLines(PasswdFile))
				{
					// name:password:uid:gid:gecos:home:shell
					string[] fields = line.Split(':');
					int uid;
					if (fields.Length < 3 || fields[0].Length == 0 || !int.TryParse(fields[2], out uid))
						continue;
					if (uid >= FirstRegularUid && uid <= LastRegularUid)
						AddName(names, fields[0]);
				}
			}
			AddName(names, Environment.UserName);

			foreach (string name in names)
				InnerList.Add(new User(name));
		}

		private static void AddName(ArrayList names, string name)
		{
			foreach (string existing in names)
			{
				if (string.Compare(existing, name, StringComparison.OrdinalIgnoreCase) == 0)
					return;
			}
			names.Add(name);
		}
	}

	/// <summary>
	/// Checks that an account exists in a domain.
	/// </summary>
	public class UserValidation
	{
		/// <summary>
		/// True when <paramref name="user"/> is one of the accounts of <paramref name="domain"/>
		/// (account names compared without case, as Windows does).
		/// </summary>
		public bool Validate(string domain, string user)
		{
			if (user == null || user.Length == 0)
				return false;
			UserCollection users = new UserCollection();
			users.Populate(domain);
			foreach (IUser candidate in users)
			{
				if (string.Compare(candidate.Name, user, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}
			return false;
		}
	}
}
