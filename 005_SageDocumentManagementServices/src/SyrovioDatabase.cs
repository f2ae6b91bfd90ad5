using System;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Text;

namespace Sage.DocumentManagement.Services
{
	sealed class SyrovioDatabase
	{
		const string RMSKey = @"SOFTWARE\Solvinor\Residential Management";

		const string CSVal = "ConnectionString";

		public static string ConnectionString
		{
			get
			{
				string cs = null;

				try
				{
					// we need to get the connection string out of the registry.
					using (RegistryKey localMachineRmsKey = Registry.LocalMachine.OpenSubKey(RMSKey))
					{
						if (localMachineRmsKey == null)
							return cs;

						// first , let's check to see if the local machine RMS settings
						// indicate that we need to get the settings
						// for this specific user.
						if (DatabaseByUser(localMachineRmsKey))
						{
							using (RegistryKey currentUserRmsKey = Registry.CurrentUser.OpenSubKey(RMSKey))
							{
								if (currentUserRmsKey != null)
									cs = currentUserRmsKey.GetValue(CSVal) as string;
							}
						}

						if (cs == null)
							cs = localMachineRmsKey.GetValue(CSVal, String.Empty) as string;
					}

					return cs;
				}
				catch (Exception ex)
				{
					string message = String.Format("Syrovio.Database.ConnectionString exception -- {0}", ex.Message);
					Sage.Diagnostics.EventLogger.WriteMessage("RM Data Target", message,  Sage.Diagnostics.MessageType.Error);

					return null;
				}
			}
		}

		static bool DatabaseByUser(RegistryKey rms)
		{
			string val = rms.GetValue("DatabaseByUser") as string;

			return (val != null && val == "1");
		}

		static string EscapeLiteral(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		public static string UserCriteria
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("'{0}'", EscapeLiteral(Environment.UserName));

				// add any groups wee need
				string[] groups = SecurityUtils.GetGroups();
				if (groups.Length > 0)
				{
					foreach (string group in groups)
						sb.AppendFormat(",'{0}'", EscapeLiteral(group));
				}
				return sb.ToString();
			}
		}
	}
}
