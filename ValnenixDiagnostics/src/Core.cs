/*
 * Trace calls are queued by ValnenixLogTraceListener and written by one background thread through
 * Logfile, which appends formatted lines to a dated text file and reports its own errors to the
 * Windows event log. The listener keeps the queue, the two events, the worker thread and the
 * Logfile in static fields, so one worker and one file serve every listener instance. Producers
 * enqueue under the queue's SyncRoot and set dataWaiting; the worker wakes, dequeues and writes
 * outside that lock. Close sets the close event, wakes the worker and joins it once the queue is
 * empty. Logger is a static front end that filters by a configured TraceSwitch and sends text to
 * System.Diagnostics.Trace, which passes it to the registered listeners.
 */
using System;
using System.IO;
using System.Reflection;
// Added for queue
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Configuration;
using System.Text;

namespace Valnenix.Diagnostics
{
    /// <summary>
    /// Tells the worker how to format an entry: Fail and FailWithDetail add the FAILURE:: prefix,
    /// and only FailWithDetail passes its detail text on.
    /// </summary>
    internal enum TraceMethod
    {
        Write = 0,
        WriteLine = 1,
        Fail = 2,
        FailWithDetail = 3
    }

    /// <summary>
    /// One queued trace call. The caller's thread id is captured when the call is made, because the
    /// line is written later on the worker thread and would otherwise show the worker's id.
    /// </summary>
    internal class QueueObject
    {
        private string msg;
        private string detail;
        private int callingThreadId;
        private TraceMethod method;

        public QueueObject(int callingThreadId, string message, TraceMethod method)
        {
            this.callingThreadId = callingThreadId;
            this.msg = message;
            this.method = method;
            // This constructor stores an empty detail, but the worker only reads DetailMessage for
            // FailWithDetail and passes null otherwise.
            this.detail = string.Empty;
        }
        public QueueObject(int callingThreadId, string message, string detail,
            TraceMethod method)
        {
            this.callingThreadId = callingThreadId;
            this.msg = message;
            this.method = method;
            this.detail = detail;
        }

        public string Message
        {
            get { return msg; }
        }
        public string DetailMessage
        {
            get { return detail; }
        }
        public int CallingThreadId
        {
            get { return callingThreadId; }
        }
        public TraceMethod TraceMethod
        {
            get { return method; }
        }
    }


    /// <summary>
    /// Owns a single append-mode FileStream opened in the constructor. The file name, including its
    /// date, is fixed at that point, so a process running past midnight keeps writing to the same
    /// file.
    /// </summary>
    internal class Logfile : IDisposable
    {
        private string applicationName;
        private string logfileName;
        /// <summary>
        /// Event log source under which file errors are reported; it is registered in the log named
        /// by LOG if it does not exist yet.
        /// </summary>
        private const string SOURCE = "ValnenixLogTraceListener";
        private const string LOG = "Application";
        private FileStream logFile;
        private bool disposed;
        /// <summary>
        /// fileLock serializes writes so lines from concurrent callers are not interleaved;
        /// directoryLock serializes directory creation.
        /// </summary>
        private object fileLock = new object();
        private object directoryLock = new object();

        /// <summary>
        /// Errors from building the name or opening the file are sent to the event log and not
        /// thrown to the caller.
        /// </summary>
        public Logfile(string applicationName)
        {
            this.applicationName = applicationName;
            try
            {
                this.logfileName = CreateLogFileName();
                logFile = new FileStream(logfileName, FileMode.Append,
                    FileAccess.Write);
            }
            catch (Exception generalException)
            {
                WriteToEventLog(generalException);
            }
        }

