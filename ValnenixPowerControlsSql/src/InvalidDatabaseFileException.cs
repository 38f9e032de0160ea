/*
 * Exception that carries no message or data beyond its type.
 */
using System;

namespace Valnenix.PowerControls.Sql
{
	public class InvalidDatabaseFileException : Exception
	{
		public InvalidDatabaseFileException()
		{
		}
	}
}
