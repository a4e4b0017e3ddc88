/*
 * Appends banner-wrapped, timestamped entries to a per-day log file whose base path and
 * application name come from the LogFile and LogApp app settings, falling back to Common.log in
 * the startup folder's Log directory. LogException formats an exception report and hands it to
 * LogDebug, which serializes callers, recomputes the dated file name on every call and appends the
 * entry. If writing fails, the entry and the error text go to the common file, and any failure
 * there is silently dropped. Both write paths read and overwrite the same static name fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Configuration;
using System.IO;using System.Windows.Forms;

namespace ValneLio
{
    public static class Logger
    {
        /// <summary>
        /// Empty means the next InitFile builds a fresh dated name; otherwise it is kept until its
        /// date stamp no longer matches today.
        /// </summary>
        public static string LogFileName = string.Empty;
        /// <summary>
        /// With a count of one this acts as a lock, so only one thread in the process builds and
        /// appends an entry at a time.
        /// </summary>
        private static readonly Semaphore LoggerS = new Semaphore(1, 1);
        private static string _logApplicationName = string.Empty;
        public static readonly string CommonLogFileName = "";

        private const string CommonAppName = "Common";

        static Logger()
        {

             // The Log folder is not created here; it must already exist or FileStream cannot open
             // the file.
             CommonLogFileName = Application.StartupPath + string.Format("\\Log\\{0}.log", CommonAppName);
            // Exceptions are swallowed so a bad configuration cannot fail the type initializer;
            // LogDebug runs InitFile again anyway.
            try
            {
                InitFile();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: LogFile set to Logs\App.log yields Logs\App_ followed by today's yyyy.MM.dd
        /// stamp and .log; every ".log" occurrence in the path is replaced, not only the extension.
        /// </summary>
        private static void InitFile()
        {
            // Runs on every write, so it also restores the configured name after the fallback path
            // set it to Common.
            _logApplicationName = System.Configuration.ConfigurationManager.AppSettings["LogApp"] ?? CommonAppName;
            if(string.IsNullOrWhiteSpace(LogFileName))
            {
                 LogFileName = System.Configuration.ConfigurationManager.AppSettings["LogFile"] ?? CommonLogFileName;
                 LogFileName = LogFileName.Replace(".log", "_" + DateTime.Now.ToString("yyyy.MM.dd") + ".log");
            }
            else
            {
                //Log dosyasý dolu. Gün bilgisini ...
                //Eðer gün ilgisi deðiþmiþse o yeni bir log dosyasý ismi oluþatýrýlýr.
                string logDate = System.Configuration.ConfigurationManager.AppSettings["LogFile"] ?? CommonLogFileName;
                // Recovers the stamp by stripping the configured base, the application name,
                // underscores and .log; a name still pointing at the common file leaves other text
                // behind, fails the comparison and switches back to the configured file.
                logDate = LogFileName.Replace(logDate.Replace(".log", ""), "").Replace(_logApplicationName, "").Replace("_", "").Replace(".log", "");
                if(logDate != DateTime.Now.ToString("yyyy.MM.dd"))
                {
                    LogFileName = System.Configuration.ConfigurationManager.AppSettings["LogFile"] ?? CommonLogFileName;
                    LogFileName = LogFileName.Replace(".log", "_" + DateTime.Now.ToString("yyyy.MM.dd") + ".log");
                }
            }
        }

        /// <summary>
        /// Same naming scheme as InitFile, but always for the common file and the Common
        /// application name.
        /// </summary>
        private static void InitCommonFile()
        {
            _logApplicationName = CommonAppName;
            if (string.IsNullOrWhiteSpace(LogFileName))
            {
                LogFileName = CommonLogFileName;
                LogFileName = LogFileName.Replace(".log", "_" + DateTime.Now.ToString("yyyy.MM.dd") + ".log");
            }
            else
            {
                //Log dosyasý dolu. Gün bilgisini ...
                //Eðer gün ilgisi deðiþmiþse o yeni bir log dosyasý ismi oluþatýrýlýr.
                LogFileName = CommonLogFileName;
                string logDate = LogFileName.Replace(CommonLogFileName.Replace(".log", ""), "").Replace(_logApplicationName, "").Replace("_", "").Replace(".log", "");
                if (logDate != DateTime.Now.ToString("yyyy.MM.dd"))
                {
                    LogFileName = CommonLogFileName;
                    LogFileName = LogFileName.Replace(".log", "_" + DateTime.Now.ToString("yyyy.MM.dd") + ".log");
                }
            }
        }

        public static void LogDebug(string message)
        {
            // Taken before InitFile so two threads never rewrite the shared name fields at once;
            // the finally block releases it.
            LoggerS.WaitOne();
            InitFile();
            try
            {
                FileStream _fileStream = null;
                // Append creates a missing file and writes at its end, and FileShare.ReadWrite
                // lets other handles keep the file open meanwhile.
                _fileStream = new FileStream(LogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                byte[] abRezult = null;

                // Centers the text in a 75-character rule: an 11-character text gets 34 '<' before
                // it and 30 '>' after.
                string sLogBaslangic = "LOG BAŞLADI".PadLeft(45, '<').PadRight(75, '>');
                string sDateTime = String.Format("DateTime: {0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss:ffffff"));
                string sApplication = String.Format("Application: {0}", _logApplicationName);
                string sLogBitis = "LOG BİTTİ".PadLeft(45, '<').PadRight(75, '>') + Environment.NewLine;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(sLogBaslangic);
                sb.AppendLine(sDateTime);
                sb.AppendLine(sApplication);
                sb.AppendLine(message);
                sb.AppendLine(String.Format("DateTime: {0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss:ffffff")));
                sb.AppendLine(sLogBitis);
                // On .NET Framework Encoding.Default is the system ANSI code page; the resize and
                // copy give an array holding the same bytes.
                byte[] abMessage = Encoding.Default.GetBytes(sb.ToString());
                Array.Resize(ref abRezult, abMessage.Length);
                abMessage.CopyTo(abRezult, 0);
                _fileStream.Write(abRezult, 0, abRezult.Length);
                _fileStream.Flush();
                _fileStream.Close();
            }
            catch(Exception ex)
            {
                // The semaphore is still held here, so LogDebugCommon takes no lock of its own.
                LogDebugCommon(message + Environment.NewLine + "LogEx:" + ex.Message);
            }
            finally
            {
                LoggerS.Release();
            }
        }

        /// <summary>
        /// Writes the same block as LogDebug plus domain, user and machine names; every exception
        /// is discarded, so a failure here loses the entry.
        /// </summary>
        private static void LogDebugCommon(string message)
        {
            try
            {
                InitCommonFile();
                FileStream _fileStream = null;
                _fileStream = new FileStream(LogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                byte[] abRezult = null;

                string sLogBaslangic = "LOG BAŞLADI".PadLeft(45, '<').PadRight(75, '>');
                string sDateTime = String.Format("DateTime: {0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss:ffffff"));
                string sApplication = String.Format("Application: {0}", _logApplicationName);
                string sMachine = String.Format("Machine UserName:{0}-{1}\nMachine Name:{2}", Environment.UserDomainName,
                                                Environment.UserName, Environment.MachineName);
                string sLogBitis = "LOG BİTTİ".PadLeft(45, '<').PadRight(75, '>') + Environment.NewLine;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(sLogBaslangic);
                sb.AppendLine(sDateTime);
                sb.AppendLine(sApplication);
                sb.AppendLine(sMachine);
                sb.AppendLine(message);
                sb.AppendLine(String.Format("DateTime: {0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss:ffffff")));
                sb.AppendLine(sLogBitis);
                byte[] abMessage = Encoding.Default.GetBytes(sb.ToString());
                Array.Resize(ref abRezult, abMessage.Length);
                abMessage.CopyTo(abRezult, 0);
                _fileStream.Write(abRezult, 0, abRezult.Length);
                _fileStream.Flush();
                _fileStream.Close();
            }
            catch (Exception ) { }
        }

        public static void LogException(Exception ex)
        {            
            LogDebug(GenerateExceptionInfo(ex));
        }

        /// <summary>
        /// ekBilgi goes on its own line ahead of the report; both overloads share LogDebug's
        /// locking and fallback.
        /// </summary>
        public static void LogException(string ekBilgi, Exception ex)
        {
            LogDebug(ekBilgi + Environment.NewLine +  GenerateExceptionInfo(ex));
        }

        /// <summary>
        /// Numbers each level of the InnerException chain from 1, so an exception wrapping one
        /// inner exception gives blocks prefixed 1: and 2:; a null argument yields only the header
        /// line.
        /// </summary>
        public static string GenerateExceptionInfo(Exception ex)
        {
            int Count_Exception = 0;
            StringBuilder sbEx = new StringBuilder();
            sbEx.AppendLine("EXCEPTION INFO".PadLeft(45, '-').PadRight(75, '-'));
            try
            {
                Exception exception = ex;
                while (exception != null)
                {
                    Count_Exception++;
                    sbEx.AppendFormat("{0}: Error Type:{1}\r\n", Count_Exception, exception.GetType());
                    sbEx.AppendFormat("{0}: Error Description:{1}\r\n", Count_Exception, !(string.IsNullOrWhiteSpace(exception.Message)) ? exception.Message : "Message Is Null");
                    // Each CRLF inside the text gets the level prefix again, so every line of a
                    // multi-line stack trace stays tagged.
                    sbEx.AppendFormat("{0}: Source:{1}\r\n", Count_Exception, (!(string.IsNullOrWhiteSpace(exception.Source)) ? exception.Source : "Souce Is Null").Replace("\r\n", string.Format("\r\n{0}: ", Count_Exception)));
                    sbEx.AppendFormat("{0}: Stack Trace:{1}\r\n", Count_Exception, (!(string.IsNullOrWhiteSpace(exception.StackTrace)) ? exception.StackTrace : "StackTrace Is Null").Replace("\r\n", string.Format("\r\n{0}: ", Count_Exception)));
                    sbEx.AppendFormat("{0}: Target Site:{1}\r\n", Count_Exception, ((exception.TargetSite != null) ? exception.TargetSite.ToString() : "TargetSite Is Null").Replace("\r\n", string.Format("\r\n{0}: ", Count_Exception)));
                    sbEx.Append(string.Format("\r\n"));
                    exception = exception.InnerException;
                }
            }
            catch (Exception nEx)
            {
                // A failure while building the report keeps what was gathered and appends the
                // error message instead of throwing.
                sbEx.Append("\r\n\r\n");
                sbEx.Append("!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                sbEx.Append("\r\n");
                sbEx.Append("Exception Info Üretilirken hata oluştu. Bu hatanın ayrıntıları;");
                sbEx.Append("\r\n");
                sbEx.Append(nEx.Message);
                sbEx.Append("\r\n");
                sbEx.Append("!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                sbEx.Append("\r\n");
            }
            
            return sbEx.ToString();
        }
    }
}