        /// <summary>
        /// Dispose(false) leaves logFile alone, since a managed object must not be touched from a
        /// finalizer; it only sets the disposed flag.
        /// </summary>
        ~Logfile()
        {
            Dispose(false);
        }
        /// <summary>
        /// Each message is flushed right after it is written so it reaches the file at once. Any
        /// exception is reported to the event log and that message is dropped.
        /// </summary>
        public void WriteMessage(int callingThreadId, string msg,
            string detail, bool failure)
        {
            lock (fileLock)
            {
                try
                {
                    byte[] Message = this.MessageToBytes(callingThreadId,
                        msg, detail, failure);

                    logFile.Write(Message, 0, Message.Length);
                    logFile.Flush();
                }
                catch (Exception generalException)
                {
                    WriteToEventLog(generalException);
                }
            } // lock
        }
        /// <summary>
        /// Directory precedence: LogfileOverrideDirectory as given, else CommonApplicationData
        /// combined with LogfileSubPath, else the entry assembly's folder. For applicationName App
        /// and directory D the result is D\App_ followed by the eight-digit local date and .txt.
        /// Returns null if the directory cannot be created or any other step throws.
        /// </summary>
        private string CreateLogFileName()
        {
            string filepath = null;
            string logfileName = null;
            try
            {
                try
                {
                    // Check for alternate log file directory application 
                    // configuration setting
                    filepath = ConfigurationManager
                        .AppSettings["LogfileOverrideDirectory"];
                    if (filepath == null)
                    {
                        // Check for log file subpath application configuration 
                        // setting
                        string subPath = ConfigurationManager
                            .AppSettings["LogfileSubPath"];
                        if (subPath != null)
                            filepath = Path.Combine(
                                Environment.GetFolderPath(
                                    Environment.SpecialFolder.CommonApplicationData),
                                        subPath);
                    }
                }
                catch (ConfigurationErrorsException)
                {
                    // allow default directory to be used
                }
                catch
                {
                    // Any other error goes to the outer catch, which reports it and leaves the
                    // name null.
                    throw;
                }

                // Reached when reading the settings threw ConfigurationErrorsException or when
                // neither directory setting is configured.
                if (filepath == null)
                {
                    // just use directory that this logger application is 
                    // executing from
                    filepath = Path.GetDirectoryName(
                        Assembly.GetEntryAssembly().Location);
                }
                else
                {
                    // exterior check for directory existing is needed before
                    // we add the trailing slash on to the filepath
                    if (!Directory.Exists(filepath))
                    {
                        // CreateDirectory has already reported the failure; returning null means
                        // no file is opened.
                        if (!CreateDirectory(filepath))
                            return null;
                    }
                }

                // add slash to end of directory (just to be safe)
                if (!filepath.EndsWith("\\"))
                    filepath += "\\";

                // Local time, so the date in the name follows the machine's time zone.
                DateTime dTime = System.DateTime.Now;
                logfileName = String.Format("{0}{1}_{2}.txt", filepath,
                    applicationName, dTime.ToString("yyyyMMdd"));
            }
            catch (Exception generalException)
            {
                WriteToEventLog(generalException);
            }
            return logfileName;
        }

