/*
 * Engine error whose Message string carries a code and tab-separated arguments, parsed on
 * assignment into ErrorCode and ErrorMessageArguments. Errors form a chain through OriginalError.
 * IsEquivalentTo compares fields and recurses down the chain, and FindNextError and IsAncestorOf
 * walk the chain using that comparison. Clone copies the whole chain.
 */
using System;
using System.ComponentModel;
using JetBrains.Annotations;

namespace Valbeza.Calculation.Core
{
	public class EngineError : IEngineError, ICloneable
	{
		public string ErrorCode => _code;

		public StringCollection ErrorMessageArguments => _arguments;

		public uint NodeHandle { get; set; }

		public uint Argument { get; set; }

		public string ResourceString { get; set; }

		public EngineError OriginalError { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Message
		{
			get
			{
				return _message;
			}

			set
			{
				_message = value;
				if (_message != null)
				{
					if (!_message.IsValidXmlString())
					{
						_message = _message.StripInvalidXmlChars();
					}

					// Split always yields at least one part: "code\tx\ty" gives ErrorCode "code"
					// and arguments x and y, and a message with no tab gives an empty argument
					// list. A null message leaves the code and arguments as they were.
					var messageParts = new StringCollection(_message.Split('\t'));
					_code = messageParts[0];
					messageParts.RemoveAt(0);
					_arguments = messageParts;
				}
			}
		}

		public WhitespacePreservingStringCollection MessagesForXamlSerialization
		{
			// XAML sees the message as a one-item collection; on load only the first item is kept,
			// and an empty collection sets Message to null.
			get => new WhitespacePreservingStringCollection { Message };

			set => Message = value.IsNotEmpty() ? value[0] : null;
		}

		public bool IsRuntime { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICalculatable ErrorSource { get; set; }

		public bool IsEquivalentTo(EngineError error, bool checkNodeHandle = true)
		{
			if (error == null)
			{
				return false;
			}

			// Node handles are compared only when checkNodeHandle is true; Message text,
			// ResourceString and IsRuntime are not compared.
			if (ErrorCode == error.ErrorCode &&
			    (checkNodeHandle && NodeHandle == error.NodeHandle || !checkNodeHandle) &&
			    Argument == error.Argument &&
			    ((ErrorSource == null && error.ErrorSource == null) ||
			     (ErrorSource != null && ErrorSource.Equals(error.ErrorSource))) &&
			    ((OriginalError == null && error.OriginalError == null) ||
			    (OriginalError != null && OriginalError.IsEquivalentTo(error.OriginalError))))
			{
				return true;
			}
			return false;
		}

		[CanBeNull]
		public EngineError FindNextError([CanBeNull] EngineError error)
		{
			if (error == null)
			{
				return null;
			}

			var curError = this;

			// Stops at the chain link whose OriginalError matches error: if A's OriginalError is B
			// and B's is C, FindNextError(C) on A returns B. If no link matches, it returns null.
			while (curError != null && !error.IsEquivalentTo(curError.OriginalError))
			{
				curError = curError.OriginalError;
			}

			return curError;
		}

		public bool IsAncestorOf(EngineError error)
		{
			// null is not an ancestor of anything.
			if (error == null)
			{
				return false;
			}

			for (EngineError currentError = this; currentError != null; currentError = currentError.OriginalError)
			{
				if (error.IsEquivalentTo(currentError))
				{
					return true;
				}
			}

			return false;
		}

		public EngineError Clone()
		{
			return new EngineError
			{
				Argument = Argument,
				Message = Message,
				ErrorSource = ErrorSource,
				NodeHandle = NodeHandle,
				OriginalError = OriginalError?.Clone(),
				ResourceString = ResourceString
			};
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		private string _code;

		private StringCollection _arguments;

		private string _message; // error code and collection of arguments to  be substituted into insert fields
	}
}
