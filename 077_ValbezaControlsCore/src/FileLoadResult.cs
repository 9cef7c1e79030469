/*
 * Carries the outcome of loading a file: an overall exception, a flag for region errors and any
 * deserialization exceptions.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Core
{
	public class FileLoadResult
	{
		public Exception LoadException { get; set; }

		public bool ErrorsOccurredWhenLoadingRegions { get; set; }

		public IEnumerable<Exception> DeserializationExceptions { get; set; }
	}
}