        /// <summary>
        /// Returns true on success and false after reporting the error. Directory.CreateDirectory
        /// also creates missing parent folders and succeeds if the folder already exists.
        /// </summary>
        private bool CreateDirectory(string directory)
        {
            lock (directoryLock)
            {
                // Attempt to create the directory
                try
                {
                    DirectoryInfo dirInfo = Directory.CreateDirectory(directory);
                    return true;
                }
                catch (Exception generalException)
                {
                    WriteToEventLog(generalException);
                }

                return false;
            } // lock
        }
        /// <summary>
        /// Swallows its own failures, for example when the process may not create event sources, so
        /// reporting an error never throws. Only the exception's Message is logged, not its stack
        /// trace.
        /// </summary>
        private void WriteToEventLog(Exception exception)
        {
            try
            {
                if (!EventLog.SourceExists(SOURCE))
                    EventLog.CreateEventSource(SOURCE, LOG);

                String Message = "An error occurred writing to the log.  Error: " +
                        exception.Message;
                EventLog.WriteEntry(SOURCE, Message, EventLogEntryType.Error);
            }
            catch (Exception)
            {
                // the event log is unavailable, so the error cannot be reported
            }
        }
        /// <summary>
        /// Builds one line: weekday, date, time, the caller's thread id as 0x-prefixed hex, an
        /// optional FAILURE:: prefix, the message, an optional detail and CRLF, with tabs between
        /// the leading fields. A thread id of 26 prints as 0x1A. ASCII encoding turns any non-ASCII
        /// character into '?'.
        /// </summary>
        private byte[] MessageToBytes(int callingThreadId, string message,
            string detail, bool failure)
        {
            int currentThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;

            StringBuilder msgText = new StringBuilder();
            // The tab in each format string is not a format specifier, so it is copied into the
            // output as is.
            msgText.Append(DateTime.Now.ToString("ddd\t"));
            msgText.Append(DateTime.Now.ToString("MMM dd,yyyy\t"));
            msgText.Append(DateTime.Now.ToString("HH:mm:ss\t"));
            msgText.Append("0x" + callingThreadId.ToString("X"));
            msgText.Append("\t");
            if (failure)
            {
                msgText.Append("FAILURE::");
            }
            msgText.Append(message);

            // The worker passes null for every method except FailWithDetail; an empty detail
            // string would still add the " Detail: " label.
            if (detail != null)
                msgText.Append(" Detail: " + detail);

            msgText.Append("\r\n");

            return System.Text.Encoding.ASCII.GetBytes(msgText.ToString());
        }
        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && logFile != null)
                    logFile.Dispose();

                this.disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// Because all state is static, constructing a new listener stops the running worker, disposes
    /// the previous file and starts a fresh queue, file and worker, which any earlier instance then
    /// shares.
    /// </summary>
    public class ValnenixLogTraceListener : TraceListener
    {
        private static Logfile log = null;
        /// <summary>
        /// Non-generic Queue; every access goes through its SyncRoot lock.
        /// </summary>
        private static Queue queueMsg = null;
        private static int startThreadDataValue = 0x00000000;
        private static int dataExists = startThreadDataValue;
        private static Thread thread = null;
        /// <summary>
        /// Once set, the Write and Fail overrides drop new messages, and the worker exits after the
        /// queue empties.
        /// </summary>
        private static ManualResetEvent eventCloseThread = null;
        /// <summary>
        /// Manual-reset, so it stays set while items remain. Producers and StopWorker set it; only
        /// the worker resets it, and only when the queue is empty and no close is pending.
        /// </summary>
        private static ManualResetEvent dataWaiting = new ManualResetEvent(false);
        private object dwLock = new object();

        /// <summary>
        /// The old worker is stopped first so it writes its pending messages to the old file before
        /// that file is disposed and replaced. dataWaiting is reset so the new worker blocks until
        /// the first message arrives.
        /// </summary>
        public ValnenixLogTraceListener(string applicationName)
            : base()
        {
            // On the first construction there is no thread yet, so there is nothing to stop.
            if (thread != null && thread.IsAlive)
                StopWorker();
            dataWaiting.Reset();
            if (log != null)
                log.Dispose();

            queueMsg = new Queue();

            log = new Logfile(applicationName);

            eventCloseThread = new ManualResetEvent(false);
            // A new Thread is a foreground thread by default, so the process keeps running until
            // Close stops the worker.
            thread = new Thread(ValnenixLogTraceListener.QueueManager);
            thread.Start(dwLock);
        }

