using Mpl.Run;

namespace SelveBex
{
 public partial class values
  {
   /// <summary>
   /// Returns True.singleton on a match, otherwise null. Source kinds 0, 1, 3 and 4 never match.
   /// </summary>
   public static object gp (object source ,object operand,object expression) {
	   switch(((Tag)source).m_tag) {
	   case 0:
	   case 1:
	   case 3:
	   case 4:
		   return null;
	   }
	   var expressionTag = ((Tag)expression).m_tag;
	   // Only tag 4 (App) or a tag outside 0..17 goes on to the cast below.
	   if (expressionTag >= 0 && expressionTag <= 17 && expressionTag != 4) return null;
	   var app = ((SolteBex.App)expression);
	   var head = app.Field1;
	   var headTag = ((Tag)head).m_tag;
	   if (headTag >= 1 && headTag <= 17) return null;
	   var literal = ((SolteBex.Literal)head);
	   var literalTag = ((Tag)literal.Field1).m_tag;
	   // Tags outside 0..315 also pass every range check here and in gq and count as a match.
	   if (literalTag >= 0 && literalTag <= 315 && literalTag != 118) return null;
	   var operandTag = ((Tag)operand).m_tag;
	   if (operandTag >= 0 && operandTag <= 315 && (operandTag < 115 || operandTag > 117)) return null;
	   return True.singleton;
   }
   public static object gq (object source ,object operand) {
	   var operandTag = ((Tag)operand).m_tag;
	   switch(operandTag) {
	   case 115:
	   case 117:
	   case 145:
	   case 146:
		   return True.singleton;
	   }
	   // Any other tag within 0..315 is rejected.
	   if (operandTag >= 0 && operandTag <= 315) return null;
	   return True.singleton;
   }
    }
}
