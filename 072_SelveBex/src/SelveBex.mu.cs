/*
 * Turns expression trees and labeled identifiers into emitter values for several output targets,
 * chosen by the target's tag. The code builds these values with eBind, eTwo, eempty and epusher
 * instead of writing text directly. emitExpr switches on the node tag and then usually on the
 * target tag. It recurses into child nodes and sometimes switches a subtree to the XML or RL
 * singleton target. emitIdMangled looks a hex-mangled id up in a labeled map chosen by target, and
 * falls back to a plain token when the lookup returns null. The two-argument helpers take a
 * captured value first and a continuation argument second, matching the closures built here with
 * Function.closure.
 */
using System;
using Mpl.Run;
using MplPrelude;
using utl_mgd;
using DorroNia;
using Hashtable;
using McdRun;
using ObriDex;
using SolteBex;
using BrideTro = EfiSymbolicsMap;
using VelriNix;
using Function = Mpl.Run.Function;
namespace SelveBex
{
public partial class values
	{
		public static object emitIdMangled(object target,object id,object labels)
		{
			// The delimiter emitter is built before the switch but is used only when the lookup
			// yields a suffix, where it is passed in env[0] of the setFn8 closure.
			var delimiter = emitString(DorroNia.values.lexer_label_delimiter);
			object labeledMap;
			// Tag 0 uses the axiom labeled map, while tag 1 and tags above 4 use the mupad one;
			// tags 2 to 4 throw.
			switch (((Mpl.Run.Tag)(target)).m_tag) {
				case 0:
					labeledMap = BrideTro.values.to_axiom_labeled;
					break;
				case 2:
				case 3:
				case 4:
					throw new Mpl.Run.AppException("pattern match exception");
				default:
					labeledMap = BrideTro.values.to_mupad_labeled;
					break;
			}
			// The id is hex-mangled before the lookup, and a null result means it has no labeled
			// entry.
			var lookup = ((Function)labeledMap).Call_2<object,object,object>(BrideTro.values.mangle_hex(id),labels);
			if(null==lookup){
				// Unlabeled ids fall back to an ordinary token built from the original, unmangled
				// id.
				return emitToken(target,DorroNia.values.to_token(id));
			}
			var found = (Just)lookup;
			// The found entry is a two-element array holding a name and a suffix, which is null
			// when absent and otherwise a Just.
			var entry = (object[])(found.Field1);
			var name = entry[0];
			var suffix = entry[1];
			if(suffix==null){
				// Without a suffix, only the name text is emitted.
				return emitString(name);
			}
			var suffixValue = (Just)suffix;
			// The slot order is what setFn8 receives: delimiter, target and the unwrapped suffix
			// at indexes 0, 1 and 2.
			var env = new object[]{delimiter,target,suffixValue.Field1};
			return eBind(((Function)setValue6).Call_2<object,object,object>(target,name),Function.closure<object[]>(setFn8,env,2));
		}
		public static object fx(object target,object arg)
		{
			var labels = target;
			// Emits an opening brace, then continues with setFn3 over the same value, captured as
			// labels.
			return eBind(emitString("{"),Function.closure<object>(setFn3,labels,2));
		}
		public static object fy(object target,object arg)
		{
			// The target must be a utl_mgd.LabelSet, because the cast throws otherwise.
			return eBind(emitString(Efi.LabelUtils.RLLabelsValue((utl_mgd.LabelSet)target)),setValue3);
		}
		public static object fz(object target)
		{
			return emitString("}");
		}
		public static object ga(object target)
		{
			// Uses the same tag split as emitIdMangled: tag 0 picks setValue5, tag 1 and tags
			// above 4 pick setValue4, and tags 2 to 4 throw.
			switch (((Mpl.Run.Tag)(target)).m_tag) {
				case 0:
					return setValue5;
				case 2:
				case 3:
				case 4:
					throw new Mpl.Run.AppException("pattern match exception");
				default:
					return setValue4;
			}
		}
		public static object gb(object label)
		{
			return emitString(Efi.LabelUtils.MangleLabeledForMupad((string)label));
		}
		public static object gc(object label)
		{
			return emitString(Efi.LabelUtils.MangleLabeledForAxiom((string)label));
		}
		public static object gd(object [] env,object arg)
		{
			// Each label from label_list(env[2]) is emitted through setFn6 with only the first two
			// slots; env[2] alone is then passed on to setFn7.
			var pair = new object[]{env[0],env[1]};
			var labelSet = env[2];
			return eBind(emit_seq_map(Function.closure<object[]>(setFn6,pair,2),((Function)VelriNix.values.label_list).Call_1<object,object>(env[2])),Function.closure<object>(setFn7,labelSet,2));
		}
		public static object ge(object [] env,object arg)
		{
			// The incoming argument replaces slot 0, so after env[0] has been emitted, setFn5
			// receives {arg, env[1]}.
			var next = new object[]{arg,env[1]};
			return eBind(env[0],Function.closure<object[]>(setFn5,next,2));
		}
		public static object gf(object [] env,object arg)
		{
			// Hex-mangles env[0], passes it through hxraw, and hands it to setValue6 as the second
			// argument, with env[1] as the first.
			return ((Function)setValue6).Call_2<object,object,object>(env[1],BrideTro.values.hxraw(BrideTro.values.mangle_hex(env[0])));
		}
		public static object gg(object target,object arg)
		{
			// A null from lset_wild gives an empty emitter; otherwise the wild suffix text is
			// emitted before continuing with setValue7.
			var wild = VelriNix.values.lset_wild(target);
			object suffix;
			if(null==wild){
				suffix=eempty(null);
			}
			else{
				suffix=emitString(DorroNia.values.lexer_wild_suffix);
			}
			return eBind(suffix,setValue7);
		}
		public static object gh(object target)
		{
			return emitString(DorroNia.values.lexer_labeled_id_suffix);
		}

