/*
 * Declares the Win32 interop used by the ServiceHost: constants, enums and structs plus extern
 * entry points in user32, wtsapi32 and kernel32, with a few managed helpers built on them.
 * User32.IsAppServerTerminalServicesSession first asks
 * Kernel32.IsTerminalServicesInstalledInAppServerMode, which reads the OS suite mask through
 * GetVersionEx, and only then calls GetSystemMetrics. Kernel32.SafeWTSGetActiveConsoleSessionId
 * turns a missing export into a session id of 0. Buffers that the WTS query and enumerate calls
 * return are owned by the API and are released with WTSFreeMemory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Sage.Diagnostics;

namespace PInvoke
{
  // Common error codes.
  internal class Win32Error
  {
    /// <summary>
    /// The private constructor stops instances being made, so the class only groups constants.
    /// </summary>
    private Win32Error() {}

    internal const uint ERROR_INVALID_HANDLE = 6;
    internal const uint ERROR_ALREADY_EXISTS = 183;
  }

  // WinBase.h
  internal class WinBase
  {
    internal const uint DRIVE_UNKNOWN      = 0;
    internal const uint DRIVE_NO_ROOT_DIR  = 1;
    internal const uint DRIVE_REMOVABLE    = 2;
    internal const uint DRIVE_FIXED        = 3;
    internal const uint DRIVE_REMOTE       = 4;
    internal const uint DRIVE_CDROM        = 5;
    internal const uint DRIVE_RAMDISK      = 6;

    private WinBase() {}
  }

  // User32.dll
  internal class User32
  {
    public const int SM_REMOTESESSION  = 0x1000;

    private const string USER32 = "user32.dll";

    [DllImport(USER32, SetLastError=true)]
    public static extern int GetSystemMetrics(int nIndex);
      
    /// <summary>
    /// Both conditions must hold; because of the short-circuit, GetSystemMetrics is not called
    /// unless the OS reports Terminal Services in application-server mode, and any nonzero
    /// SM_REMOTESESSION result counts as a remote session.
    /// </summary>
    public static bool IsAppServerTerminalServicesSession()
    {
      return Kernel32.IsTerminalServicesInstalledInAppServerMode() &&
             (0 != GetSystemMetrics(SM_REMOTESESSION));
    }
  }

  // WTSapi32.dll
  internal class WTSapi32
  {
    public const uint WTS_EVENT_NONE        = 0x00000000;
    public const uint WTS_EVENT_CREATE      = 0x00000001;
    public const uint WTS_EVENT_DELETE      = 0x00000002;
    public const uint WTS_EVENT_RENAME      = 0x00000004;
    public const uint WTS_EVENT_CONNECT     = 0x00000008;
    public const uint WTS_EVENT_DISCONNECT  = 0x00000010;
    public const uint WTS_EVENT_LOGON       = 0x00000020;
    public const uint WTS_EVENT_LOGOFF      = 0x00000040;
    public const uint WTS_EVENT_STATECHANGE = 0x00000080;
    public const uint WTS_EVENT_LICENSE     = 0x00000100;
    public const uint WTS_EVENT_ALL         = 0x7fffffff;
    public const uint WTS_EVENT_FLUSH       = 0x80000000;

    /// <summary>
    /// Both are declared as int while the externs take IntPtr, so callers convert them, for example
    /// new IntPtr(WTS_CURRENT_SESSION).
    /// </summary>
    public const int WTS_CURRENT_SERVER_HANDLE = 0;
    public const int WTS_CURRENT_SESSION = -1;

    public enum WTS_CONNECTSTATE_CLASS
    {
	    WTSActive,
	    WTSConnected,
	    WTSConnectQuery,
	    WTSShadow,
	    WTSDisconnected,
	    WTSIdle,
	    WTSListen,
	    WTSReset,
	    WTSDown,
	    WTSInit,
    };

    public enum WTS_INFO_CLASS
    {
	    WTSInitialProgram,
	    WTSApplicationName,
	    WTSWorkingDirectory,
	    WTSOEMId,
	    WTSSessionId,
	    WTSUserName,
	    WTSWinStationName,
	    WTSDomainName,
	    WTSConnectState,
	    WTSClientBuildNumber,
	    WTSClientName,
	    WTSClientDirectory,
	    WTSClientProductId,
	    WTSClientHardwareId,
	    WTSClientAddress,
	    WTSClientDisplay,
	    WTSClientProtocolType,
    };

    /// <summary>
    /// The ByValArray with SizeConst 20 lays Address out inline as exactly 20 bytes after
    /// AddressFamily, which is how the marshaller matches the native struct's size; an array of
    /// another length would not match that layout.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential)]
    public struct WTS_CLIENT_ADDRESS
    {
	    public uint AddressFamily;
	    [MarshalAs(UnmanagedType.ByValArray, 
               SizeConst=20, ArraySubType=UnmanagedType.U1)] 
      public byte[] Address;
    };

    /// <summary>
    /// State follows the string pointer, so field order must stay as declared for the sequential
    /// layout to line up with the native records in an enumerated array.
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential)]
    public struct WTS_SESSION_INFO
    {
	    public uint SessionID;
	    [MarshalAs(UnmanagedType.LPTStr)]
      public string pWinStationName;
      public WTS_CONNECTSTATE_CLASS State;
    };

    private const string WTSAPI32 = "wtsapi32.dll";

    /// <summary>
    /// On success ppBuffer points to a block allocated by wtsapi32 and pBytesReturned gives its
    /// size; the block is read with Marshal and then passed to WTSFreeMemory.
    /// </summary>
    [DllImport(WTSAPI32, CharSet=CharSet.Auto, SetLastError=true)]
    public static extern bool WTSQuerySessionInformation(
                   IntPtr hServer,
			             IntPtr SessionID,
			             WTS_INFO_CLASS WTSInfoClass,
			             ref IntPtr ppBuffer, 
			             ref int pBytesReturned);

    /// <summary>
    /// Blocks until an event in EventMask occurs; pEventFlags reports which events fired.
    /// </summary>
    [DllImport(WTSAPI32, SetLastError=true)]
    public static extern bool WTSWaitSystemEvent(
                   IntPtr hServer,
			             uint EventMask,
			             out uint pEventFlags);

    /// <summary>
    /// On success ppBuffer points to pCount consecutive WTS_SESSION_INFO records, walked with
    /// Marshal.SizeOf steps and freed with WTSFreeMemory.
    /// </summary>
    [DllImport(WTSAPI32, CharSet=CharSet.Auto, SetLastError=true)]
    public static extern bool WTSEnumerateSessions(
            IntPtr hServer,
            uint Reserved,
            uint Version,
            ref IntPtr ppBuffer,
            ref uint pCount);

    [DllImport(WTSAPI32)]
    public static extern void WTSFreeMemory(IntPtr memory);
  }

  // Kernel32
  internal class Kernel32
  {
    /// <summary>
    /// Sequential layout with a 128-character inline szCSDVersion; the wSuiteMask field is what
    /// IsTerminalServicesInstalledInAppServerMode tests.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)] 
    internal struct OSVERSIONINFOEX 
    { 
      public int dwOSVersionInfoSize; 
      public int dwMajorVersion; 
      public int dwMinorVersion; 
      public int dwBuildNumber; 
      public int dwPlatformId; 
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)] 
      public string szCSDVersion; 
      public short wServicePackMajor; 
      public short wServicePackMinor; 
      public short wSuiteMask; 
      public byte wProductType; 
      public byte wReserved; 
    } 

    internal const int VER_NT_WORKSTATION       = 1; 
    internal const int VER_NT_DOMAIN_CONTROLLER = 2; 
    internal const int VER_NT_SERVER            = 3; 

    internal const int VER_SUITE_SMALLBUSINESS  = 1; 
    internal const int VER_SUITE_ENTERPRISE     = 2; 
    internal const int VER_SUITE_TERMINAL       = 16; 
    internal const int VER_SUITE_DATACENTER     = 128; 
    internal const int VER_SUITE_SINGLEUSERTS   = 256; 
    internal const int VER_SUITE_PERSONAL       = 512; 
    internal const int VER_SUITE_BLADE          = 1024; 

    private const string KERNEL32 = "Kernel32.dll";
    
    /// <summary>
    /// ucchMax is the number of characters lpTargetPath can hold, so it is given as the
    /// StringBuilder's capacity.
    /// </summary>
    [DllImport(KERNEL32, SetLastError=true)]
    internal static extern int QueryDosDevice(string lpDeviceName,
      [Out] StringBuilder lpTargetPath, int ucchMax);

    [DllImport(KERNEL32, SetLastError=true)]
    internal static extern uint GetDriveType(string lpRootPathName);

    /// <summary>
    /// Private so that callers go through SafeWTSGetActiveConsoleSessionId, which handles the
    /// export being absent.
    /// </summary>
    [DllImport(KERNEL32, EntryPoint="WTSGetActiveConsoleSessionId")]
    private static extern uint WTSGetActiveConsoleSessionId();

    [DllImport(KERNEL32, SetLastError=true)]
    internal static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

    private Kernel32() {}

    internal static uint SafeWTSGetActiveConsoleSessionId()
    {
      // 0 is what the caller gets when the export cannot be bound.
      uint returnValue = 0;

      try
      {
        // P/Invoke binds the entry point on first call, so a missing export surfaces here as
        // EntryPointNotFoundException instead of at load time.
        returnValue = WTSGetActiveConsoleSessionId();
      }
      catch (EntryPointNotFoundException)
      {
        // Doesn't exist on pre-XP.
      }

      return returnValue;
    }

    internal static bool IsTerminalServicesInstalledInAppServerMode()
    { 
      bool returnValue = false; 
      OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX(); 
 
      // GetVersionEx reads this size to decide which structure it was given; without it the
      // extended fields such as wSuiteMask are not filled.
      osVersionInfo.dwOSVersionInfoSize = 
        Marshal.SizeOf(typeof(OSVERSIONINFOEX)); 
 
      if (GetVersionEx(ref osVersionInfo))
      {
        // Requires the terminal bit set and the single-user bit clear: a mask of 16 gives true,
        // while 16 plus 256, which is 272, gives false.
        if ((osVersionInfo.wSuiteMask & VER_SUITE_TERMINAL) == 
            VER_SUITE_TERMINAL &&
            (osVersionInfo.wSuiteMask & VER_SUITE_SINGLEUSERTS) == 0)
        { 
          returnValue = true; 
        } 
      } 
      else
      { 
        // On failure the error code is traced and the method still returns false.
        ErrorTrace.WriteLine(null, "GetVersionEx returned error={0}",
          Marshal.GetLastWin32Error()); 
      } 
      return returnValue; 
    } 
  }
}
