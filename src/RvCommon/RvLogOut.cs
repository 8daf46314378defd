using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace RvCommon
{
	/// <summary>
	/// Debug log output class
	/// </summary>
	public class RvLogOut : IDisposable
	{
		#region Definition
		/// <summary>
		/// Information attached globally to the log (error, warning, etc.)
		/// </summary>
		public enum logInfoLevel
		{
			Info,
			Error,     // log "E"
			Warning,   // log "W"
		}

		/// <summary>
		/// LogOut compares these values with "&lt;", so Log must stay below Debug. A log opened at
		/// Log drops Debug messages.
		/// </summary>
		public enum logOutLevel
		{
			Log,
			Debug, // "(ms)" and " [func(line)]" are added
		}
		#endregion

		#region Field/Property
		private bool _disposed = false;
		/// <summary>Debug log file handle</summary>
		protected StreamWriter m_fStream = null;

		/// <summary>Stopwatch</summary>
		protected Stopwatch m_StopWatch = null;

		/// <summary>Debug log output?</summary>
		protected bool m_bFileOpen = false;

		/// <summary>Time stamp output?</summary>
		protected bool m_bTimeDisp = false;

		/// <summary>Debug log file name</summary>
		protected string m_sFileName;
		public string FileName
		{ get { return m_sFileName; } }

		/// <summary>Log output mode</summary>
		protected logOutLevel m_eOutLevel;
		public logOutLevel OutLevel
		{ get { return m_eOutLevel; } }

		#region Array for debugging Info
		/// <summary>info also appended to the Log "E"</summary>
		protected static readonly string InfoError = "E";

		/// <summary>info also appended to the Log "W"</summary>
		protected static readonly string InfoWarning = "W";

		/// <summary>Log fixed buffer length during debugging</summary>
		protected static readonly int m_nHeaderLength = 20;

		/// <summary>encording for log</summary>
		protected readonly static Encoding m_encJis = Encoding.GetEncoding("Shift_JIS");
		#endregion
		#endregion

		#region constructor
		/// <summary>
		/// Constructor
		/// initializes the output.
		/// </summary>
		public RvLogOut()
		{
			m_bFileOpen = false;
			m_fStream = null;
			m_StopWatch = null;
		}
		#endregion

		#region Public Method
		/// <summary>
		/// Set the log file and open
		/// </summary>
		/// <param name="sFileName">file name</param>
		/// <param name="eOutLevel">output level</param>
		/// <param name="bTimeDisp">Time stamp display</param>
		/// <param name="bInit">file initialization / opening with additional flag</param>
		/// <returns>OK/NG</returns>
		public virtual bool LogOpen(string sFileName,
			logOutLevel eOutLevel,
			bool bTimeDisp,
			bool bInit = true)
		{
			m_sFileName = sFileName;
			m_eOutLevel = eOutLevel;
			m_bTimeDisp = bTimeDisp;

			// if the file is already open, close it
			if (m_bFileOpen && (m_fStream != null))
			{
				m_fStream.Close();
				m_fStream = null;
				m_bFileOpen = false;
			}

			try
			{
				bool bAdd = !bInit;
				// bInit true overwrites the file and false appends to it.
				m_fStream = new StreamWriter(FileName, bAdd, m_encJis);
			}
			catch (Exception)
			{
				// After a failed open the log stays closed and every later write is silently
				// skipped.
				m_bFileOpen = false;
				m_fStream = null;
				return false;
			}

			m_bFileOpen = true;
			// Elapsed time counts from the most recent open, not from construction.
			m_StopWatch = new Stopwatch();
			m_StopWatch.Start();
			return true;
		}

		/// <summary>
		/// Close log file
		/// </summary>
		public virtual void LogClose()
		{
			if (!m_bFileOpen)
			{
				return;
			}

			m_StopWatch.Stop();
			// Once this is null, GetElapsedMilliseconds returns 0.
			m_StopWatch = null;

			m_fStream.Close();
			m_fStream = null;

			m_bFileOpen = false;
		}

		/// <summary>
		/// trace log output
		/// </summary>
		/// <param name="eOutLevel">output  level</param>
		/// <param name="nCallerIndex">Call FuncInfo Index</param>
		/// <param name="outStr">Output string</param>
		public virtual void Trace(logOutLevel eOutLevel,
			int nCallerIndex,
			string outStr)
		{
			LogOut(eOutLevel, outStr, nCallerIndex + 1);
		}

		/// <summary>
		/// trace log output
		/// </summary>
		/// <param name="eOutLevel">eOutLevel  level</param>
		/// <param name="nCallerIndex">Call FuncInfo Index</param>
		/// <param name="format">Output string format</param>
		/// <param name="args">Output arg array</param>
		public virtual void Trace(logOutLevel eOutLevel,
			int nCallerIndex,
			string format,
			params object[] args)
		{
			string outStr = GetOutStr(string.Empty, format, args);

			LogOut(eOutLevel, outStr, nCallerIndex + 2);
		}

		/// <summary>
		/// Debug log output
		/// </summary>
		/// <param name="eOutLevel">output level</param>
		/// <param name="outStr">string to output</param>
		/// <param name="callIndex">call call stack index</param>
		protected void LogOut(logOutLevel eOutLevel,
			string outStr,
			int callIndex)
		{
			// does NOT output unless the log is open.
			if (!m_bFileOpen)
			{
				return;
			}

			// does NOT output if the requested level is above the output level.
			if (OutLevel < eOutLevel)
			{
				return;
			}
			string funcName = string.Empty;
			int line = 0;

			if ((OutLevel == logOutLevel.Debug) && (0 <= callIndex))
			{
				// Adding 2 skips the GetCallFunc and LogOut frames, so a callIndex of 0 names the
				// method that called LogOut. A negative callIndex skips the lookup.
				GetCallFunc(ref funcName, ref line, callIndex + 2);
			}

			string outSuffixStr = string.Empty;
			// Time is only measured at Debug level, so bTimeDisp has no effect on a Log-level
			// file.
			if (OutLevel == logOutLevel.Debug)
				outSuffixStr = string.Format("({0}ms)", m_StopWatch.ElapsedMilliseconds);

			StringBuilder builder = new StringBuilder(
				outStr.Length + outSuffixStr.Length + (funcName.Length + line.ToString().Length + 5));
			builder.Append(outStr);
			if (m_bTimeDisp)
			{
				builder.Append(outSuffixStr);
			}
			if (OutLevel == logOutLevel.Debug
				&& (!string.IsNullOrEmpty(funcName))
				&& (0 < line))
			{
				builder.AppendFormat(" [{0}({1})]", funcName, line);
			}

			m_fStream.WriteLine(builder.ToString());
		}

		/// <summary>
		/// log buffer flash
		/// </summary>
		public void LogFlush()
		{
			if (!m_bFileOpen)
			{
				return;
			}

			m_fStream.Flush();
		}

		/// <summary>
		/// Call function name
		/// </summary>
		/// <param name="funcName">Call function name</param>
		/// <param name="line">Call down line</param>
		/// <param name="callIndex">Call Stack Index.</param>
		protected void GetCallFunc(ref string funcName, ref int line, int callIndex)
		{
			try
			{
				StackFrame afunInfo = new StackFrame(callIndex, true);
				if (afunInfo != null)
				{
					MethodBase caller = afunInfo.GetMethod();
					funcName = caller.ReflectedType.ToString() + "." + caller.Name;
					// This is 0 when no line information is available, and the bracket is then
					// left out.
					line = afunInfo.GetFileLineNumber();
				}
				else
				{
					funcName = string.Empty;
					line = 0;
				}
			}
			catch (Exception e2)
			{
				// The exception message and HResult go in place of the name and line. A negative
				// HResult fails the 0 < line check, so no bracket is written then.
				funcName = e2.Message;
				line = e2.HResult;
			}
		}

		/// <summary>
		/// Debug output string creation
		/// </summary>
		/// <param name="preStr">string to be displayed before</param>
		/// <param name="format">String to build</param>
		/// <param name="args">Arguments to build string</param>
		/// <returns>final output string</returns>
		protected string GetOutStr(string preStr, string format, params object[] args)
		{
			string tmpOutStr = string.Format(format, args);
			return GetOutStr(preStr, tmpOutStr);
		}

		/// <summary>
		/// Debug output string creation
		/// </summary>
		/// <param name="preStr">prepended string</param>
		/// <param name="outStr">output string</param>
		/// <returns>final output string</returns>
		protected string GetOutStr(string preStr, string outStr)
		{
			StringBuilder builder = new StringBuilder(preStr.Length + outStr.Length);
			builder.Append(preStr);
			builder.Append(outStr);

			return builder.ToString();
		}

		/// <summary>
		/// Debug log file open confirmation
		/// </summary>
		/// <returns>file open? true : false</returns>
		public bool IsOpen()
		{
			// This checks the stream itself, not m_bFileOpen.
			return ((m_fStream != null) && (m_fStream.BaseStream != null)) ? true : false;
		}

		/// <summary>
		/// stopwatch elapsed time
		/// </summary>
		/// <returns>elapsed time (milliseconds)</returns>
		public long GetElapsedMilliseconds()
		{
			long ms = 0;
			if (m_StopWatch != null)
			{
				ms = m_StopWatch.ElapsedMilliseconds;
			}
			return ms;
		}

		#region IDisposable Method
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~RvLogOut()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Only the explicit Dispose path touches the stream, because a finalizer must
					// not use other managed objects.
					m_fStream?.Dispose();
				}
				_disposed = true;
			}
		}
		#endregion
		#endregion

		#region Public method (prefix)
		/// <summary>
		/// get the prepreceding string
		/// </summary>
		/// <param name="eInfoLevel">Informatin Level of Prestring</param>
		/// <param name="headerStr">HeaderString of Prestring</param>
		/// <returns>preceding string</returns>
		public string GetPreStr(logInfoLevel eInfoLevel, string headerStr)
		{
			// if the number of characters contained in headerStr is less than m_nHeaderlength,
			// adjust with half-width spaces so that the number of characters is the same at all times.
			int nByteCount = m_encJis.GetByteCount(headerStr);
			// Shift_JIS stores a double-byte character in two bytes, so the width shrinks by one
			// for each such character and the padded header always fills 20 bytes. For example, a
			// header of two double-byte characters and one ASCII letter is 3 characters and 5
			// bytes, giving a width of 18, which pads to 18 characters and 20 bytes.
			int nWordLength = m_nHeaderLength - (nByteCount - headerStr.Length);
			// A header wider than the field is kept whole, not cut. The clamp only stops PadRight
			// from getting a negative width, which throws.
			nWordLength = nWordLength < 0 ? 0 : nWordLength;

			string infoStr = string.Empty;
			if (eInfoLevel == logInfoLevel.Error)
			{
				infoStr = InfoError;
			}
			else if (eInfoLevel == logInfoLevel.Warning)
			{
				infoStr = InfoWarning;
			}
			string padStr = headerStr.PadRight(nWordLength);
			// "E header : "
			return string.Format("{0,-1} {1} : ", infoStr, padStr);
		}
		#endregion
	}
}
