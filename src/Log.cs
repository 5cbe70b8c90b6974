/*
 * Writes an application log and a per-page log through TraceSource objects held in static fields,
 * each sending text to one file through a TextWriterTraceListener. Static flags, which Settings
 * sets after loading or saving, decide whether open and openPageLog create those logs. write opens
 * the application log on first use, then writes to both logs; a log that is null is skipped. Error
 * entries always go to the application log with event id 999999, and when that log is not open
 * writeErrorLog opens it for the single entry and closes it again. closeAll flushes and closes
 * both logs and sets the fields to null, so a later write reopens the application log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CyriTro.main.settings;

namespace CyriTro.main
{
    /// <summary>
    /// Log
    /// </summary>
    class Log
    {
        // ログ出力を行うかどうかのフラグ
        static private bool applicationLogEnabled = true;
        /// <summary>
        /// Read only when openPageLog runs, so changing it neither closes nor reopens a page log
        /// that is already open.
        /// </summary>
        static private bool pageLogEnabled = true;
        /// <summary>
        /// Nothing creates historyLog, so this flag has no effect.
        /// </summary>
        static private bool historyLogEnabled = true;

        // ログオブジェクト
        static private Log appLog;
        /// <summary>
        /// Set by openPageLog and cleared by closePageLog; writePageLog does nothing while it is
        /// null.
        /// </summary>
        static private Log pageLog;
        static private Log historyLog;

        // ログファイルに書き込む TraceSource
        private TraceSource traceSource;

        static public void setApplicationLogEnabled(bool enabled)
        {
            applicationLogEnabled = enabled;
        }

        static public void setPageLogEnabled(bool enabled)
        {
            pageLogEnabled = enabled;
        }

        static public void setHistoryLogEnabled(bool enabled)
        {
            historyLogEnabled = enabled;
        }

        static public void open(SourceLevels levels)
        {
            // Log オブジェクトを生成する
            if (applicationLogEnabled)
            {
                // The source name is the executable's file name, e.g. "CyriTro2.exe". When the
                // flag is off, appLog stays null and writeAppLog skips every entry.
                appLog = new Log(Path.GetFileName(Application.ExecutablePath), getAppLogPath(), levels);
            }
        }

        static private string getAppLogPath()
        {
            string path = Application.ExecutablePath;
            // Replaces a trailing .exe in any letter case with .log, e.g. C:\app\CyriTro2.EXE
            // becomes C:\app\CyriTro2.log; a path without that ending comes back unchanged.
            path = Regex.Replace(path, @"^(.+)\.[eE][xX][eE]$", "$1.log");
            return path;
        }

        static public void openPageLog(string name, string fpath, SourceLevels levels)
        {
            // Log オブジェクトを生成する
            if (pageLogEnabled)
            {
                pageLog = new Log(name, fpath, levels);
            }
        }

        static public void closeAll()
        {
            close();
            closePageLog();
        }

        static public void close()
        {
            if (appLog != null)
            {
                appLog.flush();
                // Flushing first pushes buffered listener text to the file before the source and
                // its listeners are closed; the null assignment lets write open a fresh log later.
                appLog.traceSource.Close();
                appLog = null;
            }
        }

        static public void closePageLog()
        {
            if (pageLog != null)
            {
                pageLog.flush();
                pageLog.traceSource.Close();
                pageLog = null;
            }
        }

        /// <summary>
        /// 標準ログ、ページログに、ログを出力する。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        static public void write(TraceEventType type, int id, string msg)
        {
            // Creates the application log with all levels on first use; if application logging is
            // disabled, open leaves appLog null and only the page log is written.
            if (appLog == null)
            {
                open(SourceLevels.All);
            }

            // ログに書き込む
            writeAppLog(type, id, msg);

            // ページログに書き込む
            writePageLog(type, id, msg);
        }

        /// <summary>
        /// 標準ログにログを出力する。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        static public void writeAppLog(TraceEventType type, int id, string msg)
        {
            if (appLog != null)
            {
                appLog.writeLog(type, id, msg);
            }
        }

        /// <summary>
        /// ページログにログを出力する。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        static public void writePageLog(TraceEventType type, int id, string msg)
        {
            if (pageLog != null)
            {
                pageLog.writeLog(type, id, msg);
            }
        }

        /// <summary>
        /// 標準ログにエラーログを出力する。
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="msg"></param>
        /// <param name="exp"></param>
        static public void writeErrorLog(SiteSetting setting, string msg, Exception exp)
        {
            // Each part becomes its own error entry, in this order: a marker line, the site URI,
            // the message if it is non-empty, then the exception's type, source, message and stack
            // trace.
            writeErrorLog("◇◇◇ ERROR ◇◇◇");
            if (setting != null)
            {
                writeErrorLog(setting.getURI());
            }
            if ((msg != null) && (msg.Length > 0))
            {
                writeErrorLog(msg);
            }
            if (exp != null)
            {
                writeErrorLog("Type=" + exp.GetType().FullName);
                writeErrorLog("Source=" + exp.Source);
                writeErrorLog("Message=" + exp.Message);
                writeErrorLog(exp.StackTrace);
            }                
        }

        /// <summary>
        ///  標準ログにエラーログを出力する。
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="exp"></param>
        static public void writeErrorLog(SiteSetting setting, Exception exp)
        {
            writeErrorLog(setting, null, exp);
        }

        /// <summary>
        /// 標準ログにエラーログを出力する。
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="msg"></param>
        static public void writeErrorLog(SiteSetting setting, string msg)
        {
            writeErrorLog(setting, msg, null);
        }

        /// <summary>
        /// 標準ログにエラーログを出力する。
        /// </summary>
        /// <param name="msg"></param>
        static public void writeErrorLog(string msg)
        {
            if (appLog == null)
            {
                // With no open application log, this opens one without checking the
                // application-log flag, writes the single entry and closes it, so the entry is
                // flushed to the file even when logging is off or not yet started.
                appLog = new Log(Path.GetFileName(Application.ExecutablePath), getAppLogPath(), SourceLevels.All);
                writeAppLog(TraceEventType.Error, 999999, msg);
                close();
            }
            else
            {
                writeAppLog(TraceEventType.Error, 999999, msg);
            }
        }

        private Log(string name, string fpath, SourceLevels levels)
        {
            traceSource = new TraceSource(name, levels);
            // Each Log owns a single listener that writes to the file at fpath.
            traceSource.Listeners.Add(new TextWriterTraceListener(fpath));
        }

        private void flush()
        {
            traceSource.Flush();
        }

        /// <summary>
        /// TraceSource
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        private void writeLog(TraceEventType type, int id, string msg)
        {
            // Prefixes the message with the current local time in the current culture's DateTime
            // format, e.g. "[<time>]msg". TraceEvent drops events whose type is filtered out by
            // the levels given at construction.
            traceSource.TraceEvent(type, id, "[" + System.DateTime.Now + "]" + msg);
        }
    }
}
