/*
 * Turns expression text into output text in a chosen format, and holds small helpers used while
 * building and emitting expressions. Each show entry point parses the text with the Mathcad
 * parser, the MuPad parser or the parser for a named input format. It then runs preemit and
 * emitExpr to get an emitter action and runs that through runEmitter, starting from a state with a
 * string writer, zero indent and count, and the version number in its last field. Classic entry
 * points pass version 40 and PrimeTwo ones pass 50, and the XML helpers hj, hk and hn switch their
 * tag layout on whether the version equals 40. Exceptions from parsing or emitting are replaced by
 * one raise naming the input text, and the check methods compare the emitted string with the input
 * or with an expected string.
 */
using BrideTro = EfiSymbolicsMap;
using System;

namespace SelveBex
{
  using Cons=Mpl.Run.Cons;
  using True=Mpl.Run.True;
  using Tag=Mpl.Run.Tag;
  using Just=MplPrelude.Just;
  using Function=Mpl.Run.Function;
  using Writer=System.IO.StringWriter;
  using Buffer=System.Text.StringBuilder;
  using Exception=System.Exception;
  using AppException=Mpl.Run.AppException;

  public partial class values
  {
    /// <summary>
    /// Folds the binding list into nested lambda applications around the accumulated body. Each
    /// [target, value] pair wraps the current result in App(T_DN literal, a one-parameter SLam,
    /// iExpr of the value, the target), and recursion continues on the rest with that wrapper as
    /// the new body. The first binding therefore ends up innermost: for bindings [x,1],[y,2] and
    /// body b, the y application surrounds the x application, which surrounds b. An empty list
    /// returns the body unchanged.
    /// </summary>
    public static object gx(object accumulated, object bindings)
    {
      if (bindings != null)
      {
        Cons cell = (Cons)bindings;
        object[] binding = (object[])cell.Field1;
        // Packs the values in the order gy reads them: index 0 is the target, 1 the value, 2 the
        // current body.
        object[] arguments = new object[] { binding[0], binding[1], accumulated };
        object target = binding[0];
        object result;
        int targetTag = ((Tag)target).m_tag;
        // Targets with tags 1 to 17, and literals whose value tag is 0 to 315 other than 1, go
        // through gy. Only a literal holding an Id keeps its own name as the lambda parameter.
        if (targetTag >= 1 && targetTag <= 17)
        {
          result = gy(arguments, null);
        }
        else
        {
          SolteBex.Literal literal = (SolteBex.Literal)target;
          object value = literal.Field1;
          int valueTag = ((Tag)value).m_tag;
          if (valueTag >= 0 && valueTag <= 315 && valueTag != 1)
          {
            result = gy(arguments, null);
          }
          else
          {
            DorroNia.Id identifier = (DorroNia.Id)value;
            // For an Id literal the target itself becomes the parameter and the body is kept as
            // is, so no fresh name or beta reduction is involved.
            result = new SolteBex.App(new SolteBex.Literal(DorroNia.T_DN.singleton), new Cons(new SolteBex.SLam(new Cons(binding[0], null), accumulated), new Cons(iExpr(binding[1]), new Cons(binding[0], null))));
          }
        }
        return gx(result, cell.Field2);
      }
      return accumulated;
    }

