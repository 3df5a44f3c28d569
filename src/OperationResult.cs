using System;

namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Result of an operation; Clone is a shallow copy, so Obj is shared with the copy.
	/// </summary>
	[Serializable]
	public class OperationResult : IOperationResult, ICloneable
	{
		bool m_Success;

		/// <summary>
		/// Message and ErrorMsg start empty, not null, so callers can read them without a null
		/// check.
		/// </summary>
		string m_Message="";

		object m_Obj;

		int m_ErrorCode;

		string m_ErrorMsg="";

		public OperationResult()
		{
		}

		public OperationResult(bool success)
		{
			this.Success = success;
		}

		/// <summary>
		/// Identify if an operation succeeded or not. For creation operation, this flag is set 
		/// when an object has been successfully created. 
		/// For Edit and Delete type of operations, this flag is set when the edit or delete is
		///  successful.
		/// </summary>
		public bool Success
		{
			get 
			{return this.m_Success;}
			set 
			{this.m_Success = value;}
		}

		/// <summary>
		/// Message regarding the outcome of the operation. This field must not be set 
		/// if error message or error code is set.
		/// </summary>
		public string Message
		{
			get 
			{return this.m_Message;}
			set 
			{this.m_Message = value;}
		}
		
			/// <summary>
			/// In case a new object was created, this field holds the created object.
			/// For Edit operation, this filed holds the edited version of the object.
			/// For Delete operation, this field holds the object deleted.
			/// 
			/// In some cases, even if the operation failed, some object like PlaceOrder
			/// care about, this field holds the object even if the operation failed.
			/// </summary>
			public object Obj
			{
				get 
				{return this.m_Obj;}
				set 
				{this.m_Obj = value;}
			}
			
				/// <summary>
				/// Numeric error code incase of a failure. This must not be set if success is true.
				/// Typically error handling REMOTE modules use error code for computation purposes
				/// and use error message for display purpose.
				/// </summary>
				public int ErrorCode
				{
					get 
					{return this.m_ErrorCode;}
					set 
					{this.m_ErrorCode = value;}
				}
			
					/// <summary>
					/// Error message incase of a failure. This must not be provided if message is provided.
					/// Normally an application wants to display some formated error string to the user. 
					/// ErrorMessage is the message that is to be displayed to the user.
					/// </summary>
					public string ErrorMsg
					{
						get 
						{return this.m_ErrorMsg;}
						set 
						{this.m_ErrorMsg = value;}
					}


				#region ICloneable Members

				public object Clone()
				{
					return this.MemberwiseClone();
				}

				#endregion
	}
}