        /// <summary>
        /// Handles one item per pass and does the file I/O outside the queue lock so producers are
        /// not blocked by disk writes. After a close, it keeps draining until the queue is empty
        /// and then returns.
        /// </summary>
        public static void QueueManager(object dwLock)
        {
            while (true)
            {
                dataWaiting.WaitOne();
                // A zero timeout only checks the close event and does not block.
                if (eventCloseThread.WaitOne(0, false))
                {
                    // listener was closed, so queue is done waiting
                    if (ValnenixLogTraceListener.queueMsg.Count == 0)
                        break;
                }

                QueueObject msgObject = null;

                lock (queueMsg.SyncRoot)
                {
                    // Retrieve an element from the queue.
                    msgObject = (QueueObject)queueMsg.Dequeue();
                }

                if (msgObject != null)
                {
                    switch (msgObject.TraceMethod)
                    {
                        // Write and WriteLine produce the same output, since MessageToBytes always
                        // ends the line with CRLF.
                        case TraceMethod.Write:
                        case TraceMethod.WriteLine:
                            log.WriteMessage(msgObject.CallingThreadId,
                                msgObject.Message, null, false);
                            break;
                        case TraceMethod.Fail:
                            log.WriteMessage(msgObject.CallingThreadId,
                                msgObject.Message, null, true);
                            break;
                        case TraceMethod.FailWithDetail:
                            log.WriteMessage(msgObject.CallingThreadId,
                                msgObject.Message, msgObject.DetailMessage,
                                true);
                            break;
                    }
                }

                 // if the queue is empty then wait again
                 lock (queueMsg.SyncRoot)
                 {
                     // The empty check and the Reset run under the same lock that producers hold
                     // while they enqueue and Set, so a Set cannot slip in between them and be
                     // lost.
                     if (ValnenixLogTraceListener.queueMsg.Count == 0)
                     {
                         // but dont do so if we've been signalled to 
                         // close
                         if (!eventCloseThread.WaitOne(0, false))
                             dataWaiting.Reset();
                     }
                 }
            }
        }

        /// <summary>
        /// Returns only after every queued message has been written.
        /// </summary>
        public override void Close()
        {
            StopWorker();

            base.Close();
        }

        /// <summary>
        /// The close event is set before dataWaiting so the woken worker already sees it. Setting
        /// dataWaiting under the queue lock keeps the worker from resetting it afterwards. Join
        /// blocks the caller until the queue is drained.
        /// </summary>
        private static void StopWorker()
        {
            eventCloseThread.Set();

            lock (ValnenixLogTraceListener.queueMsg.SyncRoot)
            {
                dataWaiting.Set();
            }

            if (thread.IsAlive)
                thread.Join();
        }

        /// <summary>
        /// After a close the message is dropped silently. Enqueue and Set happen together under the
        /// lock so the worker cannot miss a new item.
        /// </summary>
        public override void WriteLine(string msg)
        {
            if (eventCloseThread.WaitOne(0, false))
                return;

            QueueObject msgObject = new QueueObject(Thread.CurrentThread.ManagedThreadId, msg,
                TraceMethod.WriteLine);

            lock (ValnenixLogTraceListener.queueMsg.SyncRoot)
            {
                ValnenixLogTraceListener.queueMsg.Enqueue(msgObject);
                dataWaiting.Set();
            }
        }

        /// <summary>
        /// Same path as WriteLine; the Write tag still produces a complete line.
        /// </summary>
        public override void Write(string message)
        {
            if (eventCloseThread.WaitOne(0, false))
                return;

            QueueObject msgObject = new QueueObject(Thread.CurrentThread.ManagedThreadId,
                message, TraceMethod.Write);

            lock (ValnenixLogTraceListener.queueMsg.SyncRoot)
            {
                ValnenixLogTraceListener.queueMsg.Enqueue(msgObject);
                dataWaiting.Set();
            }
        }

        /// <summary>
        /// Logged with the FAILURE:: prefix and no detail.
        /// </summary>
        public override void Fail(string message)
        {
            if (eventCloseThread.WaitOne(0, false))
                return;

            QueueObject msgObject = new QueueObject(Thread.CurrentThread.ManagedThreadId,
                message, TraceMethod.Fail);

            lock (ValnenixLogTraceListener.queueMsg.SyncRoot)
            {
                ValnenixLogTraceListener.queueMsg.Enqueue(msgObject);
                dataWaiting.Set();
            }
        }

