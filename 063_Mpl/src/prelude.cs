/*
 * Defines small Mpl runtime values: a shared True instance, plus TypeAnnotation and Range records
 * that render as parenthesized text by nesting Run.DynamicType.MplConcat3 calls, each joining
 * three parts.
 */
using System;

namespace Mpl
{
		public class values
		{
				public static void Update() {}
				static values() { Update(); }
		}

		public class True {
  		public static True singleton;
  		public True() {
  		}
			public override string ToString() {
					return "True";
			}
			/// <summary>
			/// Runs before the first use of True, so singleton is set by the time any caller reads
			/// it.
			/// </summary>
			static True() {
					singleton = new True();
			}
		}

		public class TypeAnnotation
		{
				public object Expression;
				public object Type;
				public TypeAnnotation(object expression, object type) {
						Expression = expression;
						Type = type;
				}
				public override string ToString() {
						// The inner call joins the opening marker, Expression and a space; the
						// outer call appends Type and the closing parenthesis.
						return Run.DynamicType.MplConcat3(Run.DynamicType.MplConcat3("(: ", Expression, " "), Type, ")");
				}
		}

		public class Range
		{
				public double Start;
				public double Stop;
				public int Steps;
				public object Iterator;
				public object Body;
				public Range(double start, double stop, int steps, object iterator, object body)
				{
						Start = start;
						Stop = stop;
						Steps = steps;
						Iterator = iterator;
						Body = body;
				}
				public override string ToString() {
						// Each numeric field is suffixed with "$" before joining, so a Start of 0
						// becomes "0$".
						return Run.DynamicType.MplConcat3(Run.DynamicType.MplConcat3(Run.DynamicType.MplConcat3(Run.DynamicType.MplConcat3(
												Run.DynamicType.MplConcat3("(Range ", Start + "$", " "), Stop + "$", " "),
												Steps + "$", " "), Iterator, " "), Body, ")");
				}
		}

		public class Invoke
		{
  		public Invoke() {
  		}
		}
}
