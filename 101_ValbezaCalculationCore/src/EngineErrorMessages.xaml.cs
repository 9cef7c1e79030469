using System;
using System.Windows;

namespace Valbeza.Calculation.Core
{
	public partial class EngineErrorMessages : ResourceDictionary
	{
		public const string FreemiumErrorCode = "premium%_only";
		public const string IllegalRange = "illegal_range";

		private static readonly EngineErrorMessages _instance = new EngineErrorMessages();

		public EngineErrorMessages()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Unknown keys fall back to the "nonlisted_error" text plus the key, with braces escaped
		/// so the later string.Format does not fail on them.
		/// </summary>
		public static string GetStringByKey(string key)
		{
			try
			{
				if (_instance.Contains(key))
				{
					return _instance[key].ToString();
				}

				return _instance["nonlisted_error"] + " " + EscapeForFormatString(key) + ".";
			}
			catch (Exception ex)
			{
				// Lookup failures are turned into a readable message rather than thrown, so error
				// display never throws.
				return string.Format("Exception retrieving message for \"{0}\", Exception \"{1}\" : \"{2}\"", key,  ex.GetType(), ex.Message);
			}
		}

		public static string GetDisplayMessage(EngineError error)
		{
			// If we don't have a valid error, return an empty string and fail
			if (error == null || string.IsNullOrEmpty(error.ErrorCode))
			{
				return "";
			}

			var message = GetStringByKey(error.ErrorCode);

			// If we do not have any arguments, return the display message
			if (error.ErrorMessageArguments == null)
			{
				return message;
			}

			try
			{
				// Format our display message to include the arguments
				return string.Format(message, error.ErrorMessageArguments.ToArray());
			}
			catch (FormatException exception)
			{
				// If we have a format exception, perform a quick verification and return the message. We may get
				// a format exception if we are using resource strings which reference other display pages or
				// do not allow for argument substitution. For example: illegal_type, which does not have any arguments.
				DebugTools.FailAssertion(
					"Exception \"{0}\" thrown when formatting error message: \"{1}\" with {2} arguments",
					exception.Message,
					message,
					error.ErrorMessageArguments.Count);
			}

			// When formatting fails, the text is returned with its placeholders left in place.
			return message;
		}

		private static string EscapeForFormatString(string original)
		{
			return original.Replace("{", "{{").Replace("}", "}}");
		}

		/// <summary>
		/// Merged dictionaries are searched by the shared instance, so messages added here become
		/// visible to GetStringByKey.
		/// </summary>
		public static void MergeDictionary(ResourceDictionary dictionary)
		{
			_instance.MergedDictionaries.Add(dictionary);
		}
	}
}
