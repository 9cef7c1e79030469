using Lorrevex;
using Mpl;

namespace EfiDebug {
public class values {
public static void /* void_marker */ /* values_update_marker */ Update() { /* values_update_decl_marker */
}
public static object /* matrix_mapvector_zipvector */ mc_foldr(object /*lamprop*/ a,
	object /*c2*/ b, object /*lamprop_zip*/ c) {
	// The two-argument form is needed because Call_2 invokes it in the loop.
	var y =  /* lamprop_call_2_marker */ ((DimVal)a).asFunctionN(2, 1);
	int n = ((DimVal)c).Isize;
	object acc = b;
	// Elements are folded from index 0 upward, with the running value as the first argument and
	// the element as the second. A zero-size vector returns the start value b unchanged.
	for (int i = 0; i < n; i++) {
		acc = y.Call_2<object, object, object>(acc, ((DimVal)c).iterator_get(i));
	}
	return acc;
}
public static object /* matrix_mapvec */ mc_update2(object /*mat*/ a,
	object /*i*/ b, object /*j*/ c, object y) {
  return /* setm_relative */ MatVal.mcd_setm_2(a, /* ival_value */ /* asDimlessint_marker */ ((DimVal)b).asDimlessInt(), /* ival_value */ /* asDimlessint_marker */ ((DimVal)c).asDimlessInt(), y);
}
public static object /* matrix_mapvec */ mc_update1(object /*mat*/ a,
	object /*i*/ b, object y) {
  return /* setm_relative */ MatVal.mcd_setm_1(a, /* ival_value */ /* asDimlessint_marker */ ((DimVal)b).asDimlessInt(), y);
}
public static object /* matrix_mapvector_mapexpr1 */ mc_mapvector(object /*lamprop*/ a,
	object /*mat*/ b) {
  return /* matrix_map1_marker */ MatVal.map(/* lamprop_call_1_marker */ ((DimVal)a).asFunctionN(1, 1), /* vecmat_marker */ (DimVal)b);
}
static values() {
values.Update();
}
}
}
