/*
 * Result of a calculation: a result node, errors or redefinition warnings, a synchronization
 * status and a serialization tag. Most constructors derive a new result from an existing one by
 * replacing one part. Two constructors refuse a non-empty node combined with non-empty errors.
 * ResultXml converts the node to and from XML text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;

namespace Valbeza.Calculation.Core
{
	public class EngineErrorCollection : List<EngineError>
	{
		public EngineErrorCollection() : base()
		{ }
		
		/// <summary>
		/// Copies errors, then appends error at the end.
		/// </summary>
		public EngineErrorCollection(IEnumerable<EngineError> errors, EngineError error)
			: base(errors)
		{
			Add(error);
		}
	}

	public struct EngineResult
	{
		/// <summary>
		/// ResultNode to errorCollection constructor
		/// </summary>
		/// <param name="result"></param>
		/// <param name="resultNode"></param>
		public EngineResult(EngineResult result, IResultNode resultNode)
			: this()
		{
			// Errors and warnings both end up null; a null node becomes an empty node.
			ResultNode = resultNode ?? new EmptySimpleResultNode();
			Errors = null;
			SerializationTag = result.SerializationTag;
			SynchronizationStatus = result.SynchronizationStatus;
		}

		/// <summary>
		/// Error constructor
		/// </summary>
		/// <param name="result"></param>
		/// <param name="error"></param>
		public EngineResult(EngineResult result, EngineError error)
			: this()
		{
			// A non-null error replaces the node with an empty one and drops warnings. A null
			// error keeps the old node and warnings but still clears errors.
			if (error != null)
			{
				ResultNode = new EmptySimpleResultNode();
				Errors = new EngineErrorCollection { error };
				Warnings = null;
			}
			else
			{
				ResultNode = result.ResultNode;
				Warnings = result.Warnings;
				Errors = null;
			}
			SerializationTag = result.SerializationTag;
			SynchronizationStatus = result.SynchronizationStatus;
		}

		/// <summary>
		/// SynchronizationStatus constructor
		/// </summary>
		/// <param name="result"></param>
		/// <param name="synchronizationStatus"></param>
		public EngineResult(EngineResult result, SynchronizationStatus synchronizationStatus)
			: this()
		{
			ResultNode = result.ResultNode ?? new EmptySimpleResultNode();
			Errors = result.Errors;
			Warnings = result.Warnings;
			SerializationTag = result.SerializationTag;
			SynchronizationStatus = synchronizationStatus;
		}

		/// <summary>
		/// resultNode and errorCollection constructor
		/// </summary>
		/// <param name="resultNode"></param>
		/// <param name="errorCollection"></param>
		/// <param name="synchronizationStatus"></param>
		public EngineResult(IResultNode resultNode, EngineErrorCollection errorCollection, SynchronizationStatus synchronizationStatus)
			: this()
		{
			// Only a real value combined with errors is rejected: an empty node with errors, or a
			// value with a null or empty collection, is accepted.
			if (resultNode != null && errorCollection != null && !(resultNode is IEmptyResultNode) && errorCollection.Count != 0)
			{
				throw new InvalidOperationException(
					"logic error: An EngineResult may not have both a calculated result value and an error collection.");
			}
			ResultNode = resultNode ?? new EmptySimpleResultNode();
			Errors = errorCollection;
			Warnings = null;
			SynchronizationStatus = synchronizationStatus;
		}

		/// <summary>
		/// resultNode, errorCollection and warnings constructor
		/// </summary>
		/// <param name="resultNode"></param>
		/// <param name="errorCollection"></param>
		/// <param name="warnings"></param>
		/// <param name="synchronizationStatus"></param>
		public EngineResult(IResultNode resultNode, EngineErrorCollection errorCollection, IEnumerable<EngineRedefInfo> warnings, SynchronizationStatus synchronizationStatus)
			: this()
		{
			if (resultNode != null && errorCollection != null && !(resultNode is IEmptyResultNode) && errorCollection.Count != 0)
			{
				throw new InvalidOperationException("logic error: An EngineResult may not have both a calculated result value and an error collection.");
			}

			// Errors and warnings are also expected not to coexist, but only an assertion checks
			// this.
			DebugTools.DevAssert(errorCollection.IsNullOrEmpty() || warnings.IsNullOrEmpty());

			ResultNode = resultNode ?? new EmptySimpleResultNode();
			Errors = errorCollection;
			Warnings = warnings?.ToArray();
			SynchronizationStatus = synchronizationStatus;
		}

		/// <summary>
		/// warning constructor
		/// </summary>
		public EngineResult(EngineResult result, IEnumerable<EngineRedefInfo> warnings)
			: this()
		{
			ResultNode = result.ResultNode;
			Errors = result.Errors;
			Warnings = warnings?.ToArray();
			SerializationTag = result.SerializationTag;
			SynchronizationStatus = result.SynchronizationStatus;
		}

		public bool IsEmpty()
		{
			// A null ResultNode counts as empty, as in default(EngineResult), which no constructor
			// has run on.
			return ((ResultNode == null || ResultNode is IEmptyResultNode) &&
					(Errors == null || Errors.Count == 0) &&
					Warnings.IsNullOrEmpty());
		}

		/// <summary>
		/// Only the constructors and the ResultXml setter assign the node.
		/// </summary>
		public IResultNode ResultNode { get; private set; }

		[UsedImplicitly]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public EngineErrorCollection Errors { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public EngineRedefInfo[] Warnings { get; set; }

		public SynchronizationStatus SynchronizationStatus { get; set; }

		public string ResultXml
		{
			get
			{
				try
				{
					return ResultNodeToXmcdTransform.Transform(ResultNode);
				}
				catch (Exception e)
				{
                    // A transform failure other than running out of memory trips a development
                    // assertion; the null-node transform is then returned instead.
                    DebugTools.DevAssert(e is OutOfMemoryException);
					return ResultNodeToXmcdTransform.Transform(null);
				}
			}

			set
			{
				var transform = new XmcdToIResultNodeTransform(new SimpleResultNodeFactory());
				try
				{
					// Unparseable XML leaves ResultNode null rather than throwing; IsEmpty still
					// treats that as empty.
					ResultNode = transform.Transform(value);
				}
				catch
				{
					ResultNode = null;
				}
			}
		}

		public string SerializationTag { get; set; }
	}
}
