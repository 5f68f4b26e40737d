/*
 * Exception that carries the parameter reader its error concerns, given a message and optionally
 * an inner exception that caused it.
 */
using System;
using Intel.GenericParameters.ReadOnly;

namespace Intel.PerfTune.Implementation
{
	public class ParameterException : Exception
	{
		public readonly IParameterReader Parameter;

		public ParameterException(string message, IParameterReader parameter) : base(message) { this.Parameter = parameter; }
		public ParameterException(string message, IParameterReader parameter, Exception inner_exception) : base(message, inner_exception) { this.Parameter = parameter; }
	}
}