    /// <summary>
    /// Builds the same application shape as gx, but the lambda parameter is a fresh name from
    /// gensymFor over the body with prefix mc_q. The lambda body is whatever betaReduce returns for
    /// the target, the fresh name and the body. The second argument is not read.
    /// </summary>
    public static object gy(object[] binding, object unused)
    {
      object fresh = gensymFor(binding[2], "mc_q");
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_DN.singleton), new Cons(new SolteBex.SLam(new Cons(fresh, null), SolteBex.values.betaReduce(binding[0], fresh, binding[2])), new Cons(iExpr(binding[1]), new Cons(binding[0], null))));
    }

    /// <summary>
    /// Groups runs by expr_eq: current is the item being counted, count its run length so far,
    /// groups the finished [item, count] pairs newest first, and rest the items still to scan. Only
    /// adjacent equal items merge, so current a, count 1, rest [a, b, a] gives [[a,2],[b,1],[a,1]].
    /// </summary>
    public static object gz(object current, object count, object groups, object rest)
    {
      if (rest != null)
      {
        Cons cell = (Cons)rest;
        if (SolteBex.values.expr_eq(current, cell.Field1) != null)
        {
          return gz(current, MplPrelude.values.AddInts(count, 1), groups, cell.Field2);
        }
        // A different item closes the current run by pushing it onto groups, and starts a new run
        // of 1.
        return gz(cell.Field1, 1, new Cons(new object[] { current, count }, groups), cell.Field2);
      }
      // At the end the last run is pushed and the list reversed, because groups was built newest
      // first.
      return ((Function)MplPrelude.values.reverse).Call_1<object, object>(new Cons(new object[] { current, count }, groups));
    }

    /// <summary>
    /// Emits an XML lambda with lambda[0] as its single parameter and lambda[1] as its body, and
    /// wraps the result in a one-element list.
    /// </summary>
    public static object ha(object[] lambda, object unused)
    {
      return new Cons(emitLam(DorroNia.XML.singleton, new Cons(lambda[0], null), lambda[1]), null);
    }

    public static object hb(object value)
    {
      return null;
    }

    public static object hc(object expression)
    {
      return emitExpr(DorroNia.RL.singleton, expression);
    }

    public static object hd(object value)
    {
      return value;
    }

    /// <summary>
    /// Returns non-null when the mangle_hex form of the name begins with mc_ or hex_. The mc_ case
    /// returns True, and the hex_ case returns whatever hf returns.
    /// </summary>
    public static object he(object name)
    {
      object mangled = BrideTro.values.mangle_hex(name);
      if (hf(mangled, "mc_") != null)
      {
        return True.singleton;
      }
      return hf(mangled, "hex_");
    }

    /// <summary>
    /// Succeeds only when text is strictly longer than prefix. Text equal to the prefix, such as
    /// mc_ against mc_, yields null, while mc_x has its first 3 characters compared with mc_.
    /// </summary>
    public static object hf(object text, object prefix)
    {
      object prefixLength = ((string)prefix).Length;
      if (MplPrelude.values.IsGreater(((string)text).Length, prefixLength) != null)
      {
        return DorroNia.values.stringEqual(DorroNia.values.substr(text, 0, prefixLength), prefix);
      }
      return null;
    }

    /// <summary>
    /// Emits an ml:localDefine element whose children are the XML forms of the two parts, followed
    /// by a newline.
    /// </summary>
    public static object hg(object pair)
    {
      object[] parts = (object[])pair;
      return eTwo(emitTagged("ml:localDefine", null, emitExprSeq(DorroNia.XML.singleton, new Cons(parts[0], new Cons(parts[1], null)))), emitNewline);
    }

    /// <summary>
    /// Emits both parts in RL format, separated by one space, inside parentheses.
    /// </summary>
    public static object hh(object pair)
    {
      object[] parts = (object[])pair;
      return emitParenthesized(eThree(emitExpr(DorroNia.RL.singleton, parts[0]), emitString(" "), emitExpr(DorroNia.RL.singleton, parts[1])));
    }

    /// <summary>
    /// Emits the expressions in Axiom format with a comma between them.
    /// </summary>
    public static object hi(object expressions)
    {
      return emitExprsDelimited(DorroNia.Axiom.singleton, expressions, ",");
    }

    /// <summary>
    /// With version 40 both bounds go inside one ml:bounds element. Any other version emits
    /// separate ml:lowerBound and ml:upperBound elements, the upper one through emitTaggedBreaking.
    /// </summary>
    public static object hj(object[] bounds, object version)
    {
      if (MplPrelude.values.IsEqual(version, 40) != null)
      {
        return emitTagged("ml:bounds", null, emitExprSeq(DorroNia.XML.singleton, new Cons(bounds[0], new Cons(bounds[1], null))));
      }
      return eTwo(emitTagged("ml:lowerBound", null, emitExpr(DorroNia.XML.singleton, bounds[0])), emitTaggedBreaking("ml:upperBound", null, emitExpr(DorroNia.XML.singleton, bounds[1])));
    }

    /// <summary>
    /// With version 40 the operator operands[0] is wrapped in a Literal and emitted as the first
    /// child of an infix ml:apply, ahead of the two operands.
    /// </summary>
    public static object hk(object[] operands, object version)
    {
      if (MplPrelude.values.IsEqual(version, 40) != null)
      {
        return emitTagged("ml:apply", new Cons(new object[] { "fixity", "infix" }, null), emitExprSeq(DorroNia.XML.singleton, new Cons(new SolteBex.Literal(operands[0]), new Cons(operands[1], new Cons(operands[2], null)))));
      }
      // Other versions emit an empty ml:elementOf marker in place of the operator, so operands[0]
      // is not used.
      return emitTagged("ml:apply", null, eTwo(emitEmptyTag("ml:elementOf", null), emitExprSeq(DorroNia.XML.singleton, new Cons(operands[1], new Cons(operands[2], null)))));
    }

    public static object hl(object value)
    {
      return True.singleton;
    }

    public static object hm(object ranges, object unused)
    {
      return emitRangeAccum0(ranges);
    }

    /// <summary>
    /// Selects the classic piecewise XML layout for version 40 and the Prime layout for any other
    /// version.
    /// </summary>
    public static object hn(object pieces, object version)
    {
      if (MplPrelude.values.IsEqual(version, 40) != null)
      {
        return emitPiecewiseXMLClassic(pieces);
      }
      return emitPiecewiseXMLPrime(pieces);
    }

    /// <summary>
    /// Runs preemit before emitExpr, both with the same format, and returns what emitExpr builds so
    /// that it can be run later as an emitter action.
    /// </summary>
    public static object emitExpression(object format, object expression)
    {
      return emitExpr(format, preemit(format, expression));
    }

    /// <summary>
    /// Unboxes the flag as an int, so it must be a boxed int. 0 gives null, meaning no writer, and
    /// any other value gives Just around a StringWriter over an empty StringBuilder.
    /// </summary>
    public static object make_string_writer(object enabled)
    {
      int kind = (int)enabled;
      if (kind == 0)
      {
        return null;
      }
      return new Just(new Writer(new Buffer(0)));
    }

    /// <summary>
    /// Interprets the emitter program one step at a time. State fields are: 1 the remaining program
    /// as a Cons list of operations, 2 a stack of produced values with the newest first, 3 the
    /// writer, 4 the indent, 5 the count, and 6 the value the schema step reads and replaces. Each
    /// step drops the head operation and recurses, and the state is returned once the program is
    /// empty.
    /// </summary>
    public static object runEmitter(object state)
    {
      EmitterState current = (EmitterState)state;
      object program = current.Field1;
      if (program != null)
      {
        Cons step = (Cons)program;
        object operation = step.Field1;
        EmitterState next;
        switch (((Tag)operation).m_tag)
        {
          // Return pushes its value onto the stack and changes no other field.
          case 1:
            {
              OP_EM_RETURN returned = (OP_EM_RETURN)operation;
              next = new EmitterState(step.Field2, new Cons(returned.Field1, current.Field2), current.Field3, current.Field4, current.Field5, current.Field6);
              break;
            }
          // Schema, indent, count and writer steps each apply their function to their own field,
          // store the result back in that field and also push it on the stack, so a following bind
          // can read it.
          case 2:
            {
              OP_EM_DO_SCHEMA schemaOperation = (OP_EM_DO_SCHEMA)operation;
              object schema = ((Function)schemaOperation.Field1).Call_1<object, object>(current.Field6);
              next = new EmitterState(step.Field2, new Cons(schema, current.Field2), current.Field3, current.Field4, current.Field5, schema);
              break;
            }
          case 3:
            {
              OP_EM_DO_INDENT indentOperation = (OP_EM_DO_INDENT)operation;
              object indent = ((Function)indentOperation.Field1).Call_1<object, object>(current.Field4);
              next = new EmitterState(step.Field2, new Cons(indent, current.Field2), current.Field3, indent, current.Field5, current.Field6);
              break;
            }
          case 4:
            {
              OP_EM_DO_COUNT countOperation = (OP_EM_DO_COUNT)operation;
              object count = ((Function)countOperation.Field1).Call_1<object, object>(current.Field5);
              next = new EmitterState(step.Field2, new Cons(count, current.Field2), current.Field3, current.Field4, count, current.Field6);
              break;
            }
          case 5:
            {
              OP_EM_DO_WRITER writerOperation = (OP_EM_DO_WRITER)operation;
              object writer = ((Function)writerOperation.Field1).Call_1<object, object>(current.Field3);
              next = new EmitterState(step.Field2, new Cons(writer, current.Field2), writer, current.Field4, current.Field5, current.Field6);
              break;
            }
          // Tag 0 and any tag not listed above are handled as a bind.
          case 0:
          default:
            {
              OP_EM_BIND bind = (OP_EM_BIND)operation;
              // Bind calls its function with the newest stack value and the rest of the program,
              // and the returned list becomes the whole remaining program. The stack is not
              // popped.
              next = new EmitterState(((Function)bind.Field1).Call_2<object, object, object>(MplPrelude.values.head(current.Field2), step.Field2), current.Field2, current.Field3, current.Field4, current.Field5, current.Field6);
              break;
            }
        }
        // Returns the state left once the rest of the program has run.
        return runEmitter(next);
      }
      return state;
    }

    /// <summary>
    /// Calls the action with the current program to get the program to run, keeps the other fields,
    /// and runs it to completion.
    /// </summary>
    public static object emit(object action, object state)
    {
      EmitterState current = (EmitterState)state;
      return runEmitter(new EmitterState(((Function)action).Call_1<object, object>(current.Field1), current.Field2, current.Field3, current.Field4, current.Field5, current.Field6));
    }

    public static object emitAndGetState(object version, object withWriter, object action)
    {
      // Starts from an empty program and stack, indent 0, count 0, and the version in the sixth
      // field.
      return emit(action, new EmitterState(null, null, make_string_writer(withWriter), 0, 0, version));
    }

    /// <summary>
    /// Always asks for a writer. Field 3 can only be null afterwards if a writer step returned
    /// null, and in that case the emitter error is raised instead of returning text.
    /// </summary>
    public static object emitToStringForAny(object version, object action)
    {
      EmitterState state = (EmitterState)emitAndGetState(version, 1, action);
      object writer = state.Field3;
      if (writer != null)
      {
        Just just = (Just)writer;
        return just.Field1.ToString();
      }
      return AppException.Raise("symbolics: emitter error");
    }

    /// <summary>
    /// Parses text with parseMathcadString whatever the output format is, then emits it in format
    /// under the given version. Any exception, including the emitter-error raise, is replaced by
    /// one raise naming the text.
    /// </summary>
    public static object mcshowOutputForAny(object version, object format, object text)
    {
      object output;
      try
      {
        output = emitToStringForAny(version, emitExpression(format, ((Function)SolteBex.values.parseMathcadString).Call_1<object, object>(text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to show ", new Cons(text, null))));
      }
      return output;
    }

    /// <summary>
    /// Classic wrappers fix the version at 40, and mcshowOutput, mcshowRL, mcshowMuPad and
    /// mcshowXML all end up here with their format passed in or fixed.
    /// </summary>
    public static object mcshowOutputForClassic(object format, object text)
    {
      return mcshowOutputForAny(40, format, text);
    }

    public static object mcshowOutput(object format, object text)
    {
      return mcshowOutputForClassic(format, text);
    }

    public static object mcshowRL(object text)
    {
      return mcshowOutputForClassic(DorroNia.RL.singleton, text);
    }

    public static object mcshowMuPad(object text)
    {
      return mcshowOutputForClassic(DorroNia.MuPad.singleton, text);
    }

    public static object mcshowXML(object text)
    {
      return mcshowOutputForClassic(DorroNia.XML.singleton, text);
    }

    /// <summary>
    /// Parses with the MuPad string parser regardless of format, and format selects only the
    /// output. Any exception, including the emitter-error raise, turns into one generic message.
    /// </summary>
    public static object showOutputForAny(object version, object format, object text)
    {
      object output;
      try
      {
        output = emitToStringForAny(version, emitExpression(format, parseMuPad(text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to show ", new Cons(text, null))));
      }
      return output;
    }

    public static object showOutputForClassic(object format, object text)
    {
      return showOutputForAny(40, format, text);
    }

    public static object showOutput(object format, object text)
    {
      return showOutputForClassic(format, text);
    }

    public static object showRL(object text)
    {
      return showOutputForClassic(DorroNia.RL.singleton, text);
    }

    public static object showMuPad(object text)
    {
      return showOutputForClassic(DorroNia.MuPad.singleton, text);
    }

    public static object showXMLForClassic(object text)
    {
      return showOutputForClassic(DorroNia.XML.singleton, text);
    }

    public static object showXML(object text)
    {
      return showXMLForClassic(text);
    }

    /// <summary>
    /// PrimeTwo wrappers fix the version at 50.
    /// </summary>
    public static object showOutputForPrimeTwo(object format, object text)
    {
      return showOutputForAny(50, format, text);
    }

    public static object showXMLForPrimeTwo(object text)
    {
      return showOutputForPrimeTwo(DorroNia.XML.singleton, text);
    }

    public static object showXMLForAny(object version, object text)
    {
      return showOutputForAny(version, DorroNia.XML.singleton, text);
    }

    /// <summary>
    /// Maps the four known format names to their singletons, compared with stringEqual. Any other
    /// name throws the pattern match exception.
    /// </summary>
    public static object findFormat(object name)
    {
      if (DorroNia.values.stringEqual(name, "Mathcad") != null)
      {
        return DorroNia.Mathcad.singleton;
      }
      if (DorroNia.values.stringEqual(name, "MuPad") != null)
      {
        return DorroNia.MuPad.singleton;
      }
      if (DorroNia.values.stringEqual(name, "RL") != null)
      {
        return DorroNia.RL.singleton;
      }
      if (DorroNia.values.stringEqual(name, "XML") != null)
      {
        return DorroNia.XML.singleton;
      }
      throw new AppException("pattern match exception");
    }

    /// <summary>
    /// Resolves both names before the try block, output name first, so an unknown name surfaces as
    /// the pattern match exception rather than the show error. The text is then parsed with
    /// parseString in the input format and emitted in the output format.
    /// </summary>
    public static object sshowAnyOutputForAny(object version, object inputName, object outputName, object text)
    {
      object outputFormat = findFormat(outputName);
      object inputFormat = findFormat(inputName);
      object output;
      try
      {
        output = emitToStringForAny(version, emitExpression(outputFormat, SolteBex.values.parseString(inputFormat, text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to show ", new Cons(text, null))));
      }
      return output;
    }

    public static object sshowAnyOutputForClassic(object inputName, object outputName, object text)
    {
      return sshowAnyOutputForAny(40, inputName, outputName, text);
    }

    public static object sshowAnyOutput(object inputName, object outputName, object text)
    {
      return sshowAnyOutputForClassic(inputName, outputName, text);
    }

    public static object sshowAnyOutputForPrimeTwo(object inputName, object outputName, object text)
    {
      return sshowAnyOutputForAny(50, inputName, outputName, text);
    }

    /// <summary>
    /// Works like sshowAnyOutputForAny but takes format objects directly, so no name lookup
    /// happens.
    /// </summary>
    public static object showAnyOutputForAny(object version, object inputFormat, object outputFormat, object text)
    {
      object output;
      try
      {
        output = emitToStringForAny(version, emitExpression(outputFormat, SolteBex.values.parseString(inputFormat, text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to show ", new Cons(text, null))));
      }
      return output;
    }

    public static object showAnyOutputForClassic(object inputFormat, object outputFormat, object text)
    {
      return showAnyOutputForAny(40, inputFormat, outputFormat, text);
    }

    public static object showAnyOutput(object inputFormat, object outputFormat, object text)
    {
      return showAnyOutputForClassic(inputFormat, outputFormat, text);
    }

    public static object showAnyOutputForPrimeTwo(object inputFormat, object outputFormat, object text)
    {
      return showAnyOutputForAny(50, inputFormat, outputFormat, text);
    }

    public static object mcshowOutputForPrimeTwo(object format, object text)
    {
      return mcshowOutputForAny(50, format, text);
    }

    public static object emitToStringForPrimeTwo(object action)
    {
      return emitToStringForAny(50, action);
    }

    /// <summary>
    /// Parses and emits in the same format under version 50 and returns null when the emitted
    /// string equals the input text. Otherwise it raises a roundtrip error showing both strings.
    /// </summary>
    public static object checkRoundtripForPrimeTwo(object format, object text)
    {
      object output;
      try
      {
        output = emitToStringForPrimeTwo(emitExpression(format, SolteBex.values.parseString(format, text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to roundtrip ", new Cons(text, null))));
      }
      object matched;
      // The comparison uses Equals on the original text, so any difference in spacing or
      // punctuation between input and output counts as a mismatch.
      if (!text.Equals(output))
      {
        matched = null;
      }
      else
      {
        matched = True.singleton;
      }
      if (matched != null)
      {
        return null;
      }
      return AppException.Raise((string)ObriDex.values.strcat_l(new Cons("roundtrip error: ", new Cons(text, new Cons(" roundtripped to ", new Cons(output, null))))));
    }

    public static object emitToStringForClassic(object action)
    {
      return emitToStringForAny(40, action);
    }

    /// <summary>
    /// Classic counterpart of checkRoundtripForPrimeTwo, emitting under version 40.
    /// </summary>
    public static object checkRoundtrip(object format, object text)
    {
      object output;
      try
      {
        output = emitToStringForClassic(emitExpression(format, SolteBex.values.parseString(format, text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error trying to roundtrip ", new Cons(text, null))));
      }
      object matched;
      if (!text.Equals(output))
      {
        matched = null;
      }
      else
      {
        matched = True.singleton;
      }
      if (matched != null)
      {
        return null;
      }
      return AppException.Raise((string)ObriDex.values.strcat_l(new Cons("roundtrip error: ", new Cons(text, new Cons(" roundtripped to ", new Cons(output, null))))));
    }

    /// <summary>
    /// Parses and emits text in format under version 50, then compares the result with expected
    /// rather than with the input. A match returns null, and a mismatch raises an error showing the
    /// expected and actual output.
    /// </summary>
    public static object checkParsedOutputForPrimeTwo(object format, object text, object expected)
    {
      object output;
      try
      {
        output = emitToStringForPrimeTwo(emitExpression(format, SolteBex.values.parseString(format, text)));
      }
      catch (Exception)
      {
        output = AppException.Raise((string)ObriDex.values.strcat_l(new Cons("error parsing or emitting ", new Cons(text, new Cons("; expected ", new Cons(expected, null))))));
      }
      object matched;
      if (!output.Equals(expected))
      {
        matched = null;
      }
      else
      {
        matched = True.singleton;
      }
      if (matched != null)
      {
        return null;
      }
      return AppException.Raise((string)ObriDex.values.strcat_l(new Cons("output error: expected ", new Cons(expected, new Cons(", got ", new Cons(output, null))))));
    }
  }
}
