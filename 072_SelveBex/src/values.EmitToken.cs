/*
 * Translates one lexer token into output for a target language, chosen by the integer tag of the
 * language object. Targets 0, 1 and 3 each map literal tokens, operators and identifiers to text
 * or to wrapped values. Any other target except 4 writes XML elements with an "ml:" prefix. Tokens
 * that targets 3 and XML do not match, and every token for target 4, fall through to a shared
 * fallback. The fallback reads the token's text, looks for numeric labels in its unmangled name,
 * and then either writes a plain identifier or retries as a LabeledId. Several cases call
 * emitToken again with a substitute token so that one piece of markup is reused.
 */
using BrideTro = EfiSymbolicsMap;
namespace SelveBex
 {
  public partial class values
   { public static object emitToken(object language,object token)
      { int lang=((Mpl.Run.Tag)language).m_tag;
        if (lang != 4)
         { int tag=((Mpl.Run.Tag)token).m_tag;
           // A token is read as labeled when its tag is 2 or lies outside 0..315; only such tokens
           // may be cast to LabeledId in the default branches below.
           bool labeledId=tag == 2 || tag < 0 || tag > 315;
           // Targets 0 and 1 return from every branch, defaults included, so only target 3 and the
           // XML branch can break out to the fallback.
           switch (lang)
            { case 0:
                switch (tag)
                 { case 0:return emitQuoted(emitString(((DorroNia.STok)token).Field1));
                   // The identifier passes through mangle_hex, then to_axiom with a null first
                   // argument, then hxraw, before emitAsId writes it for Axiom. Target 1 repeats
                   // this chain with to_mupad.
                   case 1:return emitAsId(DorroNia.Axiom.singleton,BrideTro.values.hxraw(BrideTro.values.to_axiom(null,BrideTro.values.mangle_hex(((DorroNia.Id)token).Field1))));
                   // emitInt is held as an Mpl.Run.Function and applied to the integer payload
                   // through Call_1.
                   case 3:return ((Mpl.Run.Function)emitInt).Call_1<object,object>(((DorroNia.ITok)token).Field1);
                   case 4:return emitString(((DorroNia.BigITok)token).Field1);
                   case 5:return emitString(((DorroNia.Float)token).Field1);
                   // Tags 11 and 12 exist only in target 0. In target 1 they reach the default
                   // branch and take the generic identifier path.
                   case 11:return emitString("plusInfinity()@MCInputInfinity()");
                   case 12:return emitString("minusInfinity()@MCInputInfinity()");
                   case 27:return emitString("..");
                   case 115:return emitString("+");
                   case 116:return emitString("-");
                   case 117:return emitString("*");
                   case 118:return emitString("/");
                   case 119:return emitString("^");
                   // Tags 116 and 120 both write "-", so binary minus and negation can only be
                   // told apart by where they sit.
                   case 120:return emitString("-");
                   case 133:return emitString("<");
                   case 134:return emitString(">");
                   case 135:return emitString("=");
                   case 136:return emitString("<=");
                   case 137:return emitString(">=");
                   case 138:return emitString("<>");
                   case 145:return emitString(" and ");
                   case 146:return emitString(" or ");
                   case 147:return emitString(" xor ");
                   case 148:return emitString("not ");
                   case 155:return emitString(" in ");
                   case 156:return emitString(" union ");
                   case 157:return emitString(" intersect ");
                   case 158:return emitString(" minus ");
                   case 159:return emitString(" subset ");
                   case 161:return emitAsId(DorroNia.Axiom.singleton,"op_element_of");
                   // Tags 161 and 163 both map to op_element_of, written as an identifier rather
                   // than an operator string.
                   case 163:return emitAsId(DorroNia.Axiom.singleton,"op_element_of");
                   case 186:return emitString("'");
                   case 214:return emitString("|");
                   case 215:return emitString("!");
                   case 216:return emitString("!!");
                   case 283:return emitString(" div ");
                   case 284:return emitString(" mod ");
                   case 285:return emitString("$");
                   case 288:return emitString("...");
                   case 296:return emitString("@@");
                   case 303:return emitString("mcad_error");
                   // Tag 311 is handled only in target 0; target 1 sends it to the default branch.
                   case 311:return emitString("::");
                   // An unlabeled token with no case here goes through from_token, then Axiom
                   // to_format, then hxraw, and is written as an identifier. A labeled token keeps
                   // both fields through emitIdMangled.
                   default:
                     { if (!labeledId)
                          return emitAsId(DorroNia.Axiom.singleton,BrideTro.values.hxraw(to_format(DorroNia.Axiom.singleton,DorroNia.values.from_token(token))));
                       DorroNia.LabeledId id=(DorroNia.LabeledId)token;
                       return emitIdMangled(DorroNia.Axiom.singleton,id.Field1,id.Field2);}
                 }
              // Target 1 mirrors target 0 except for identifier conversion (to_mupad), float
              // output, and the lack of tags 11, 12 and 311.
              case 1:
                switch (tag)
                 { case 0:return emitQuoted(emitString(((DorroNia.STok)token).Field1));
                   case 1:return emitAsId(DorroNia.MuPad.singleton,BrideTro.values.hxraw(BrideTro.values.to_mupad(null,BrideTro.values.mangle_hex(((DorroNia.Id)token).Field1))));
                   case 3:return ((Mpl.Run.Function)emitInt).Call_1<object,object>(((DorroNia.ITok)token).Field1);
                   case 4:return emitString(((DorroNia.BigITok)token).Field1);
                   // A float becomes a call built from three pieces by eThree. For example, float
                   // text 1.5 gives floatFromString("1.5").
                   case 5:return eThree(emitString("floatFromString(\""),emitString(((DorroNia.Float)token).Field1),emitString("\")"));
                   case 27:return emitString("..");
                   case 115:return emitString("+");
                   case 116:return emitString("-");
                   case 117:return emitString("*");
                   case 118:return emitString("/");
                   case 119:return emitString("^");
                   case 120:return emitString("-");
                   case 133:return emitString("<");
                   case 134:return emitString(">");
                   case 135:return emitString("=");
                   case 136:return emitString("<=");
                   case 137:return emitString(">=");
                   case 138:return emitString("<>");
                   case 145:return emitString(" and ");
                   case 146:return emitString(" or ");
                   case 147:return emitString(" xor ");
                   case 148:return emitString("not ");
                   case 155:return emitString(" in ");
                   case 156:return emitString(" union ");
                   case 157:return emitString(" intersect ");
                   case 158:return emitString(" minus ");
                   case 159:return emitString(" subset ");
                   case 161:return emitAsId(DorroNia.MuPad.singleton,"op_element_of");
                   case 163:return emitAsId(DorroNia.MuPad.singleton,"op_element_of");
                   case 186:return emitString("'");
                   case 214:return emitString("|");
                   case 215:return emitString("!");
                   case 216:return emitString("!!");
                   case 283:return emitString(" div ");
                   case 284:return emitString(" mod ");
                   case 285:return emitString("$");
                   case 288:return emitString("...");
                   case 296:return emitString("@@");
                   case 303:return emitString("mcad_error");
                   // This default has the same shape as target 0's, with MuPad in place of Axiom,
                   // and it always returns.
                   default:
                     { if (!labeledId)
                          return emitAsId(DorroNia.MuPad.singleton,BrideTro.values.hxraw(to_format(DorroNia.MuPad.singleton,DorroNia.values.from_token(token))));
                       DorroNia.LabeledId id=(DorroNia.LabeledId)token;
                       return emitIdMangled(DorroNia.MuPad.singleton,id.Field1,id.Field2);}
                 }
              // Target 3 has no operator strings. A token such as 115 reaches the default branch
              // and, when unlabeled, breaks to the fallback.
              case 3:
                switch (tag)
                 { case 0:return emitWrapped("string",emitQuoted(emitString(((DorroNia.STok)token).Field1)));
                   // In target 3 and XML, identifiers are cast to string and unmangled with
                   // translator_unmangle instead of going through the hex chain used by targets 0
                   // and 1.
                   case 1:return emitAsId(DorroNia.RL.singleton,Efi.Symbolics.translator_unmangle((string)((DorroNia.Id)token).Field1));
                   // Every numeric literal in target 3 is wrapped as "number", whether it comes
                   // from emitInt or from the token's text.
                   case 3:return emitWrapped("number",((Mpl.Run.Function)emitInt).Call_1<object,object>(((DorroNia.ITok)token).Field1));
                   case 4:return emitWrapped("number",emitString(((DorroNia.BigITok)token).Field1));
                   case 5:return emitWrapped("number",emitString(((DorroNia.Float)token).Field1));
                   // Only target 3 and XML handle tag 10, written as the imaginary unit 1; targets
                   // 0 and 1 send it to the generic fallback.
                   case 10:return emitWrapped("number",emitString("1i"));
                   case 161:return emitAsId(DorroNia.RL.singleton,"op_element_of");
                   case 163:return emitAsId(DorroNia.RL.singleton,"op_element_of");
                   case 179:return emitAsId(DorroNia.RL.singleton,"op_deriv_1");
                   case 180:return emitAsId(DorroNia.RL.singleton,"op_deriv_2");
                   case 181:return emitAsId(DorroNia.RL.singleton,"op_deriv_3");
                   case 182:return emitAsId(DorroNia.RL.singleton,"op_deriv_4");
                   case 183:return emitAsId(DorroNia.RL.singleton,"op_deriv_5");
                   case 184:return emitAsId(DorroNia.RL.singleton,"op_deriv_n");
                   // In target 3, tags 201 and 202 become the wrapped numbers 1 and 0.
                   case 201:return emitWrapped("number",((Mpl.Run.Function)emitInt).Call_1<object,object>(1));
                   case 202:return emitWrapped("number",((Mpl.Run.Function)emitInt).Call_1<object,object>(0));
                   default:
                     { if (!labeledId) break;
                       DorroNia.LabeledId id=(DorroNia.LabeledId)token;
                       // The label name is written as an identifier, and eBind combines that
                       // output with a closure built from setFn4, the label field and the value 2.
                       return eBind(emitAsId(DorroNia.RL.singleton,id.Field1),Mpl.Run.Function.closure<object>(setFn4,id.Field2,2));}
                 }
                // Reached only after the inner default breaks, so control continues to the
                // fallback below.
                break;
              // Every target tag other than 0, 1, 3 and 4 lands here and produces XML.
              default:
                switch (tag)
                 { case 0:return emitTaggedInl("ml:str",null,emitString(((DorroNia.STok)token).Field1));
                   case 1:return emitAsId(DorroNia.XML.singleton,Efi.Symbolics.translator_unmangle((string)((DorroNia.Id)token).Field1));
                   // The ITok, BigITok and Float tokens (tags 3, 4 and 5) all go to
                   // emitXMLNumToken as ml:real, so the element name does not tell them apart.
                   case 3:return emitXMLNumToken("ml:real",token);
                   case 4:return emitXMLNumToken("ml:real",token);
                   case 5:return emitXMLNumToken("ml:real",token);
                   // The imaginary unit is nested as ml:imag holding "1" inside ml:complex; the
                   // attribute list is null at both levels.
                   case 10:return emitTaggedInl("ml:complex",null,emitTaggedInl("ml:imag",null,emitString("1")));
                   // Tags 16, 18 and 22 share ml:absval, and tags 20 and 23 share ml:determinant,
                   // so these tokens cannot be told apart in the output.
                   case 16:return emitEmptyTag("ml:absval",null);
                   case 18:return emitEmptyTag("ml:absval",null);
                   case 20:return emitEmptyTag("ml:determinant",null);
                   case 22:return emitEmptyTag("ml:absval",null);
                   case 23:return emitEmptyTag("ml:determinant",null);
                   // Tags 24 and 25 are written as identifiers through the RL target object, even
                   // though this is the XML branch.
                   case 24:return emitAsId(DorroNia.RL.singleton,"norm");
                   case 25:return emitAsId(DorroNia.RL.singleton,"Frobenius");
                   case 41:return emitEmptyTag("ml:vectorSum",null);
                   case 93:return emitEmptyTag("ml:transpose",null);
                   case 114:return emitEmptyTag("ml:conjugate",null);
                   case 115:return emitEmptyTag("ml:plus",null);
                   case 116:return emitEmptyTag("ml:minus",null);
                   case 117:return emitEmptyTag("ml:mult",null);
                   case 118:return emitEmptyTag("ml:div",null);
                   case 119:return emitEmptyTag("ml:pow",null);
                   case 120:return emitEmptyTag("ml:neg",null);
                   case 128:return emitEmptyTag("ml:scale",null);
                   case 129:return emitEmptyTag("ml:polar",null);
                   case 130:return emitEmptyTag("ml:percent",null);
                   case 132:return emitEmptyTag("ml:crossProduct",null);
                   case 133:return emitEmptyTag("ml:lessThan",null);
                   case 134:return emitEmptyTag("ml:greaterThan",null);
                   case 135:return emitEmptyTag("ml:equal",null);
                   case 136:return emitEmptyTag("ml:lessOrEqual",null);
                   case 137:return emitEmptyTag("ml:greaterOrEqual",null);
                   case 138:return emitEmptyTag("ml:notEqual",null);
                   // Relational tags 139..144 reuse the XML output of T_LT..T_NEQ through
                   // recursion, so both families of tokens always give the same markup.
                   case 139:return emitToken(DorroNia.XML.singleton,DorroNia.T_LT.singleton);
                   case 140:return emitToken(DorroNia.XML.singleton,DorroNia.T_GT.singleton);
                   case 141:return emitToken(DorroNia.XML.singleton,DorroNia.T_EQ.singleton);
                   case 142:return emitToken(DorroNia.XML.singleton,DorroNia.T_LTEQ.singleton);
                   case 143:return emitToken(DorroNia.XML.singleton,DorroNia.T_GTEQ.singleton);
                   case 144:return emitToken(DorroNia.XML.singleton,DorroNia.T_NEQ.singleton);
                   case 145:return emitEmptyTag("ml:and",null);
                   case 146:return emitEmptyTag("ml:or",null);
                   case 147:return emitEmptyTag("ml:xor",null);
                   case 148:return emitEmptyTag("ml:not",null);
                   // Tag 161 uses the str_xin identifier. Unlike the other targets, XML has no
                   // case for 163, so that tag goes to the default branch.
                   case 161:return emitAsId(DorroNia.XML.singleton,str_xin);
                   // Tags 168 to 171 recurse with the doublestruck fields, so their output depends
                   // on how those values' own tags are handled in this branch.
                   case 168:return emitToken(DorroNia.XML.singleton,doublestruck_Z);
                   case 169:return emitToken(DorroNia.XML.singleton,doublestruck_Q);
                   case 170:return emitToken(DorroNia.XML.singleton,doublestruck_R);
                   case 171:return emitToken(DorroNia.XML.singleton,doublestruck_C);
                   case 172:return emitAsId(DorroNia.XML.singleton,"root");
                   case 173:return emitAsId(DorroNia.XML.singleton,"root");
                   case 175:return emitEmptyTag("ml:sqrt",null);
                   case 176:return emitEmptyTag("ml:nthRoot",null);
                   // Tags 201 and 202 are emitted as the integer tokens 1 and 0, so they pass
                   // through the ml:real path like any other integer.
                   case 201:return emitToken(DorroNia.XML.singleton,new DorroNia.ITok(1));
                   case 202:return emitToken(DorroNia.XML.singleton,new DorroNia.ITok(0));
                   case 215:return emitEmptyTag("ml:factorial",null);
                   // Tag 275 becomes a labeled identifier with a FUNCTION label; it recurses
                   // because the LabeledId tag falls into the labeled default case.
                   case 275:return emitToken(DorroNia.XML.singleton,new DorroNia.LabeledId(str_dirac,VelriNix.values.make_labels(new Mpl.Run.Cons(VelriNix.FUNCTION.singleton,null),Mpl.Run.True.singleton)));
                   // The error token becomes the identifier mc_error here, unlike the string
                   // mcad_error in targets 0 and 1.
                   case 303:return emitAsId(DorroNia.XML.singleton,"mc_error");
                   // As in target 3, an unlabeled token breaks out to the fallback, and only a
                   // labeled one is cast.
                   default:
                     { if (!labeledId) break;
                       DorroNia.LabeledId id=(DorroNia.LabeledId)token;
                       // When labels_in_symbolics(null) is non-null, the name becomes an ml:id
                       // element with a "labels" attribute from XmlLabelsAttributeValue, passed as
                       // one name/value Cons cell. Otherwise the labels are dropped through
                       // emitAsXMLIdUnlabeled.
                       if (VelriNix.values.labels_in_symbolics(null) != null)
                          {return emitTaggedInl("ml:id",new Mpl.Run.Cons(new object[]{"labels",Efi.LabelUtils.XmlLabelsAttributeValue((utl_mgd.LabelSet)id.Field2)},null),emitString(id.Field1));}
                       else {return emitAsXMLIdUnlabeled(id.Field1);}}
                 }
                // Reached only after the inner default breaks, and control continues to the
                // fallback below.
                break;
            }
         }
        // The fallback starts from the token's text and undoes the hex mangling to get the name
        // that is checked for labels.
        object text=DorroNia.values.from_token(token);
        object name=BrideTro.values.unmangle_hex(text);
        // numeric_labels gives null when the name carries no labels. Otherwise it gives a Just
        // whose Field1 holds the labels.
        object labels=BrideTro.values.numeric_labels(name);
        // Without labels, the raw text is first formatted for the target with to_format and only
        // then unmangled, which is the reverse of the order used to get the name checked above.
        if (labels == null)
           {return emitAsId(language,BrideTro.values.unmangle_hex(to_format(language,text)));}
        // With labels, the token is rebuilt as a LabeledId of the unmangled name and emitToken is
        // called again. For targets 0, 1, 3 and XML, this lands in the labeled default branches.
        return emitToken(language,new DorroNia.LabeledId(name,((MplPrelude.Just)labels).Field1));}}
 }