		public static object emitTaggedBreaking(object tag,object attributes,object body)
		{
			// The newline is emitted before the tagged element.
			return eTwo(emitNewline,emitTagged(tag,attributes,body));
		}
		public static object eWhen(object target,object expected,object body)
		{
			Mpl.Run.True match;
			// Equals is called on target, so a null target throws instead of comparing as unequal.
			if(!(target).Equals(expected)){
				match=null;
			}
			else{
				match=Mpl.Run.True.singleton;
			}
			if(null!=match){
				// On a match, the body is followed by an empty emitter; otherwise only the empty
				// emitter is returned.
				return eTwo(body,eempty(null));
			}
			return eempty(null);
		}
		public static object emit_seq(object emitters)
		{
			var list = emitters;
			// A null list is the empty sequence; otherwise the head is emitted and spaceFn is
			// bound over the tail.
			if(null!=emitters){
				var cell = (Mpl.Run.Cons)list;
				var rest = cell.Field2;
				return eBind(cell.Field1,Function.closure<object>(spaceFn,rest,2));
			}
			return eempty(null);
		}
		public static object gi(object emitters,object arg)
		{
			// Continuation-shaped wrapper whose second argument is ignored.
			return emit_seq(emitters);
		}
		public static object eDoSchema(object schema)
		{
			return epusher(new OP_EM_DO_SCHEMA(schema));
		}

		public static object gj(object target)
		{
			// Returns the constant 50 for any input.
			return 50;
		}
		public static object gk(object value)
		{
			// Returns its argument unchanged.
			return value;
		}
		public static object eDoCount(object counter)
		{
			return epusher(new OP_EM_DO_COUNT(counter));
		}

