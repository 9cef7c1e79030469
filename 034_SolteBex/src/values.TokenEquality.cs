/*
 * Decides whether two tagged token values are equal, returning Mpl.Run.True.singleton or null, or
 * a helper's result for some kinds. A field comparison runs only when both tags match; other pairs
 * fall through to Equals.
 */
namespace SolteBex
{
public partial class values {
	public static object tok_eq(object @as, object by){
		switch (((Mpl.Run.Tag)@as).m_tag){
			case 0:
			{
				if (((Mpl.Run.Tag)by).m_tag == 0){
					return DorroNia.values.stringEqual(((DorroNia.STok)@as).Field1, ((DorroNia.STok)by).Field1);}
				break;
			}
			case 1:
			{
				if (((Mpl.Run.Tag)by).m_tag == 1){
					if (!((DorroNia.Id)@as).Field1.Equals(((DorroNia.Id)by).Field1)){
						return null;}
					return Mpl.Run.True.singleton;}
				break;
			}
			case 2:
			{
				if (((Mpl.Run.Tag)by).m_tag == 2){
					DorroNia.LabeledId left = ((DorroNia.LabeledId)@as);
					DorroNia.LabeledId right = ((DorroNia.LabeledId)by);
					// Field1 must match before unify_labels decides the outcome from both Field2
					// values.
					if (!left.Field1.Equals(right.Field1)){
						return null;}
					return VelriNix.values.unify_labels(left.Field2, right.Field2);}
				break;
			}
			case 3:
			{
				if (((Mpl.Run.Tag)by).m_tag == 3){
					return MplPrelude.values.IsEqual(((DorroNia.ITok)@as).Field1, ((DorroNia.ITok)by).Field1);}
				break;
			}
			case 4:
			{
				if (((Mpl.Run.Tag)by).m_tag == 4){
					return DorroNia.values.stringEqual(((DorroNia.BigITok)@as).Field1, ((DorroNia.BigITok)by).Field1);}
				break;
			}
			case 5:
			{
				if (((Mpl.Run.Tag)by).m_tag == 5){
					return DorroNia.values.stringEqual(((DorroNia.Float)@as).Field1, ((DorroNia.Float)by).Field1);}
				break;
			}
			// Tags 6 to 315 use only the Equals fallback.
			case >= 6 and <= 315:
			{
				break;
			}
			default:
			{
				// Any tag outside 0 to 315 lands here; Field1 is compared only when by has tag
				// 316.
				if (((Mpl.Run.Tag)by).m_tag == 316){
					return MplPrelude.values.IsEqual(((DorroNia.Op)@as).Field1, ((DorroNia.Op)by).Field1);}
				break;
			}
		}

		// Reached on differing tags, e.g. tag 1 against tag 3.
		if (!@as.Equals(by)){
			return null;}
		return Mpl.Run.True.singleton;
	}
}
}
