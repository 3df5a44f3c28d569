/*
 * Reports errors as text through Notifier, then passes the Exception to every handler added by
 * RegisterErrorHandler. Each Publish overload builds its text differently, and all of them end in
 * raiseDelegate. UnHandledExceptionHandler has the UnhandledExceptionEventHandler signature, so it
 * can be attached to AppDomain.UnhandledException. GenerateDumpFile forwards to
 * ProcessDumpGenerator.
 */
using System;
using System.Diagnostics;
using System.Reflection;


namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Class handles the Exception Occured at Framework Level
    /// </summary>
    public class ExceptionMgr
    {
        public delegate void ErrorOccuredHandler(Exception error);
        /// <summary>
        /// This is a static multicast delegate, and RegisterErrorHandler only combines into it, so
        /// a handler registered twice is called twice per error.
        /// </summary>
        private static ErrorOccuredHandler _registeredHandler;

        static ExceptionMgr()
        {
        }

        public static void Publish(string _message)
        {
            Notifier.Notify(_message);
            // The exception is built but never thrown, so its StackTrace is null when handlers
            // receive it.
            Exception ex = new Exception(_message);
            raiseDelegate(ex);
        }

        public static void Publish(string source, Exception error)
        {
            Notifier.Notify(source + ":" + error.Message);
            Notifier.Notify("Stack Trace : " + error.StackTrace);
            raiseDelegate(error);
        }

        public static string GetExceptionMessage(Exception error)
        {
            // Frame 1 is the direct caller of this method. When it is called from
            // Publish(Exception), Class reads ExceptionMgr and Method reads Publish. GetFileName
            // returns null without debug symbols, which leaves Module empty.
            StackFrame obStack = new StackFrame(1);

            string strMessage;
            strMessage = "Error Occured : " + Environment.NewLine;
            strMessage += "-----------------------------------------" + Environment.NewLine;
            strMessage += "Date/Time : " + DateTime.Now.ToString() + Environment.NewLine;
            strMessage += "Class : " + obStack.GetMethod().DeclaringType.Name + Environment.NewLine;
            strMessage += "Method : " + obStack.GetMethod().Name + Environment.NewLine;
            strMessage += "Message : " + error.Message + Environment.NewLine;
            strMessage += "Module : " + obStack.GetFileName() + Environment.NewLine;
            strMessage += "Stack Trace : " + error.StackTrace + Environment.NewLine;
            strMessage += "=========================================" + Environment.NewLine;

            // Only one level of InnerException is added, and its message and stack trace are
            // joined with no separator.
            if (error.InnerException != null)
            {
                strMessage = strMessage + "Inner Exception " + Environment.NewLine;
                strMessage += error.InnerException.Message;
                strMessage += error.InnerException.StackTrace;
            }

            return strMessage; 
        }

        public static void Publish(Exception error)
        {
            string strMessage = GetExceptionMessage(error);
            Notifier.Notify(strMessage);
            raiseDelegate(error);
        }

        public static void Publish(Type source, Exception error)
        {
            Notifier.Notify(source.Name + ":" + error.Message);
            Notifier.Notify("Stack Trace : " + error.StackTrace);
            raiseDelegate(error);
        }

        public static void Publish(MemberInfo _memberinfo, Exception error)
        {
            string strMessage;
            // These pieces are joined with no line breaks, so the whole report is one line, and
            // the stack trace is sent again by the next Notify.
            strMessage = "Error Occured : " + "=========================================" +
                "Class : " + _memberinfo.DeclaringType.Name +
                "Method : " + _memberinfo.Name +
                "Message : " + error.Message +
                "Stack Trace : " + error.StackTrace +
                "=========================================";

            Notifier.Notify(strMessage);
            Notifier.Notify("Stack Trace : " + error.StackTrace);
            raiseDelegate(error);
        }

        public static void UnHandledExceptionHandler(object obj, UnhandledExceptionEventArgs error)
        {
            // ExceptionObject is expected to be an Exception, because each cast here requires it.
            Notifier.Notify(((Exception)error.ExceptionObject).Message);
            Notifier.Notify(((Exception)error.ExceptionObject).StackTrace);
            raiseDelegate((Exception)error.ExceptionObject);
        }

        private static void raiseDelegate(Exception _error)
        {
            // The handlers run synchronously on the publishing thread. An exception thrown by one
            // handler reaches the Publish caller and skips the handlers after it.
            if (ExceptionMgr._registeredHandler != null)
            {
                ExceptionMgr._registeredHandler(_error);
            }
        }

        public static void RegisterErrorHandler(ErrorOccuredHandler _handler)
        {
            ExceptionMgr._registeredHandler += _handler;
        }

        public static OperationResult GenerateDumpFile(string fileName)
        {
            return ProcessDumpGenerator.GenerateDumpFile(fileName);
        }
    }
}