        /// <summary>
        /// The only method whose detail text reaches the file.
        /// </summary>
        public override void Fail(string message, string detail)
        {
            if (eventCloseThread.WaitOne(0, false))
                return;

            QueueObject msgObject = new QueueObject(Thread.CurrentThread.ManagedThreadId,
                message, detail, TraceMethod.FailWithDetail);

            lock (ValnenixLogTraceListener.queueMsg.SyncRoot)
            {
                ValnenixLogTraceListener.queueMsg.Enqueue(msgObject);
                dataWaiting.Set();
            }
        }
    }

    /// <summary>
    /// Static façade over System.Diagnostics.Trace. The level comes from the
    /// "Valnenix.Diagnostics.TraceLevel" switch in configuration, which reads as Off when not
    /// configured, so nothing is logged except Fail.
    /// </summary>
    public class Logger
    {
        private static readonly string SWITCHNAME =
            "Valnenix.Diagnostics.TraceLevel";

        /// <summary>
        /// Reads its level from configuration under SWITCHNAME; the description is null.
        /// </summary>
        private static TraceSwitch traceSwitch =
            new TraceSwitch(SWITCHNAME, null);

        /// <summary>
        /// At Info the begin line is written; at Verbose each argument follows, numbered from 1. At
        /// Verbose, MethodStart("Save", 5, null) writes "Begin method: 'Save'", then Argument 1
        /// with Type 'System.Int32' and Value '5', then Argument 2 with Type 'null' and Value
        /// 'null'. A lone null passed for the params array makes arguments null, and no argument
        /// lines are written.
        /// </summary>
        public static void MethodStart(string methodName, params object[] arguments)
        {
            if (methodName == null)
                methodName = "NULL";

            if (traceSwitch.Level >= TraceLevel.Info)
            {
                Write(String.Format("Begin method: '{0}'", methodName),
                    TraceLevel.Info);

                if (traceSwitch.Level >= TraceLevel.Verbose)
                {
                    // walk the arguments and trace them
                    int argumentCount = 0;
                    if (arguments != null)
                    {
                        foreach (object argument in arguments)
                        {
                            // Write(string) uses the Verbose level, which is already known to be
                            // enabled here, so each line is written.
                            Write(String.Format(
                                "Argument {0}: Type='{1}' - Value='{2}'",
                                    ++argumentCount,
                                        GetArgumentType(argument),
                                            GetArgumentValue(argument)));
                        }
                    } // if arguments != null
                } // if tracing level is verbose
            } // if
        }

        /// <summary>
        /// The return value goes through GetArgumentValue, so collections are expanded only at
        /// Verbose.
        /// </summary>
        public static void MethodEnd(string methodName, object returnArgument)
        {
            if (methodName == null)
                methodName = "NULL";

            if (traceSwitch.Level >= TraceLevel.Info)
            {
                Trace.WriteLine(String.Format("End method: '{0}' returned: {1}",
                    methodName, GetArgumentValue(returnArgument)));
            }
        }

        public static void MethodEnd(string methodName)
        {
            if (methodName == null)
                methodName = "NULL";

            if (traceSwitch.Level >= TraceLevel.Info)
            {
                Trace.WriteLine(String.Format("End method: '{0}'", methodName));
            }
        }

        /// <summary>
        /// Defaults to Verbose, so these messages appear only at the most detailed level.
        /// </summary>
        public static void Write(string message)
        {
            if (message == null)
                message = "NULL";

            Write(message, TraceLevel.Verbose);
        }

        /// <summary>
        /// TraceLevel runs Off &lt; Error &lt; Warning &lt; Info &lt; Verbose, and a message is
        /// written when the switch is at or above the requested level. With the switch at Warning,
        /// Error messages are written and Info messages are not; TraceLevel.Off is always written.
        /// </summary>
        public static void Write(string message, TraceLevel traceLevel)
        {
            if (message == null)
                message = "NULL";

            Trace.WriteLineIf((traceSwitch.Level >= traceLevel), message);
        }

