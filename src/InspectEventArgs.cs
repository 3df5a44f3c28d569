/*
 * Carries one inspection record: a source key, an INSPECTION kind, a description and the time it
 * was created, all read-only after construction. New is a shorthand for the constructor.
 */
using System;

namespace RENBEMEX.OMS.Common
{
	public class InspectEventArgs : System.EventArgs
	{
		#region Class Declarations

		private string m_Uniqueness;
		private DateTime m_TimeStamp;
		private INSPECTION m_Inspection = INSPECTION.DISPLAY;
		private string m_Description = string.Empty;
		#endregion Class Declarations

		#region Constructors

		public InspectEventArgs(string uniqueness, INSPECTION eInspection, string description)
		{
			m_Uniqueness = uniqueness;
			// Stamped with local time when the arguments are built, not when a handler reads them.
			m_TimeStamp = DateTime.Now;
			m_Inspection = eInspection;
			m_Description = description;

		}

		#endregion Constructors

		#region Public Properties

		public string Uniqueness
		{
			get	{ return m_Uniqueness; 	}
		}

		public INSPECTION Inspection
		{
			get { return m_Inspection; }
		}

		public DateTime TimeStamp
		{
			get { return m_TimeStamp; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		#endregion Public Properties

		#region Public Methods

		public static InspectEventArgs New(string uniqueness, INSPECTION eInspection, string description)
		{
			return new InspectEventArgs(uniqueness, eInspection, description);
		}

		#endregion
	}
}
