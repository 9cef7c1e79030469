/*
 * Lists a type's constants and enums, and requests the current customer test.
 */
using System;
using Valbeza.TestFramework;

namespace Valbeza.FeLines
{
	public interface IFeLines
	{
		void ListConstantsAndEnums(string typeName);
		Type[] EnumsToConvert { get; }
		event Func<ICustomerTest> RequestCurrentCustomerTestDelegate;
	}
}
