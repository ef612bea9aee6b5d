/*
 * Exception type that only passes its message on to the base Exception.
 */
using System;

namespace BrinoTra.Types
{
	public class ValidationException : Exception
	{
		public ValidationException(string message) : 
			base(message)
		{}
	}
}
