/*
 * Application exception with the three usual constructors, plus Format, which renders any
 * exception as a multi-line text report.
 */
using System;
using System.Diagnostics;

namespace RENBEMEX.OMS.Common {
  public class OMSException : System.Exception {
    public OMSException() : base() {
    }

    public OMSException(string message) : base(message) {
    }

    public OMSException(string message, System.Exception innerException)
      : base(message, innerException) {
    }

    public static string Format(System.Exception e) {

      // A null exception is written to the console and yields an empty string.
      if (e == null) {
        System.Console.WriteLine("Cannot capture exception.");
        return "";
      }

      // Frame 1 is the method that called Format, so Class, Method and Module describe that
      // caller, not where the exception was thrown.
      StackFrame sf = new StackFrame(1);
      string errorMessage;

      errorMessage = "Error " + Environment.NewLine;
      errorMessage += "Time\t:" + DateTime.Now.ToString() + Environment.NewLine;
      errorMessage += "Class\t:" + sf.GetMethod().DeclaringType.Name + Environment.NewLine;
      errorMessage += "Method\t:" + sf.GetMethod().Name + Environment.NewLine;
      // GetFileName returns null when no debug symbols are available, which leaves this field
      // blank.
      errorMessage += "Module\t:" + sf.GetFileName() + Environment.NewLine;
      errorMessage += "Message\t:" + e.Message + Environment.NewLine;
      errorMessage += "Trace\t:" + e.StackTrace + Environment.NewLine;

      if (e.InnerException != null) {

        // Only one inner level is reported.
        errorMessage += "Inner Error" + Environment.NewLine;
        errorMessage += "Message\t:" + e.InnerException.Message + Environment.NewLine;
        errorMessage += "Trace\t:" + e.InnerException.StackTrace + Environment.NewLine;

      }

      return errorMessage;
    }


  }//exception class

}
