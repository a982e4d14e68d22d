/*
 * Gathers static Windows helpers: sending files to the Recycle Bin, reading and setting the UTC
 * system clock through kernel32, fetching time from an NTP server, running hidden processes,
 * single-instance and elevation checks, Run-key startup registration, and WPF window utilities.
 * Network time flows from SetSystemDateTimeFromNetwork to GetNetworkDateTime, which first consults
 * IsConnectedToInternet, decodes the reply with SwapEndianness, and hands the result to
 * SetSystemDateTime. ElevateAsAdministrator relaunches the program with "/elevate", an argument
 * SingleInstanceApllication recognises so the elevated copy is not refused. The class keeps no
 * state; native structs are passed by reference.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;

namespace symeNex.Helpers
{
	[SuppressUnmanagedCodeSecurity()]
	public class SystemHelper
	{
		#region Native Structs

		// Delete operation
		private const int FO_DELETE = 3;

		// Allow undo (send to Recycle Bin)
		private const int FOF_ALLOWUNDO = 0x40;

		// To prevent confirmation being required before sending to Recylce Bin
		private const int FOF_NOCONFIRMATION = 0x0010;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct SHFILEOPSTRUCT
		{
			public IntPtr hwnd;
			[MarshalAs(UnmanagedType.U4)]
			public int wFunc;
			/// <summary>
			/// The shell reads pFrom as a list of paths closed by an empty entry, so the caller
			/// must end it with two null characters.
			/// </summary>
			public string pFrom;
			public string pTo;
			public short fFlags;

			[MarshalAs(UnmanagedType.Bool)]
			public bool fAnyOperationsAborted;
			public IntPtr hNameMappings;

			public string lpszProgressTitle;
		}

		private struct SYSTEMTIME
		{
			public ushort wYear;
			public ushort wMonth;
			public ushort wDayOfWeek;
			public ushort wDay;
			public ushort wHour;
			public ushort wMinute;
			public ushort wSecond;
			public ushort wMilliseconds;
		}
		#endregion

		#region Native Import

		[DllImport("kernel32.dll", EntryPoint="GetSystemTime")]
		private static extern void GetSystemTime(ref SYSTEMTIME lpSystemTime);

		[DllImport("kernel32.dll", EntryPoint="SetSystemTime")]
		private static extern UInt32 SetSystemTime(ref SYSTEMTIME lpSystemTime);

		[DllImport("shell32.dll", CharSet=CharSet.Auto)]
		private static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);

		[DllImport("User32.dll")]
		public static extern int SetForegroundWindow(int hWnd);
		#endregion

		public static void AppToTop(int appHandle_)
		{
			SetForegroundWindow(appHandle_);
		}

		/// <summary>
		/// Sends a path to the Recycle Bin without a confirmation prompt; hwnd stays zero, so no
		/// owner window is set.
		/// </summary>
		public static void DeleteToRecycleBin(string fullPath_)
		{
			SHFILEOPSTRUCT shfile = new SHFILEOPSTRUCT();
			shfile.wFunc = FO_DELETE;
			// The first null ends this path and the second marks the end of the list; without the
			// second, the shell can't find where the list stops.
			shfile.pFrom = fullPath_ + '\0' + '\0';
			shfile.fFlags = FOF_ALLOWUNDO | FOF_NOCONFIRMATION;
			SHFileOperation(ref shfile);
		}

		/// <summary>
		/// Reverses the byte order of the low 32 bits, turning big-endian NTP words into host
		/// order; for example 0x11223344 becomes 0x44332211.
		/// </summary>
		private static uint SwapEndianness(ulong x)
		{
			return (uint)(((x & 0x000000ff) << 24) +
						   ((x & 0x0000ff00) << 8) +
						   ((x & 0x00ff0000) >> 8) +
						   ((x & 0xff000000) >> 24));
		}

		public static DateTime GetWindowsInstallationDateTime(string computerName = null)
		{
			if (string.IsNullOrWhiteSpace(computerName))
				computerName = Environment.MachineName;

			RegistryKey currentVersion = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
			if (currentVersion != null)
			{
				// Convert.ToInt64 turns a missing InstallDate value into 0 before
				// GlobalHelper.toDateTime converts the number; MinValue below is returned only
				// when the key can't be opened.
				return GlobalHelper.toDateTime(Convert.ToInt64(currentVersion.GetValue("InstallDate")));
			}
			return DateTime.MinValue;
		}

		public static DateTime GetSystemDateTime()
		{
			try
			{
				SYSTEMTIME st = new SYSTEMTIME();
				GetSystemTime(ref st);
				return new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, st.wMilliseconds);
			}
			catch (Exception)
			{
				throw;
			}
		}
		/// <summary>
		/// Returns UTC time from an NTP server, or the local DateTime.UtcNow when no interface is
		/// up or any step fails: DNS, connect, a late reply or parsing.
		/// </summary>
		public static DateTime GetNetworkDateTime(string ntpServer = "ntp04.oal.ul.pt")
		{
			if (!IsConnectedToInternet())
				return DateTime.UtcNow;

			try
			{
				//the UDP port number assigned to NTP is 123
				var ntpData = new byte[48];
				//Setting the Leap Indicator, Version Number and Mode values
				ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

				var addresses = Dns.GetHostEntry(ntpServer).AddressList;

				//The UDP port number assigned to NTP is 123
				var ipEndPoint = new IPEndPoint(addresses[0], 123);
				// NTP uses UDP

				using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
				{
					socket.Connect(ipEndPoint);

					//Stops code hang if NTP is blocked
					socket.Send(ntpData);
					// Poll takes microseconds, so 1000 * 50 waits 50 ms; on timeout the exception
					// is caught below and local time is returned.
					if (!socket.Poll(1000 * 50, SelectMode.SelectRead))
						throw new Exception();

					socket.Receive(ntpData);
					socket.Close();
				}

				//Offset to get to the "Transmit Timestamp" field (time at which the reply 
				//departed the server for the client, in 64-bit timestamp format."
				const byte serverReplyTime = 40;

				//Get the seconds part
				ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

				//Get the seconds fraction
				ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

				//Convert From big-endian to little-endian
				intPart = SwapEndianness(intPart);
				fractPart = SwapEndianness(fractPart);

				// Seconds become milliseconds and the 32-bit fraction is scaled by 1000 / 2^32;
				// e.g. fractPart 0x80000000 gives 2147483648 * 1000 / 4294967296 = 500 ms.
				var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

				//**UTC** time
				return (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
			}
			catch (Exception)
			{
				return DateTime.UtcNow;
			}
		}
		/// <summary>
		/// Copies the fields with no time-zone conversion; SetSystemTime reads them as UTC, so pass
		/// a UTC value such as GetNetworkDateTime's result. Changing the clock needs the
		/// system-time privilege.
		/// </summary>
		public static void SetSystemDateTime(DateTime newDate)
		{
			try
			{
				SYSTEMTIME st = new SYSTEMTIME();
				st.wYear = (ushort)newDate.Year;
				st.wMonth = (ushort)newDate.Month;
				st.wDay = (ushort)newDate.Day;
				st.wHour = (ushort)newDate.Hour;
				st.wMinute = (ushort)newDate.Minute;
				st.wSecond = (ushort)newDate.Second;
				st.wMilliseconds = (ushort)newDate.Millisecond;
				SetSystemTime(ref st);
			}
			catch (Exception)
			{
				throw;
			}
		}
		/// <summary>
		/// When the NTP query falls back to DateTime.UtcNow, the clock is set to about its own
		/// current value.
		/// </summary>
		public static void SetSystemDateTimeFromNetwork(string ntpServer = "ntp04.oal.ul.pt")
		{
			SetSystemDateTime(GetNetworkDateTime(ntpServer));
		}
		/// <summary>
		/// True when any interface other than loopback or tunnel reports Up; no remote host is
		/// contacted, so a link without internet access still counts.
		/// </summary>
		public static bool IsConnectedToInternet()
		{
			bool connected = false;
			NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface networkInterface in networkInterfaces)
			{
				if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback || // Exclui o "microsoft loopback adapter"
						networkInterface.NetworkInterfaceType == NetworkInterfaceType.Tunnel) // Exclui o "microsoft isatap adapter"
					continue;

				if (networkInterface.OperationalStatus == OperationalStatus.Up)
					connected = true;
			}
			return connected;
		}
		/// <summary>
		/// Runs a program hidden and waits for it to exit. Any standard-error text is thrown as an
		/// exception whatever the exit code; otherwise standard output is returned when
		/// returnResults is true, else an empty string.
		/// </summary>
		public static string ExecuteCommandSync(string aplication, string args, bool returnResults = false)
		{
			string result = string.Empty;
			string error = string.Empty;

			try
			{
				System.Diagnostics.ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo()
					{
						WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
						UseShellExecute = false,
						FileName = aplication,
						Arguments = args,
						RedirectStandardInput = true,
						RedirectStandardOutput = true,
						RedirectStandardError = true,
						CreateNoWindow = true
					};
				// wrap IDisposable into using
				using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(procStartInfo))
				{
					// Standard error is drained on its own thread while this thread reads standard
					// output, so neither pipe fills and blocks the child; Join makes error
					// complete before it is checked.
					Thread errorReader = new Thread(() => { error = process.StandardError.ReadToEnd(); });
					errorReader.IsBackground = true;
					errorReader.Start();
					result = process.StandardOutput.ReadToEnd();
					errorReader.Join();
					process.WaitForExit();
					int exitCode = process.ExitCode;
					process.Close();
				}

				if (!string.IsNullOrEmpty(error))
					throw new Exception(error);

				if (returnResults)
					return result;
			}
			catch (Exception)
			{
				throw;
			}
			return "";
		}
		/// <summary>
		/// Runs ExecuteCommandSync on a background thread and returns at once; callers receive
		/// neither the output nor any error.
		/// </summary>
		public static void ExecuteCommandAsync(string aplication, string args)
		{
			string res;
			try
			{
				res = null;
				// create the ThreadStart for our thread
				ThreadStart ts = delegate()
				{
					try
					{
						res = ExecuteCommandSync(aplication, args);
					}
					catch (Exception)
					{
						res = null;
					}
				};

				// create the thread
				Thread t = new Thread(ts);

				// set the thread to background, so it is automatically aborted when the application exits if not already completed
				t.IsBackground = true;

				// set the thread to above normal priority to ensure responsiveness
				t.Priority = ThreadPriority.AboveNormal;

				// start the thread
				t.Start();
			}
			catch (System.Threading.ThreadStartException)
			{
				throw;
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch (Exception)
			{
				throw;
			}
		}
		/// <summary>
		/// The count includes the current process, so with the default maxInstances of 1 a second
		/// copy sees 2 &gt; 1 and throws.
		/// </summary>
		public static void SingleInstanceApllication(string[] args_, int maxInstances = 1)
		{
			// Calls "/elevate".Contains on each argument, so the check is skipped when args_ is
			// null or any argument is a substring of "/elevate".
			if (args_ != null && !args_.Any("/elevate".Contains))
			{
				Process proc = Process.GetCurrentProcess();
				int count = Process.GetProcesses().Where(p => p.ProcessName == proc.ProcessName).Count();
				if (count > maxInstances)
				{
					throw new Exception("Já existe uma sessão da aplicação em execução. \n\nNão pode iniciar outra instância.");
				}
			}
		}
		/// <summary>
		/// When not an administrator, relaunches this executable through the "runas" verb with
		/// "/elevate", then ends the current process with exit code 110.
		/// </summary>
		public static void ElevateAsAdministrator(bool continueWhenRefused_ = false)
		{
			if (!IsAdministrator())
			{
				// Restart program and run as admin
				try
				{
					var startInfo = new ProcessStartInfo
					{
						UseShellExecute = true,
						WorkingDirectory = System.Environment.CurrentDirectory,
						FileName = Process.GetCurrentProcess().MainModule.FileName,
						Verb = "runas",
						Arguments = "/elevate"
					};
					System.Diagnostics.Process.Start(startInfo);
				}
				catch
				{
					// A throwing launch (for instance a declined elevation prompt) returns here
					// only when continueWhenRefused_ is true, leaving the app running unelevated.
					if (continueWhenRefused_)
						return;
				}
				// Quit application anyway.
				Application.Current.Shutdown(110);
				Environment.Exit(110);
			}
		}
		public static bool AppIsRegistedOnStartup(Assembly _assembly = null)
		{
			bool checkIfRegist = false;
			// Assembly
			if (_assembly == null)
				_assembly = Assembly.GetEntryAssembly();
			string strRegValueName = _assembly.GetName().Name;


			RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
			if (rkApp.GetValue(strRegValueName) != null)
				checkIfRegist = true;

			return checkIfRegist;
		}
		/// <summary>
		/// Writes the assembly location only when no value with that name exists, so an existing
		/// entry keeps its old path.
		/// </summary>
		public static void AppRegisterOnStartup(Assembly _assembly = null)
		{
			// Assembly
			if (_assembly == null)
				_assembly = Assembly.GetEntryAssembly();
			string strRegValueName = _assembly.GetName().Name;

			// Procura localização no registo
			RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
			if (rkApp.GetValue(strRegValueName) == null)
			{
				// Registo não existe
				string assemblyLocation = _assembly.Location; // localização atual
				rkApp.SetValue(strRegValueName, assemblyLocation);
			}
		}
		public static void AppUnregisterFromStartup(Assembly _assembly = null)
		{
			// Assembly
			if (_assembly == null)
				_assembly = Assembly.GetEntryAssembly();
			string strRegValueName = _assembly.GetName().Name;

			// Procura localização no registo
			RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
			if (rkApp.GetValue(strRegValueName) != null)
				rkApp.DeleteValue(strRegValueName, false); // Remove registo existente
		}
		/// <summary>
		/// Under UAC, an administrator account running unelevated reports false here.
		/// </summary>
		public static bool IsAdministrator()
		{
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(identity);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
		enum ShowWindowCommands : int
		{
			SW_SHOWNOACTIVATE = 4
		}
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);
		/// <summary>
		/// The window must already have a native handle; before that FromVisual returns null and
		/// reading Handle throws.
		/// </summary>
		public static void ShowWindowNoActive(Window window)
		{
			var hWndSrc = PresentationSource.FromVisual(window) as HwndSource;
			ShowWindow(hWndSrc.Handle, ShowWindowCommands.SW_SHOWNOACTIVATE);
		}
		/// <summary>
		/// With windowName given, a window of type T must also match its Name exactly, case
		/// included.
		/// </summary>
		public static bool IsWindowOpen<T>(string windowName = "") where T : Window
		{
			return string.IsNullOrEmpty(windowName)
				? Application.Current.Windows.OfType<T>().Any()
				: Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(windowName));
		}
		/// <summary>
		/// iconPath and index are in/out, so the buffer may receive the path of the file that
		/// actually holds the icon.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr ExtractAssociatedIcon(System.Runtime.InteropServices.HandleRef hInst, StringBuilder iconPath, ref int index);

		public static Icon GetExtractAssociatedIcon(string iconPath_, int index_ = 0)
		{
			StringBuilder strBuilder = new StringBuilder(260);
			strBuilder.Append(iconPath_);
			IntPtr hImgSmall = ExtractAssociatedIcon(new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero), strBuilder, ref index_);
			if (hImgSmall != IntPtr.Zero)
			{
				// Icon.FromHandle does not take ownership, so disposing the Icon leaves the native
				// icon handle allocated.
				return Icon.FromHandle(hImgSmall);
			}
			else
			{
				return null;
			}
		}
	}
}