		/// <summary>
		/// Emits one parsed expression for the target, switching first on the node tag and then on
		/// the target tag; node tags 1, 13 and 14 are rejected.
		/// </summary>
		public static object emitExpr(object target,object expr)
		{
			object node = expr;
			// Tag 0 and every unlisted tag take the first branch, which casts the node to Literal.
			switch(((Mpl.Run.Tag)(expr)).m_tag){
				case 0:
				default:
					{SolteBex.Literal literal = (SolteBex.Literal)node;
					// Each literal first pushes a DO_COUNT op for schemaValue and then emits its
					// token.
					return eTwo(eDoCount(schemaValue),emitToken(target,literal.Field1));}
				case 2:
					{SolteBex.Parens parens = (SolteBex.Parens)node;
					// Tags 0, 1 and 4 keep visible parentheses, and tag 2 wraps the inner
					// expression in ml:parens. Other targets drop the parentheses and emit the
					// inner expression for RL.
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 4:
							return emitParenthesized(emitExpr(target,parens.Field1));
						case 2:
							return emitTagged("ml:parens",null,emitExpr(DorroNia.XML.singleton,parens.Field1));
						default:
							return emitExpr(DorroNia.RL.singleton,parens.Field1);
					}}
				case 3:
					{SolteBex.SMat mat = (SolteBex.SMat)node;
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 4:
							{var mapElements = ((Function)map99).Call_1<object,object>(((Function)emitExpr98).Call_1<object,object>(target));
							var listEmitter = ((Function)emitList100).Call_1<object,object>(target);
							var rowEnv = new object[]{listEmitter,mapElements};
							// The transposed matrix's elements are packed into a vector and split
							// into groups of cols(original matrix), with each group emitted as a
							// list. For a 2×3 matrix, the six packed elements form two groups of
							// three, giving matrix(list, list).
							return eTwo(emitString("matrix"),emitParenthesized(emitList(target,MplPrelude.values.map(Function.closure<object[]>(emitListFn,rowEnv,2),partition(McdRun.values.cols(McdRun.values.as_matrix(mat.Field1)),MplPrelude.values.VectorFromList(((Lorrevex.MatVal)(Efi.Matrix.transpose(mat.Field1))).PackObjects()))))));}
						case 2:
							// rows and cols are emitted as string attributes, followed by the flat
							// packed element sequence of the untransposed matrix.
							return emitTagged("ml:matrix",new Mpl.Run.Cons(new object[]{"rows",McdRun.values.rows(McdRun.values.as_matrix(mat.Field1)).ToString()},new Mpl.Run.Cons(new object[]{"cols",McdRun.values.cols(McdRun.values.as_matrix(mat.Field1)).ToString()},null)),emitExprSeq(DorroNia.XML.singleton,MplPrelude.values.VectorFromList(((Lorrevex.MatVal)mat.Field1).PackObjects())));
						default:
							// Other targets rebuild the matrix as an op_matrix application with
							// rows, cols and a list of the packed elements, then emit that
							// application for RL.
							return emitExpr(DorroNia.RL.singleton,new SolteBex.App(new SolteBex.Literal(new DorroNia.Id("op_matrix")),
								new Mpl.Run.Cons(gm(new DorroNia.ITok(McdRun.values.rows(McdRun.values.as_matrix(mat.Field1)))),
								new Mpl.Run.Cons(gm(new DorroNia.ITok(McdRun.values.cols(McdRun.values.as_matrix(mat.Field1)))),
								new Mpl.Run.Cons(new SolteBex.App(new SolteBex.Literal(new DorroNia.Id("list")),MplPrelude.values.VectorFromList(((Lorrevex.MatVal)mat.Field1).PackObjects())),null)))));
					}}
				case 4:
					{SolteBex.App app = (SolteBex.App)node;
					return emitApply(target,app.Field1,app.Field2);}
				case 5:
					{SolteBex.SLam slam = (SolteBex.SLam)node;
					// Tag 2 and tags above 4 emit the identifier function instead of the lambda.
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 3:
						case 4:
							return emitLam(target,slam.Field1,slam.Field2);
						default:
							return emitAsId(DorroNia.XML.singleton,"function");
					}}
				case 7:
					{SolteBex.SList list = (SolteBex.SList)node;
					return emitList(target,MplPrelude.values.map(((Function)emitExpr98).Call_1<object,object>(target),list.Field1));}
				case 8:
					{SolteBex.SPiecewise piecewise = (SolteBex.SPiecewise)node;
					var pieces = piecewise.Field1;
					// An empty piecewise is emitted as the undefined literal.
					if(pieces==null){
						return emitExpr(target,new SolteBex.Literal(DorroNia.T_UNDEFINED.singleton));
					}
					var cell = (Mpl.Run.Cons)pieces;
					// A single piece gets an (otherwise, undefined) branch appended and is emitted
					// again, so the switch below only sees two or more pieces. For example, [(c,
					// e)] becomes [(c, e), (otherwise, undefined)].
					if(cell.Field2==null){
						return emitExpr(target,new SolteBex.SPiecewise(new Mpl.Run.Cons(cell.Field1,new Mpl.Run.Cons(new object[]{new SolteBex.Literal(DorroNia.T_OTHERWISE.singleton),new SolteBex.Literal(DorroNia.T_UNDEFINED.singleton)},null))));
					}
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 4:
							// Each piece goes through emitIfThen102 for this target, and the
							// results are joined as a sequence inside piecewise(...).
							return eTwo(emitString("piecewise"),emitParenthesized(emitSequence(target,MplPrelude.values.map(((Function)emitIfThen102).Call_1<object,object>(target),piecewise.Field1))));
						case 2:
							return emitXMLPiecewise(piecewise.Field1);
						default:
							// Other targets emit the pieces as RL if-then forms wrapped in progn.
							return emitWrapped("progn",emitSequence(DorroNia.RL.singleton,MplPrelude.values.map(((Function)emitIfThen102).Call_1<object,object>(DorroNia.RL.singleton),piecewise.Field1)));
					}}
				case 9:
					{SolteBex.Progn progn = (SolteBex.Progn)node;
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 4:
							throw new Mpl.Run.AppException("pattern match exception");
						case 1:
							// Tag 1 joins the statements with "; " using the MuPad singleton, and
							// tag 3 wraps them in progn for RL. Tag 2 and tags above 4 emit
							// ml:program, while tags 0 and 4 throw.
							return eDelimited(MplPrelude.values.map(((Function)emitExpr98).Call_1<object,object>(DorroNia.MuPad.singleton),progn.Field1),emitString("; "));
						case 3:
							return emitWrapped("progn",emitExprSeq(DorroNia.RL.singleton,progn.Field1));
						default:
							return emitTagged("ml:program",null,emitExprSeq(DorroNia.XML.singleton,progn.Field1));
					}}
				case 10:
					{SolteBex.NLam nlam = (SolteBex.NLam)node;
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 3:
						case 4:
							{var lamTarget = target;
							var parameters = nlam.Field2;
							var body = nlam.Field1;
							// The body field is a function of the parameter list, and it is called
							// with the parameters to build the lambda body before emitLam.
							return emitLam(lamTarget,parameters,((Function)body).Call_1<object,object>(nlam.Field2));}
						default:
							return emitAsId(DorroNia.XML.singleton,"function");
					}}
				case 11:
					{SolteBex.SNPair pair = (SolteBex.SNPair)node;
					// Only the first field of the pair is emitted, and the second is dropped.
					return emitExpr(target,pair.Field1);}
				case 12:
					{SolteBex.SVec vec = (SolteBex.SVec)node;
					// Tag 3 emits an RL vectorize form, and tag 2 and tags above 4 emit
					// ml:vectorize; tags 0, 1 and 4 throw.
					switch (((Mpl.Run.Tag)(target)).m_tag) {
						case 0:
						case 1:
						case 4:
							throw new Mpl.Run.AppException("pattern match exception");
						case 3:
							return emitWrapped("vectorize",emitExpr(DorroNia.RL.singleton,vec.Field1));
						default:
							return emitTagged("ml:vectorize",null,emitExpr(DorroNia.XML.singleton,vec.Field1));
					}}
				case 15:
					{SolteBex.SRaw raw = (SolteBex.SRaw)node;
					Mpl.Run.True match;
					// When the raw text's own format equals the target, the text is emitted
					// verbatim. Otherwise it is parsed in that format, passed through
					// preemit_fmt103 for the target, and emitted recursively.
					if(!(target).Equals(raw.Field1)){
						match=null;
					}
					else{
						match=Mpl.Run.True.singleton;
					}
					if(null!=match){
						return emitString(raw.Field2);
					}
					return emitExpr(target,((Function)preemit_fmt103).Call_2<object,object,object>(target,SolteBex.values.parseString(raw.Field1,raw.Field2)));}
				case 17:
					{SolteBex.SAxiomTop top = (SolteBex.SAxiomTop)node;
					// Axiom top-level text has no verbatim path: it is always parsed, preprocessed
					// for the target and emitted again.
					return emitExpr(target,((Function)preemit_fmt103).Call_2<object,object,object>(target,SolteBex.values.parseAxiomTop(top.Field1)));}
				case 1:
				case 13:
				case 14:
					throw new Mpl.Run.AppException("pattern match exception");
			}
		}
	}
}