        /// <summary>
        /// Not filtered by the switch. Environment.StackTrace is captured here, so the frames of
        /// this method appear in the detail.
        /// </summary>
        public static void Fail(string message, bool includeStackTrace)
        {
            if (message == null)
                message = "NULL";

            if (includeStackTrace)
            {
                Trace.Fail(message, Environment.StackTrace);
            }
            else
            {
                Trace.Fail(message);
            }
        }

        /// <summary>
        /// Fail without the stack trace.
        /// </summary>
        public static void Fail(string message)
        {
            Fail(message, false);
        }
        /// <summary>
        /// Trace.Close closes every registered listener, which stops the queue worker if
        /// ValnenixLogTraceListener is one of them.
        /// </summary>
        public static void Close()
        {
            // clean up trace
            Trace.Close();
        }

        /// <summary>
        /// Only at Verbose are arrays, lists and dictionaries expanded; every other level uses
        /// ToString. Elements are passed back through this method, so nested collections expand
        /// too.
        /// </summary>
        private static string GetArgumentValue(object argument)
        {
            if (argument == null)
                return "null";

            string stringValue = null;
            switch (traceSwitch.Level)
            {
                case TraceLevel.Verbose:
                    stringValue = ConvertArgumentToString(argument);
                    break;
                default:
                    stringValue = argument.ToString();
                    break;
            }
            return stringValue;
        }

        /// <summary>
        /// Arrays are checked before IList because arrays also implement IList, so they get the
        /// Array label. For int[] {4, 7} the result is "Array[0]='4'; Array[1]='7'; ". A string
        /// matches none of the collection checks and goes through ToString. An exception anywhere
        /// at this level turns the whole value into "Error!", while errors in nested elements are
        /// contained at their own level.
        /// </summary>
        private static string ConvertArgumentToString(object argument)
        {
            string argumentValue = String.Empty;
            try
            {
                // Core supported (or known) collections
                if (argument is System.Array)
                {
                    System.Array collection = (System.Array)argument;
                    for (int index = 0; index < collection.Length; index++)
                    {
                        argumentValue += String.Format("Array[{0}]='{1}'; ",
                            index.ToString(),
                                GetArgumentValue(collection.GetValue(index)));
                    }
                }
                else if (argument is System.Collections.IList)
                {
                    System.Collections.IList collection =
                        (System.Collections.IList)argument;
                    for (int index = 0; index < collection.Count; index++)
                    {
                        argumentValue += String.Format("Collection[{0}]='{1}'; ",
                            index.ToString(),
                                GetArgumentValue(collection[index]));
                    }
                }
                else if (argument is System.Collections.IDictionary)
                {
                    System.Collections.IDictionary dictionary =
                        (System.Collections.IDictionary)argument;
                    // Each key and value is formatted recursively, and entries are separated by
                    // CRLF, not semicolons.
                    foreach (object key in dictionary.Keys)
                    {
                        string name = GetArgumentValue(key);
                        string value = GetArgumentValue(dictionary[key]);
                        argumentValue += String.Format(
                            "Dictionary:  Name: {0}\tValue: {1}\r\n",
                                name, value);
                    }
                }
                else
                {
                    argumentValue = argument.ToString();
                }
            }
            catch (Exception)
            {
                // Error while reading the argument
                argumentValue = "Error!";
            }

            return argumentValue;
        }

        /// <summary>
        /// Type.ToString gives the full name, such as System.Int32, or for generics a name like
        /// System.Collections.Generic.List`1[System.String].
        /// </summary>
        private static string GetArgumentType(object argument)
        {
            if (argument == null)
                return "null";

            return argument.GetType().ToString();
        }
    }
}
