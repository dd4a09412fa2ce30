/*
 * Exception carrying a numeric code, stored as ErrorCode and exposed read-only.
 */
using System;

namespace SharedCodeBase.Web {
	public class ClientException : Exception {
		public ErrorCode errorCode {
			get {
				return myError;
			}

		}

		public ClientException (string message, int code) : base (message)
		{
			// The cast keeps any int, even one matching no named ErrorCode member.
			myError = (ErrorCode)code;
		}


		private ErrorCode myError;
	}
}
