/*
 * Collects the names of the groups the current Windows user belongs to, through NETAPI32 calls.
 * GetGroups looks for a domain controller for the client's domain and falls back to any domain
 * controller when that lookup fails. It then asks that server for the user's global groups and
 * local groups and joins both lists. Each native buffer is freed only on the success path. A
 * non-zero return code yields an empty result rather than an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Services
{
	sealed class SecurityUtils
	{
		/// <summary>
		/// Passed as prefMaxLen so the API allocates as much as the full result needs, and
		/// entriesRead covers every entry in a single call.
		/// </summary>
		const Int32 MAX_PREFERRED_LENGTH	=	-1;

		const Int32 LG_INCLUDE_INDIRECT		=	1;

		const Int32 NERR_Success			=	0;


		const Int32 NERR_Base				=	(2100);
		const Int32 NERR_DCNotFound			=	(NERR_Base+453);

		const int ERROR_INVALID_NAME		=	123;

		[DllImport("NETAPI32.DLL", CharSet=CharSet.Unicode)]
		static extern int NetGetDCName(String serverName, String domainName, out IntPtr bufPtr);
        [DllImport("NETAPI32.DLL", CharSet = CharSet.Unicode)]
        static extern int NetGetAnyDCName(String serverName, String domainName, out IntPtr bufPtr);
        [DllImport("NETAPI32.DLL", CharSet = CharSet.Unicode)]
        static extern int NetUserGetGroups(string serverName,
                                           string userName,
                                           Int32 level,
                                           out IntPtr bufPtr,
                                           Int32 prefMaxLen,
                                           out Int32 entriesRead,
                                           out Int32 totalEntries);

        [DllImport("NETAPI32.DLL", CharSet = CharSet.Unicode)]
        static extern int NetUserGetLocalGroups(string serverName,
                                                string userName,
                                                Int32 level,
                                                Int32 flags,
                                                out IntPtr bufPtr,
                                                Int32 prefMaxLen,
                                                out Int32 entriesRead,
                                                out Int32 totalEntries);

        [DllImport("NETAPI32.DLL", CharSet = CharSet.Unicode)]
        static extern int NetApiBufferFree(IntPtr bufPtr);

        /// <summary>
        /// A level-0 group entry holds a single pointer to a Unicode name. The buffer is therefore
        /// an array of pointers, and each step advances by Marshal.SizeOf of this struct, which is
        /// the pointer size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct GROUP_USERS_INFO_0
        {
            public string grui0_name;
        }

        /// <summary>
        /// Returns the controller name on success, or String.Empty on any error code. GetAnyDCName
        /// below works the same way and differs only in the native function it calls.
        /// </summary>
        static string GetDCName(string serverName, string domainName)
        {
            string result = String.Empty;

            IntPtr bufPtr;
            Int32 ret = NetGetDCName(serverName, domainName, out bufPtr);

            if(ret == NERR_Success)
            {
                result = Marshal.PtrToStringUni(bufPtr);
                NetApiBufferFree(bufPtr);
            }
            return result;
        }

        static string GetAnyDCName(string serverName, string domainName)
        {
            string result = String.Empty;

            IntPtr bufPtr;
            Int32 ret = NetGetAnyDCName(serverName, domainName, out bufPtr);

            if (ret == NERR_Success)
            {
                result = Marshal.PtrToStringUni(bufPtr);
                NetApiBufferFree(bufPtr);
            }
            return result;
        }

        /// <summary>
        /// Walks entriesRead fixed-size entries in the returned buffer, copying each name into a
        /// managed string before the buffer is freed. Example on 64-bit: the entries sit at offsets
        /// 0, 8 and 16.
        /// </summary>
        static string[] UserGetGroups(string serverName, string userName)
        {
            IntPtr bufPtr;
            Int32 entriesRead;
            Int32 totalEntries;

            Int32 ret = NetUserGetGroups(serverName, userName, 0, out bufPtr, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries);

            string[] result;

            if (ret == NERR_Success)
            {
                result = new string[entriesRead];
                IntPtr ptr = bufPtr;
                for (int i = 0; i < entriesRead; i++)
                {
                    GROUP_USERS_INFO_0 gi = (GROUP_USERS_INFO_0)Marshal.PtrToStructure(ptr, typeof(GROUP_USERS_INFO_0));
                    result[i] = gi.grui0_name;
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(GROUP_USERS_INFO_0)));
                }

                NetApiBufferFree(bufPtr);
            }
            else
            {
                result = new string[0];
            }
            return result;
        }

        /// <summary>
        /// Same walk as UserGetGroups, applied to the local group memberships returned by
        /// NetUserGetLocalGroups.
        /// </summary>
        static string[] UserGetLocalGroups(string serverName, string userName)
        {
            IntPtr bufPtr;
            Int32 entriesRead;
            Int32 totalEntries;

            Int32 ret = NetUserGetLocalGroups(serverName, userName, 0, 0, out bufPtr, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries);

            string[] result;
            if (ret == NERR_Success)
            {
                result = new string[entriesRead];
                IntPtr ptr = bufPtr;
                for (int i = 0; i < entriesRead; i++)
                {
                    GROUP_USERS_INFO_0 gi = (GROUP_USERS_INFO_0)Marshal.PtrToStructure(ptr, typeof(GROUP_USERS_INFO_0));
                    result[i] = gi.grui0_name;
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(GROUP_USERS_INFO_0)));
                }

                NetApiBufferFree(bufPtr);
            }
            else
            {
                result = new string[0];
            }

            return result;
        }

        /// <summary>
        /// Concatenates the global groups and then the local groups, keeping any duplicates across
        /// the two lists. Example: 2 global and 3 local groups give a 5-element array, with the
        /// local ones at indexes 2 to 4.
        /// </summary>
        static string[] UserGetAllGroups(string serverName, string userName)
        {
            string[] groups = UserGetGroups(serverName, userName);
            string[] localGroups = UserGetLocalGroups(serverName, userName);

            string[] allGroups = new string[groups.Length + localGroups.Length];
            Array.Copy(groups, allGroups, groups.Length);
            Array.Copy(localGroups, 0, allGroups, groups.Length, localGroups.Length);

            return allGroups;
        }

        public static string[] GetGroups()
        {
            // The domain-specific lookup runs first. An empty name, which is its failure value,
            // triggers the any-controller lookup with a null domain. Both lookups start from this
            // machine, and the user queried is Environment.UserName.
            string dcName = GetDCName(System.Environment.MachineName, ClientLocator.DomainName);
			if(dcName == String.Empty)
				dcName = GetAnyDCName(System.Environment.MachineName, null);

			return UserGetAllGroups(dcName, Environment.UserName);
        }
	}
}
