/*
 * Routes statistical worksheet functions to routines in Module1, and computes several sample
 * statistics directly. The two-argument functions test each argument against NumVal and then
 * MatVal. They call one of four Module1 routines chosen by that pairing, or raise an error that
 * names the position of the bad argument. The three- and four-argument functions pass their
 * objects through untouched. mean, hmean and gmean each fold every element of every argument into
 * running sums in one pass, check that dimensions agree, and build one NumVal. kurt calls mean
 * first to get the centre and to validate its arguments, then makes two more passes over the same
 * arguments: one counts samples, the other sums powers of the deviations.
 */
namespace Efi {
    /// <summary>
    /// Entry points for the worksheet statistics functions. Each function either forwards its
    /// arguments unchanged to Module1 or dispatches on whether each argument is a scalar (NumVal)
    /// or a matrix (MatVal).
    /// </summary>
    public partial struct Statistics {
        /// <summary>
        /// Three- and four-argument functions pass their arguments untyped to Module1, which does
        /// its own type checks and dispatch.
        /// </summary>
        public static object Dbeta(object a,object b,object c) {
            return global::Module1.DispatchTernary1(a,b,c);
        }
        public static object Dbinom(object a,object b,object c) {
            // Forwarded as is, like Dbeta. Nothing here looks at the types or count of the values
            // inside a, b or c.
            return global::Module1.DispatchTernary2(a,b,c);
        }
        public static object Dcauchy(object a,object b,object c) {
            return global::Module1.DispatchTernary3(a,b,c);
        }
        /// <summary>
        /// Two-argument distribution functions share one pattern. There are four routines, one for
        /// each scalar/matrix pairing of a and b. A bad second argument is reported at position 2,
        /// and a bad first argument at position 1.
        /// </summary>
        public static object Dchisq(object a,object b) {
            // An as cast gives null instead of throwing when the type does not match or the
            // argument is null, so each failed test falls through to the next one. NumVal is
            // always tried before MatVal, for both positions.
            var _t1=a as Lorrevex.NumVal;
            if (_t1!=null) {
                var x=_t1;
                var _t2=b as Lorrevex.NumVal;
                if (_t2!=null) {
                    // For two scalars, DchisqScalars receives the already cast values, never the
                    // original objects.
                    return Module1.DchisqScalars(x,_t2);
                }
                var _t3=b as Lorrevex.MatVal;
                if (_t3!=null) {
                    return Module1.kf(x,_t3);
                }
                // A first argument that is a scalar but paired with an unsupported second argument
                // is reported against argument 2, not 1.
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            // This is reached when a is not a NumVal, and also when a is null, because null fails
            // every as cast.
            var _t4=a as Lorrevex.MatVal;
            if (_t4!=null) {
                var x=_t4;
                var _t5=b as Lorrevex.NumVal;
                if (_t5!=null) {
                    return Module1.ke(x,_t5);
                }
                var _t6=b as Lorrevex.MatVal;
                if (_t6!=null) {
                    // When both are matrices they are passed on as cast. Nothing in this method
                    // compares their sizes or shapes.
                    return Module1.DchisqVectors(x,_t6);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            // A first argument that is null, or is neither a NumVal nor a MatVal, ends at this
            // position 1 error.
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            // Reached only if Raise returns. It satisfies the compiler's need for a return on
            // every path.
            return null;
        }
        /// <summary>
        /// Same dispatch as Dchisq. Only the four target routines change, and the scalar-scalar and
        /// matrix-matrix cases go to the Dexp-named routines.
        /// </summary>
        public static object Dexp(object a,object b) {
            var _t7=a as Lorrevex.NumVal;
            if (_t7!=null) {
                var x=_t7;
                var _t8=b as Lorrevex.NumVal;
                if (_t8!=null) {
                    return Module1.DexpScalars(x,_t8);
                }
                var _t9=b as Lorrevex.MatVal;
                if (_t9!=null) {
                    return Module1.kh(x,_t9);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t10=a as Lorrevex.MatVal;
            if (_t10!=null) {
                var x=_t10;
                var _t11=b as Lorrevex.NumVal;
                if (_t11!=null) {
                    return Module1.kg(x,_t11);
                }
                var _t12=b as Lorrevex.MatVal;
                if (_t12!=null) {
                    return Module1.DexpVectors(x,_t12);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            // A null first argument reaches this error, as in every two-argument function in this
            // struct.
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object DF(object a,object b,object c) {
            // A three-argument form placed between the two-argument D functions. It forwards
            // untyped, with no checks of its own.
            return global::Module1.DispatchTernary4(a,b,c);
        }
        /// <summary>
        /// Same pattern as Dchisq. A scalar with a scalar goes to DgammaScalars, and two matrices
        /// go to DgammaVectors.
        /// </summary>
        public static object Dgamma(object a,object b) {
            var _t13=a as Lorrevex.NumVal;
            if (_t13!=null) {
                var x=_t13;
                var _t14=b as Lorrevex.NumVal;
                if (_t14!=null) {
                    return Module1.DgammaScalars(x,_t14);
                }
                var _t15=b as Lorrevex.MatVal;
                if (_t15!=null) {
                    return Module1.kj(x,_t15);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t16=a as Lorrevex.MatVal;
            if (_t16!=null) {
                var x=_t16;
                var _t17=b as Lorrevex.NumVal;
                if (_t17!=null) {
                    return Module1.ki(x,_t17);
                }
                var _t18=b as Lorrevex.MatVal;
                if (_t18!=null) {
                    return Module1.DgammaVectors(x,_t18);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same pattern again. If b is a string or another type while a is valid, the error names
        /// position 2, and the routines named for mixed pairings are not called.
        /// </summary>
        public static object Dgeom(object a,object b) {
            var _t19=a as Lorrevex.NumVal;
            if (_t19!=null) {
                var x=_t19;
                var _t20=b as Lorrevex.NumVal;
                if (_t20!=null) {
                    return Module1.DgeomScalars(x,_t20);
                }
                var _t21=b as Lorrevex.MatVal;
                if (_t21!=null) {
                    return Module1.kl(x,_t21);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t22=a as Lorrevex.MatVal;
            if (_t22!=null) {
                var x=_t22;
                var _t23=b as Lorrevex.NumVal;
                if (_t23!=null) {
                    return Module1.kk(x,_t23);
                }
                var _t24=b as Lorrevex.MatVal;
                if (_t24!=null) {
                    return Module1.DgeomVectors(x,_t24);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Dhypergeom(object a,object b,object c,object d) {
            // The only four-argument D form. All four objects go to DispatchQuaternary with no
            // type tests here.
            return global::Module1.DispatchQuaternary(a,b,c,d);
        }
        public static object Dlnorm(object a,object b,object c) {
            return global::Module1.DispatchTernary5(a,b,c);
        }
        public static object Dlogis(object a,object b,object c) {
            return global::Module1.DispatchTernary6(a,b,c);
        }
        public static object Dnbinom(object a,object b,object c) {
            return global::Module1.DispatchTernary7(a,b,c);
        }
        public static object Dnorm(object a,object b,object c) {
            // Unlike the Dbeta group, this forwards to the ElementwiseFunction series. The
            // arguments are still plain objects, and this method checks nothing.
            return global::Module1.ElementwiseFunction1(a,b,c);
        }
        /// <summary>
        /// Same four-way dispatch as Dchisq. Only the target routines differ.
        /// </summary>
        public static object Dpois(object a,object b) {
            var _t25=a as Lorrevex.NumVal;
            if (_t25!=null) {
                var x=_t25;
                var _t26=b as Lorrevex.NumVal;
                if (_t26!=null) {
                    return Module1.DpoisScalars(x,_t26);
                }
                var _t27=b as Lorrevex.MatVal;
                if (_t27!=null) {
                    return Module1.kn(x,_t27);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t28=a as Lorrevex.MatVal;
            if (_t28!=null) {
                var x=_t28;
                var _t29=b as Lorrevex.NumVal;
                if (_t29!=null) {
                    return Module1.km(x,_t29);
                }
                var _t30=b as Lorrevex.MatVal;
                if (_t30!=null) {
                    return Module1.DpoisVectors(x,_t30);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same pattern as Dchisq, with the scalar-scalar and matrix-matrix cases sent to DtScalars
        /// and DtVectors.
        /// </summary>
        public static object Dt(object a,object b) {
            var _t31=a as Lorrevex.NumVal;
            if (_t31!=null) {
                var x=_t31;
                var _t32=b as Lorrevex.NumVal;
                if (_t32!=null) {
                    return Module1.DtScalars(x,_t32);
                }
                var _t33=b as Lorrevex.MatVal;
                if (_t33!=null) {
                    return Module1.kp(x,_t33);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t34=a as Lorrevex.MatVal;
            if (_t34!=null) {
                var x=_t34;
                var _t35=b as Lorrevex.NumVal;
                if (_t35!=null) {
                    return Module1.ko(x,_t35);
                }
                var _t36=b as Lorrevex.MatVal;
                if (_t36!=null) {
                    return Module1.DtVectors(x,_t36);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Dunif(object a,object b,object c) {
            // Forwards untyped to ElementwiseFunction2. Any validation of a, b or c is up to that
            // routine.
            return global::Module1.ElementwiseFunction2(a,b,c);
        }
        /// <summary>
        /// Same pattern as Dchisq. This is the last two-argument D form.
        /// </summary>
        public static object Dweibull(object a,object b) {
            var _t37=a as Lorrevex.NumVal;
            if (_t37!=null) {
                var x=_t37;
                var _t38=b as Lorrevex.NumVal;
                if (_t38!=null) {
                    return Module1.DweibullScalars(x,_t38);
                }
                var _t39=b as Lorrevex.MatVal;
                if (_t39!=null) {
                    return Module1.kr(x,_t39);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t40=a as Lorrevex.MatVal;
            if (_t40!=null) {
                var x=_t40;
                var _t41=b as Lorrevex.NumVal;
                if (_t41!=null) {
                    return Module1.kq(x,_t41);
                }
                var _t42=b as Lorrevex.MatVal;
                if (_t42!=null) {
                    return Module1.DweibullVectors(x,_t42);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Pbeta(object a,object b,object c) {
            // The three-argument P forms use the ElementwiseFunction series, numbered in the order
            // the methods appear.
            return global::Module1.ElementwiseFunction3(a,b,c);
        }
        public static object Pbinom(object a,object b,object c) {
            return global::Module1.ElementwiseFunction4(a,b,c);
        }
        public static object Pcauchy(object a,object b,object c) {
            return global::Module1.ElementwiseFunction5(a,b,c);
        }
        /// <summary>
        /// Same dispatch as Dchisq. A bad b is reported at 2 whether a was a scalar or a matrix.
        /// </summary>
        public static object Pchisq(object a,object b) {
            var _t43=a as Lorrevex.NumVal;
            if (_t43!=null) {
                var x=_t43;
                var _t44=b as Lorrevex.NumVal;
                if (_t44!=null) {
                    return Module1.PchisqScalars(x,_t44);
                }
                var _t45=b as Lorrevex.MatVal;
                if (_t45!=null) {
                    return Module1.kt(x,_t45);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t46=a as Lorrevex.MatVal;
            if (_t46!=null) {
                var x=_t46;
                var _t47=b as Lorrevex.NumVal;
                if (_t47!=null) {
                    return Module1.ks(x,_t47);
                }
                var _t48=b as Lorrevex.MatVal;
                if (_t48!=null) {
                    return Module1.PchisqVectors(x,_t48);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same pattern as Dchisq, with the scalar-scalar and matrix-matrix cases going to
        /// PexpScalars and PexpVectors.
        /// </summary>
        public static object Pexp(object a,object b) {
            var _t49=a as Lorrevex.NumVal;
            if (_t49!=null) {
                var x=_t49;
                var _t50=b as Lorrevex.NumVal;
                if (_t50!=null) {
                    return Module1.PexpScalars(x,_t50);
                }
                var _t51=b as Lorrevex.MatVal;
                if (_t51!=null) {
                    return Module1.kv(x,_t51);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t52=a as Lorrevex.MatVal;
            if (_t52!=null) {
                var x=_t52;
                var _t53=b as Lorrevex.NumVal;
                if (_t53!=null) {
                    return Module1.ku(x,_t53);
                }
                var _t54=b as Lorrevex.MatVal;
                if (_t54!=null) {
                    return Module1.PexpVectors(x,_t54);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object PF(object a,object b,object c) {
            return global::Module1.ElementwiseFunction6(a,b,c);
        }
        /// <summary>
        /// Same pattern as Dchisq. The matrix-matrix case goes to PgammaVectors, and no size check
        /// is made here.
        /// </summary>
        public static object Pgamma(object a,object b) {
            var _t55=a as Lorrevex.NumVal;
            if (_t55!=null) {
                var x=_t55;
                var _t56=b as Lorrevex.NumVal;
                if (_t56!=null) {
                    return Module1.PgammaScalars(x,_t56);
                }
                var _t57=b as Lorrevex.MatVal;
                if (_t57!=null) {
                    return Module1.kx(x,_t57);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t58=a as Lorrevex.MatVal;
            if (_t58!=null) {
                var x=_t58;
                var _t59=b as Lorrevex.NumVal;
                if (_t59!=null) {
                    return Module1.kw(x,_t59);
                }
                var _t60=b as Lorrevex.MatVal;
                if (_t60!=null) {
                    return Module1.PgammaVectors(x,_t60);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same four-way dispatch. A null b with a valid a is reported at position 2.
        /// </summary>
        public static object Pgeom(object a,object b) {
            var _t61=a as Lorrevex.NumVal;
            if (_t61!=null) {
                var x=_t61;
                var _t62=b as Lorrevex.NumVal;
                if (_t62!=null) {
                    return Module1.PgeomScalars(x,_t62);
                }
                var _t63=b as Lorrevex.MatVal;
                if (_t63!=null) {
                    return Module1.kz(x,_t63);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t64=a as Lorrevex.MatVal;
            if (_t64!=null) {
                var x=_t64;
                var _t65=b as Lorrevex.NumVal;
                if (_t65!=null) {
                    return Module1.ky(x,_t65);
                }
                var _t66=b as Lorrevex.MatVal;
                if (_t66!=null) {
                    return Module1.PgeomVectors(x,_t66);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Phypergeom(object a,object b,object c,object d) {
            // The four-argument P form goes to ScalarParametersFunction instead of the
            // ElementwiseFunction series. All four objects are passed untyped.
            return global::Module1.ScalarParametersFunction(a,b,c,d);
        }
        public static object Plnorm(object a,object b,object c) {
            return global::Module1.ElementwiseFunction7(a,b,c);
        }
        public static object Plogis(object a,object b,object c) {
            return global::Module1.ElementwiseFunction8(a,b,c);
        }
        public static object Pnbinom(object a,object b,object c) {
            return global::Module1.ElementwiseFunction9(a,b,c);
        }
        public static object Pnorm(object a,object b,object c) {
            return global::Module1.ElementwiseFunction10(a,b,c);
        }
        /// <summary>
        /// Same pattern as Dchisq, with PpoisScalars and PpoisVectors for the matched pairings.
        /// </summary>
        public static object Ppois(object a,object b) {
            var _t67=a as Lorrevex.NumVal;
            if (_t67!=null) {
                var x=_t67;
                var _t68=b as Lorrevex.NumVal;
                if (_t68!=null) {
                    return Module1.PpoisScalars(x,_t68);
                }
                var _t69=b as Lorrevex.MatVal;
                if (_t69!=null) {
                    return Module1.lb(x,_t69);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t70=a as Lorrevex.MatVal;
            if (_t70!=null) {
                var x=_t70;
                var _t71=b as Lorrevex.NumVal;
                if (_t71!=null) {
                    return Module1.la(x,_t71);
                }
                var _t72=b as Lorrevex.MatVal;
                if (_t72!=null) {
                    return Module1.PpoisVectors(x,_t72);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same dispatch. Here the scalar-matrix pairing goes to PtScalarVectorChecked, but the
        /// matrix-scalar pairing goes to lc.
        /// </summary>
        public static object Pt(object a,object b) {
            var _t73=a as Lorrevex.NumVal;
            if (_t73!=null) {
                var x=_t73;
                var _t74=b as Lorrevex.NumVal;
                if (_t74!=null) {
                    return Module1.PtScalars(x,_t74);
                }
                var _t75=b as Lorrevex.MatVal;
                if (_t75!=null) {
                    // The scalar-matrix target is named with a Checked suffix. This method passes
                    // x and _t75 to it unchanged.
                    return Module1.PtScalarVectorChecked(x,_t75);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t76=a as Lorrevex.MatVal;
            if (_t76!=null) {
                var x=_t76;
                var _t77=b as Lorrevex.NumVal;
                if (_t77!=null) {
                    return Module1.lc(x,_t77);
                }
                var _t78=b as Lorrevex.MatVal;
                if (_t78!=null) {
                    return Module1.PtVectors(x,_t78);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Punif(object a,object b,object c) {
            return global::Module1.ElementwiseFunction11(a,b,c);
        }
        /// <summary>
        /// All four targets for this function have descriptive names. The mixed pairings go to the
        /// ScalarVectorChecked and VectorScalarChecked routines.
        /// </summary>
        public static object Pweibull(object a,object b) {
            var _t79=a as Lorrevex.NumVal;
            if (_t79!=null) {
                var x=_t79;
                var _t80=b as Lorrevex.NumVal;
                if (_t80!=null) {
                    return Module1.PweibullScalars(x,_t80);
                }
                var _t81=b as Lorrevex.MatVal;
                if (_t81!=null) {
                    return Module1.PweibullScalarVectorChecked(x,_t81);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t82=a as Lorrevex.MatVal;
            if (_t82!=null) {
                var x=_t82;
                var _t83=b as Lorrevex.NumVal;
                if (_t83!=null) {
                    return Module1.PweibullVectorScalarChecked(x,_t83);
                }
                var _t84=b as Lorrevex.MatVal;
                if (_t84!=null) {
                    return Module1.PweibullVectors(x,_t84);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Qbeta(object a,object b,object c) {
            // The three-argument Q forms forward untyped, just as the P and D forms do. Nothing
            // here inspects a, b or c.
            return global::Module1.ju(a,b,c);
        }
        public static object Qbinom(object a,object b,object c) {
            return global::Module1.jv(a,b,c);
        }
        public static object Qcauchy(object a,object b,object c) {
            return global::Module1.jw(a,b,c);
        }
        /// <summary>
        /// Same pattern as Dchisq. Both mixed pairings go to routines named Checked: scalar-matrix
        /// to QchisqScalarVectorChecked, matrix-scalar to QchisqVectorScalarChecked.
        /// </summary>
        public static object Qchisq(object a,object b) {
            var _t85=a as Lorrevex.NumVal;
            if (_t85!=null) {
                var x=_t85;
                var _t86=b as Lorrevex.NumVal;
                if (_t86!=null) {
                    return Module1.QchisqScalars(x,_t86);
                }
                var _t87=b as Lorrevex.MatVal;
                if (_t87!=null) {
                    return Module1.QchisqScalarVectorChecked(x,_t87);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t88=a as Lorrevex.MatVal;
            if (_t88!=null) {
                var x=_t88;
                var _t89=b as Lorrevex.NumVal;
                if (_t89!=null) {
                    return Module1.QchisqVectorScalarChecked(x,_t89);
                }
                var _t90=b as Lorrevex.MatVal;
                if (_t90!=null) {
                    return Module1.QchisqVectors(x,_t90);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same pattern as Qchisq, with each of the four pairings sent to a Qexp-named routine.
        /// </summary>
        public static object Qexp(object a,object b) {
            var _t91=a as Lorrevex.NumVal;
            if (_t91!=null) {
                var x=_t91;
                var _t92=b as Lorrevex.NumVal;
                if (_t92!=null) {
                    return Module1.QexpScalars(x,_t92);
                }
                var _t93=b as Lorrevex.MatVal;
                if (_t93!=null) {
                    return Module1.QexpScalarVectorChecked(x,_t93);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t94=a as Lorrevex.MatVal;
            if (_t94!=null) {
                var x=_t94;
                var _t95=b as Lorrevex.NumVal;
                if (_t95!=null) {
                    return Module1.QexpVectorScalarChecked(x,_t95);
                }
                var _t96=b as Lorrevex.MatVal;
                if (_t96!=null) {
                    return Module1.QexpVectors(x,_t96);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object QF(object a,object b,object c) {
            // Forwarded untyped, like the other three-argument forms.
            return global::Module1.jx(a,b,c);
        }
        /// <summary>
        /// Same four-way dispatch as Qchisq, with the targets named for Qgamma.
        /// </summary>
        public static object Qgamma(object a,object b) {
            var _t97=a as Lorrevex.NumVal;
            if (_t97!=null) {
                var x=_t97;
                var _t98=b as Lorrevex.NumVal;
                if (_t98!=null) {
                    return Module1.QgammaScalars(x,_t98);
                }
                var _t99=b as Lorrevex.MatVal;
                if (_t99!=null) {
                    return Module1.QgammaScalarVectorChecked(x,_t99);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t100=a as Lorrevex.MatVal;
            if (_t100!=null) {
                var x=_t100;
                var _t101=b as Lorrevex.NumVal;
                if (_t101!=null) {
                    return Module1.QgammaVectorScalarChecked(x,_t101);
                }
                var _t102=b as Lorrevex.MatVal;
                if (_t102!=null) {
                    return Module1.QgammaVectors(x,_t102);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same pattern as Qchisq. An unsupported b with a scalar a raises at position 2.
        /// </summary>
        public static object Qgeom(object a,object b) {
            var _t103=a as Lorrevex.NumVal;
            if (_t103!=null) {
                var x=_t103;
                var _t104=b as Lorrevex.NumVal;
                if (_t104!=null) {
                    return Module1.QgeomScalars(x,_t104);
                }
                var _t105=b as Lorrevex.MatVal;
                if (_t105!=null) {
                    return Module1.QgeomScalarVectorChecked(x,_t105);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t106=a as Lorrevex.MatVal;
            if (_t106!=null) {
                var x=_t106;
                var _t107=b as Lorrevex.NumVal;
                if (_t107!=null) {
                    return Module1.QgeomVectorScalarChecked(x,_t107);
                }
                var _t108=b as Lorrevex.MatVal;
                if (_t108!=null) {
                    return Module1.QgeomVectors(x,_t108);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Qhypergeom(object a,object b,object c,object d) {
            // The four-argument Q form forwards all four objects untouched.
            return global::Module1.jy(a,b,c,d);
        }
        public static object Qlnorm(object a,object b,object c) {
            return global::Module1.jz(a,b,c);
        }
        public static object Qlogis(object a,object b,object c) {
            return global::Module1.ka(a,b,c);
        }
        public static object Qnbinom(object a,object b,object c) {
            return global::Module1.kb(a,b,c);
        }
        public static object Qnorm(object a,object b,object c) {
            return global::Module1.kc(a,b,c);
        }
        /// <summary>
        /// Same pattern as Qchisq, with the targets named for Qpois.
        /// </summary>
        public static object Qpois(object a,object b) {
            var _t109=a as Lorrevex.NumVal;
            if (_t109!=null) {
                var x=_t109;
                var _t110=b as Lorrevex.NumVal;
                if (_t110!=null) {
                    return Module1.QpoisScalars(x,_t110);
                }
                var _t111=b as Lorrevex.MatVal;
                if (_t111!=null) {
                    return Module1.QpoisScalarVectorChecked(x,_t111);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t112=a as Lorrevex.MatVal;
            if (_t112!=null) {
                var x=_t112;
                var _t113=b as Lorrevex.NumVal;
                if (_t113!=null) {
                    return Module1.QpoisVectorScalarChecked(x,_t113);
                }
                var _t114=b as Lorrevex.MatVal;
                if (_t114!=null) {
                    return Module1.QpoisVectors(x,_t114);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Same four-way dispatch. Both mixed pairings go to the Qt routines with the Checked
        /// suffix.
        /// </summary>
        public static object Qt(object a,object b) {
            var _t115=a as Lorrevex.NumVal;
            if (_t115!=null) {
                var x=_t115;
                var _t116=b as Lorrevex.NumVal;
                if (_t116!=null) {
                    return Module1.QtScalars(x,_t116);
                }
                var _t117=b as Lorrevex.MatVal;
                if (_t117!=null) {
                    return Module1.QtScalarVectorChecked(x,_t117);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t118=a as Lorrevex.MatVal;
            if (_t118!=null) {
                var x=_t118;
                var _t119=b as Lorrevex.NumVal;
                if (_t119!=null) {
                    return Module1.QtVectorScalarChecked(x,_t119);
                }
                var _t120=b as Lorrevex.MatVal;
                if (_t120!=null) {
                    return Module1.QtVectors(x,_t120);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        public static object Qunif(object a,object b,object c) {
            // Forwarded untyped. This is the last of the three-argument forms.
            return global::Module1.kd(a,b,c);
        }
        /// <summary>
        /// Same pattern as Qchisq. This is the last two-argument function.
        /// </summary>
        public static object Qweibull(object a,object b) {
            var _t121=a as Lorrevex.NumVal;
            if (_t121!=null) {
                var x=_t121;
                var _t122=b as Lorrevex.NumVal;
                if (_t122!=null) {
                    return Module1.QweibullScalars(x,_t122);
                }
                var _t123=b as Lorrevex.MatVal;
                if (_t123!=null) {
                    return Module1.QweibullScalarVectorChecked(x,_t123);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            var _t124=a as Lorrevex.MatVal;
            if (_t124!=null) {
                var x=_t124;
                var _t125=b as Lorrevex.NumVal;
                if (_t125!=null) {
                    return Module1.QweibullVectorScalarChecked(x,_t125);
                }
                var _t126=b as Lorrevex.MatVal;
                if (_t126!=null) {
                    return Module1.QweibullVectors(x,_t126);
                }
                Mpl.Run.AppException.Raise("must be a scalar or a vector",2);
            }
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// A scalar argument goes to RandScalar. A matrix is accepted only as a single-column vector, and a
        /// row or a wider matrix is rejected before RandVector is called.
        /// </summary>
        public static object rand(object a) {
            // A scalar is tested first, so a NumVal never reaches the column check below.
            var _t127=a as Lorrevex.NumVal;
            if (_t127!=null) {
                var x=_t127;
                return Module1.RandScalar(x);
            }
            var _t128=a as Lorrevex.MatVal;
            if (_t128!=null) {
                var x=_t128;
                // The column count is read through x.Data. For example, a 3x1 matrix has m_cols 1
                // and passes, while a 1x3 row has m_cols 3 and raises at position 1.
                if (x.Data.m_cols!=1) {
                    Mpl.Run.AppException.Raise("must be vector",1);
                }
                // Only the column count is tested. The row count goes to RandVector as it stands.
                return Module1.RandVector(x);
            }
            // A null argument also ends here, because it fails both casts.
            Mpl.Run.AppException.Raise("must be a scalar or a vector",1);
            return null;
        }
        /// <summary>
        /// Var and var share var_imp and differ only in the flag value passed, 0 here and 1 in var.
        /// </summary>
        public static object Var(object[] a) {
            // a is passed to var_imp as the whole array, so that routine sees every argument and
            // their count.
            return global::Module1.var_imp(a,0);
        }
        public static object var(object[] a) {
            return global::Module1.var_imp(a,(SP)1);
        }
        /// <summary>
        /// Arithmetic mean of every element across all arguments, real and imaginary parts averaged
        /// separately. With no arguments n stays 0 and both parts come out NaN from 0/0.
        /// </summary>
        public static object mean(object[] a) {
            // n counts elements, rs sums real parts and ntot sums imaginary parts. d starts null
            // and is passed to Dim.Eq with each argument's dimension in turn.
            int n=0;
            double rs=0.0;
            double ntot=0.0;
            Lorrevex.Dim d=null;
            for (int j=0;j<a.Length;j++) {
                var _t0=a[j];
                // Matrices are tested first, and a match ends the iteration with continue, so an
                // argument is never counted twice.
                var mx=_t0 as Lorrevex.MatVal;
                if (mx!=null) {
                    var x=mx;
                    // Matrices holding nested values are rejected with the position of the
                    // offending argument.
                    if (x.HasPtrs) {
                        // The nesting test applies only to matrices. Scalar arguments have nothing
                        // to check here.
                        Mpl.Run.AppException.Raise("may not be nested",(uint)(j+1));
                    }
                    // Units must agree across arguments. The shared dimension is carried onto the
                    // result.
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    // An empty matrix adds nothing to rs or ntot and 0 to n. A call with only
                    // empty matrices therefore divides 0 by 0, like a call with no arguments.
                    int rows=x.Rows;
                    int cols=x.Cols;
                    for (int i=0;i<rows;i++) {
                        for (int k=0;k<cols;k++) {
                            rs += x.get_real(i,k);
                        }
                    }
                    // Imaginary sums are only taken when the matrix has an imaginary part, so a
                    // real matrix adds nothing to ntot.
                    if (x.HasImag) {
                        for (int i=0;i<rows;i++) {
                            for (int k=0;k<cols;k++) {
                                ntot += x.get_imag(i,k);
                            }
                        }
                    }
                    // Each element counts as one sample, so a 2x3 matrix weighs as six scalars.
                    n += (rows*cols);
                    continue;
                }
                var _t1=a[j];
                var nx=_t1 as Lorrevex.NumVal;
                if (nx!=null) {
                    var x=nx;
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    // A scalar adds both its real and imaginary parts, zero or not, and counts as
                    // one element. For the arguments 1+2i and 3 the result is (4+2i)/2 = 2+1i.
                    rs = x.Data.rp + rs;
                    ntot = x.Data.ip + ntot;
                    n++;

                    continue;
                }
                // Any other type, including a null entry, raises with its one-based position. For
                // example, a bad third argument is reported as 3.
                Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(j+1));
            }
            // For example, the arguments 1 and a matrix [2;3] give (1+2+3)/3 = 2.
            return new Lorrevex.NumVal(((rs)/n),((ntot)/n),d);
        }
        /// <summary>
        /// Harmonic mean: n divided by the sum of reciprocals. Only real, strictly positive values
        /// are accepted, so no reciprocal divides by zero. For 1, 2 and 4 the result is 3/1.75,
        /// about 1.714.
        /// </summary>
        public static object hmean(object[] a) {
            // Here ntot sums reciprocals, not imaginary parts as it does in mean.
            int n=0;
            double ntot=0.0;
            Lorrevex.Dim d=null;
            for (int j=0;j<a.Length;j++) {
                var m=a[j];
                var mx=m as Lorrevex.MatVal;
                if (mx!=null) {
                    var x=mx;
                    // Complex matrices are rejected before m_rarr is read directly.
                    x.assertRealMatrix((uint)(j+1));
                    // Realness is checked first, then units, and element values only after that.
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    int rows=x.Rows;
                    int cols=x.Cols;
                    // The outer loop runs over columns to match the column-major layout, where the
                    // index is Anr*column + m_offset + row.
                    for (int i=0;i<cols;i++) {
                        for (int k=0;k<rows;k++) {
                            // A worked index: with Anr 4 and m_offset 1, column 2 row 0 reads
                            // m_rarr[4*2+1+0], which is m_rarr[9].
                            double num=x.m_rarr[x.Anr*i+x.m_offset+k];
                            if (num<=0.0) {
                                Mpl.Run.AppException.Raise("must be positive",(uint)(j+1));
                            }
                            // Each accepted element adds one reciprocal and 1 to n. A 2x2 matrix
                            // therefore adds four terms and 4 to n.
                            ntot = 1.0/((double)(num)) + ntot;
                            n++;
                        }
                    }
                    continue;
                }
                var nx=m as Lorrevex.NumVal;
                if (nx!=null) {
                    var x=nx;
                    // Units are compared before the value tests, as in the matrix branch.
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    var sd=x.Data;
                    // A scalar with any imaginary part is rejected, the same rule assertRealMatrix
                    // applies to matrices.
                    if (sd.ip!=0.0) {
                        Mpl.Run.AppException.Raise("must be real",(uint)(j+1));
                    }
                    if (sd.rp <= 0.0) {
                        Mpl.Run.AppException.Raise("must be positive",(uint)(j+1));
                    }
                    // Only a real, strictly positive scalar reaches this point, so 1.0/sd.rp is
                    // finite.
                    ntot = 1.0/sd.rp + ntot;
                    n++;

                    continue;
                }
                // A null entry, or any type other than a scalar or a matrix, is reported with its
                // one-based position.
                Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(j+1));
            }
            // The imaginary part is always zero, because complex inputs never get this far. With
            // no arguments the result is 0/0, which is NaN.
            return new Lorrevex.NumVal(n/((double)(ntot)),0.0,d);
        }
        /// <summary>
        /// Geometric mean, computed as exp of the mean logarithm so that long products cannot
        /// overflow. For 1 and 4 it gives exp((0+ln 4)/2) = 2.
        /// </summary>
        public static object gmean(object[] a) {
            // rs sums natural logarithms, not raw values, so one large element cannot push a
            // running product past the range of double.
            int n=0;
            double rs=0.0;
            Lorrevex.Dim d=null;
            for (int j=0;j<a.Length;j++) {
                var m=a[j];
                var mx=m as Lorrevex.MatVal;
                if (mx!=null) {
                    var x=mx;
                    // As in hmean, realness is checked before units, and units before element
                    // values.
                    x.assertRealMatrix((uint)(j+1));
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    int rows=x.Rows;
                    int cols=x.Cols;
                    for (int i=0;i<cols;i++) {
                        for (int k=0;k<rows;k++) {
                            double num=x.m_rarr[x.Anr*i+x.m_offset+k];
                            // Log needs positive input, so zero and negative elements are rejected
                            // with the argument position.
                            if (num<=0.0) {
                                Mpl.Run.AppException.Raise("must be positive",(uint)(j+1));
                            }
                            // Summing logs takes the place of multiplying. For 2 and 8, rs is ln 2
                            // + ln 8 = ln 16, and exp(ln 16 / 2) is 4.
                            rs = System.Math.Log(num) + rs;
                            n++;
                        }
                    }
                    continue;
                }
                var nx=m as Lorrevex.NumVal;
                if (nx!=null) {
                    var x=nx;
                    d=Lorrevex.Dim.Eq(d,x.m_dim,(uint)(j+1));
                    var sd=x.Data;
                    // A complex scalar is rejected because only its real part would go into the
                    // logarithm.
                    if (sd.ip!=0.0) {
                        Mpl.Run.AppException.Raise("must be real",(uint)(j+1));
                    }
                    if (sd.rp <= 0.0) {
                        Mpl.Run.AppException.Raise("must be positive",(uint)(j+1));
                    }
                    // Each scalar adds one log and 1 to n, so a scalar and a 1x1 matrix holding
                    // the same value contribute equally.
                    rs = System.Math.Log(sd.rp) + rs;
                    n++;

                    continue;
                }
                // A null entry, or any other type, raises with its one-based position.
                Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(j+1));
            }
            // The result is real. With no arguments rs/n is 0/0 and Exp gives NaN.
            return new Lorrevex.NumVal(System.Math.Exp(rs/(n)),0.0,d);
        }
        /// <summary>
        /// Excess kurtosis with the small-sample correction. The result is complex: the real part
        /// comes from the real parts of the fourth powers of the deviations, and the imaginary part
        /// from their imaginary parts.
        /// </summary>
        public static object kurt(object[] a) {
            // n is counted again here because mean returns only the averaged value, not the sample
            // count.
            int n=0;
            Lorrevex.Dim d=null;
            // mean runs first, so it rejects any argument that is neither a scalar nor a matrix,
            // and it also checks units. That is why the loops below need no fallback error for
            // other types.
            var meanexpr=mean(a);
            // The cast to NumVal matches mean's single return path, which always builds a NumVal.
            double rp=((Lorrevex.NumVal)meanexpr).Data.rp;
            double ip=((Lorrevex.NumVal)meanexpr).Data.ip;
            for (int j=0;j<a.Length;j++) {
                // A matrix is tested first, and everything else is counted as one sample.
                var mx=a[j] as Lorrevex.MatVal;
                if (mx!=null) {
                    var x=mx;
                    // Nested matrices are rejected here, before any element is read through m_rarr
                    // or m_iarr.
                    if (!(x.IsUniform)) {
                        Mpl.Run.AppException.Raise("may not be nested",(uint)(j+1));
                    }
                    // A scalar counts as one sample and a matrix as rows times cols, matching the
                    // count used in mean.
                    n += (x.Rows*x.Cols);
                } else {
                    n++;
                }
                // Every argument must carry the same dimension. A mismatch is reported against its
                // one-based position.
                d=Lorrevex.Dim.Eq(d,((Lorrevex.DimVal)a[j]).m_dim,(uint)(j+1));
            }
            // The correction terms below divide by n-1, n-2 and n-3. With three points n3 would be
            // zero, so at least four elements are required over all arguments together.
            if (n<4) {
                // The error names position 1 whichever arguments were small, because the count is
                // taken over all of them together.
                Mpl.Run.AppException.Raise("not enough sample points",1);
            }
            // d2 sums the squared moduli of the deviations, and d4 and a3t sum the real and
            // imaginary parts of their fourth powers. ntot and nn sum the real and imaginary
            // deviations.
            double ntot=0.0;
            double nn=0.0;
            double a3t=0.0;
            double d2=0.0;
            double d4=0.0;
            // The second pass only visits scalars and matrices. Other types were already rejected
            // by mean.
            for (int i=0;i<a.Length;i++) {
                var _t2=a[i];
                var nx=_t2 as Lorrevex.NumVal;
                if (nx!=null) {
                    var x=nx;
                    // Deviations are taken from the mean computed above, not from zero.
                    var re=(x.Data.rp-rp);
                    // ntot and nn hold the summed real and imaginary deviations. They should be
                    // near zero, but they still feed the variance correction, which reduces
                    // rounding drift.
                    ntot = re + ntot;
                    var re2=re*re;
                    d2 = re2 + d2;
                    double im=x.Data.ip;
                    // The complex branch runs only when this scalar or the mean has an imaginary
                    // part. Otherwise re2 stays re*re for the fourth-power step.
                    if (im!=0.0 || ip!=0.0) {
                        // For a deviation z = re + i*im2, z squared has real part re2 - im4 and
                        // imaginary part 2*re*im2. In what follows, re2 is reused to hold that
                        // real part.
                        double im2=im-ip;
                        nn = im2 + nn;
                        double im4=im2*im2;
                        d2 = im4 + d2;
                        // Worked case for the deviation 1+1i: re is 1, im2 is 1, re2 becomes 0,
                        // and a3re is 2. d4 drops by 4 and then gains 0, giving -4, which is
                        // (1+i)^4.
                        re2=(re2-im4);
                        var a3re=(re*(2.0)*im2);
                        // The real part of z^4 is (re2-im4)^2 - (2*re*im2)^2. The subtraction here
                        // and the addition after the branch together build that value.
                        d4 = (d4-(a3re*a3re));
                        // The imaginary part of z^4 is 2*(re2-im4)*(2*re*im2), summed into a3t.
                        a3t = (re2*(2.0)*a3re + a3t);
                    }
                    // For a purely real deviation, re2 is still re*re, so this adds re^4.
                    d4 = re2*re2 + d4;
                    continue;
                }
                var _t3=a[i] as Lorrevex.MatVal;
                if (_t3!=null) {
                    var x=_t3;
                    // A matrix with no imaginary array is treated as real, and its deviations skip
                    // the complex terms unless the mean is complex.
                    bool hasImag=(x.m_iarr!=null);
                    int cols=x.Cols;
                    int rows=x.Rows;
                    for (int i1=0;i1<cols;i1++) {
                        for (int i2=0;i2<rows;i2++) {
                            // Storage is column-major. Anr is the column stride and m_offset the
                            // start of this view. For example, with Anr 3 and offset 0, row 2 of
                            // column 1 is element 5.
                            int j=x.Anr*(i1)+x.m_offset+i2;
                            var re=(x.m_rarr[j]-rp);
                            ntot = re + ntot;
                            var re2=re*re;
                            d2 = re2 + d2;
                            // When the array is absent but the mean is complex, each element's
                            // imaginary deviation is 0 minus ip.
                            if (hasImag || ip!=0.0) {
                                // This matches the scalar branch, except the imaginary deviation
                                // is always taken whenever the array exists, even for zero
                                // entries, or whenever the mean is complex.
                                double im=(hasImag?x.m_iarr[j]:0.0)-ip;
                                nn = im + nn;
                                double im4=im*im;
                                d2 = im4 + d2;
                                re2=(re2-im4);
                                var a3re=(re*(2.0)*im);
                                d4 = (d4-(a3re*a3re));
                                a3t = (re2*(2.0)*a3re + a3t);
                            }
                            d4 = re2*re2 + d4;
                        }
                    }
                    continue;
                }
            }
            // nnn is still an int, but the subtractions with 1.0, 2.0 and 3.0 make n1, n2 and n3
            // doubles, so bn is computed in floating point.
            var nnn=n;
            var n1=nnn-1.0;
            // d2 becomes the sample variance with divisor n-1: (sum of squared deviations minus
            // the squared summed deviation over n) / (n-1). For 1,2,3,4 the deviations are -1.5,
            // -0.5, 0.5 and 1.5, and d2 is 5/3.
            d2=(d2-(nn*nn+ntot*ntot)/(nnn))/(n1);
            var n2=nnn-2.0;
            var n3=nnn-3.0;
            // bn is n(n+1)/((n-1)(n-2)(n-3)). For n 4 that is 20/6.
            var bn=((nnn+1.0)*nnn)/(n2*n1*n3);
            // t1 is the squared variance. For 1, 2, 3 and 4: d4 is 10.25, t1 is 25/9, bn*d4/t1 is
            // 12.3, and subtracting 13.5 gives -1.2. If every element equals the mean, d2, t1, d4
            // and a3t are all zero, and both parts come out as 0/0, which is NaN.
            var t1=d2*d2;
            // The subtracted term is 3(n-1)^2/((n-2)(n-3)). For n 4 that is 27/2. Kurtosis is a
            // ratio, so the result is always dimensionless whatever the inputs carried.
            return new Lorrevex.NumVal(((bn*d4)/(t1)-(n1*n1*3.0/(n2*n3))),((bn*a3t)/(t1)),Lorrevex.Dim.identity);
        }
    }
}
