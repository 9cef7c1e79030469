/*
 * Provides coordinate conversions between Cartesian, cylindrical, spherical and polar forms, and
 * builds 3D spaces and meshes from three per-axis functions. Each conversion first runs its
 * arguments through ToCoords3 or ToCoords2, so callers may pass one vector or separate scalars,
 * then assembles the result with rvec. CreateSpace3 and CreateMesh3 pack their three functions
 * into a closure over SpaceVector or MeshVector, which turns each call into a 3-element vector.
 * The static constructor wraps methods in delegates and then calls Update, which copies them into
 * the alias fields.
 */
using Mpl.Run;

namespace EvsaTo {
  public class values {
    /// <summary>
    /// Delegate over SpaceVector. It must be set before mc_CreateSpace3 runs, because that method
    /// builds its closure from it.
    /// </summary>
    public static System.Delegate spaceVectorFunction;
    public static object mc_CreateSpace31;
    //alias created for:"createSpace3"
    public static object createSpace3;
    /// <summary>
    /// The first three arguments are the per-axis functions. The fourth is cast to Function and the
    /// fifth to object[], and both are passed unchanged to Efi.Graphics.CreateSpace with dimension
    /// 3.
    /// </summary>
    public  static object mc_CreateSpace3(object @i, object @j, object @k,
      object @l, object @m) {
      object[] @n = new object[]{@i, @j, @k};
      return (Efi.Graphics.CreateSpace(3, Function.closure<object[]>(spaceVectorFunction, @n, 2),
        (Function)@l, (object[])@m));
    }
    public static object SpaceVector(object[] @i, object @j) {
      int @n=3;
      object @k=@i[0];
      object @o=((Function)@k).Call_1<object,object>(@j);
      object @l=@i[1];
      object @p=((Function)@l).Call_1<object,object>(@j);
      object @m=@i[2];
      return McdRun.values.init_vector(@n ,new Cons(@o ,new Cons(@p ,
        new Cons(((Function)@m).Call_1<object,object>(@j) ,null))));
    }
    public static System.Delegate meshVectorFunction;
    public static object mc_CreateMesh33;
    //alias created for:"createMesh3"
    public static object createMesh3;
    /// <summary>
    /// Same pattern as mc_CreateSpace3, but the closure is built over MeshVector and passed to
    /// Efi.Graphics.CreateMesh.
    /// </summary>
    public  static object mc_CreateMesh3(object @i, object @j, object @k,
      object @l, object @m) {
      object[] @n = new object[]{@i, @j, @k};
      return (Efi.Graphics.CreateMesh(3, Function.closure<object[]>(meshVectorFunction, @n, 3),
        (Function)@l, (object[])@m));
    }
    public static object MeshVector(object[] @i, object @j, object @k) {
      int @o=3;
      object @l=@i[0];
      object @p=((Function)@l).Call_2<object,object,object>(@j ,@k);
      object @m=@i[1];
      object @q=((Function)@m).Call_2<object,object,object>(@j ,@k);
      object @n=@i[2];
      return McdRun.values.init_vector(@o ,new Cons(@p ,new Cons(@q ,
        new Cons(((Function)@n).Call_2<object,object,object>(@j	,@k) ,null))));
    }
    public static object mc_cyl2xyz4;
    //alias created for:"cyl2xyz"
    public static object cyl2xyz;
    public static object mc_sph2xyz5;
    //alias created for:"sph2xyz"
    public static object sph2xyz;
    /// <summary>
    /// Copies each mc_ delegate into its alias field. It runs at the end of the static constructor;
    /// if it ran earlier, the aliases would stay null.
    /// </summary>
    public static void Update() {
      cyl2xyz = mc_cyl2xyz4;
      sph2xyz = mc_sph2xyz5;
      createMesh3 = mc_CreateMesh33;
      createSpace3 = mc_CreateSpace31;

    }
    public static object RealAt(object @i, int @j) {
      return ((Lorrevex.MatVal)@i).get_real(@j);
    }
    public static object ToCoords3(object @i, object @j, object @k) {
      object @p=@j;
      // A vector of any other length raises the length error. If @j is null but @k is set, control
      // falls through to the error at the end.
      if((@j == null)){
        if((@k == null)){
          object @r=McdRun.values.as_real_vector_a(1 ,@i);
          if(MplPrelude.values.IsEqual(McdRun.values.rows(@r) ,3) != null){
            return(new object[]{RealAt(@r ,0) ,RealAt(@r ,1) ,RealAt(@r ,2)});
          }else {
            return(AppException.Raise("must be a 3 element vector" ,1));
          }

        }

      }else {
        object @n=@p;
        object @s=@k;
        if(!(@k == null)){
          object @o=@s;
          return(new object[]{McdRun.values.as_real_a(1 ,@i) ,McdRun
            .values.as_real_a(2 ,@n) ,McdRun.values.as_real_a(3 ,@o)});
        }

      }
      // Reached when exactly one of @j and @k is null.
      return(AppException.Raise("too_few_arguments\t3\t2" ,0u));

    }
    /// <summary>
    /// Converts (r, θ, z) to (r·cosθ, r·sinθ, z). For example, (2, 0, 5) gives (2, 0, 5).
    /// </summary>
    public static object mc_cyl2xyz(object @i, object @j, object @k) {
      object[] @l=(object[])(ToCoords3(@i ,@j ,@k));
      return(McdRun.values.rvec(new Cons(MplPrelude.values.MultiplyDouble
        (@l[0] ,MplPrelude.values.cos(@l[1])) ,
        new Cons(MplPrelude.values.MultiplyDouble(@l[0] ,
          MplPrelude.values.sin(@l[1])) ,new Cons(@l[2] ,null)))));
    }
    public static object mc_sph2xyz(object @i, object @j, object @k) {
      object[] @l=(object[])(ToCoords3(@i ,@j ,@k));
      object @m=MplPrelude.values.MultiplyDouble(@l[0] ,
        MplPrelude.values.sin(@l[2]));
      return(McdRun.values.rvec(new Cons(MplPrelude.values.MultiplyDouble
        (@m ,MplPrelude.values.cos(@l[1])) ,
        new Cons(MplPrelude.values.MultiplyDouble(@m ,
          MplPrelude.values.sin(@l[1])) ,new Cons(MplPrelude.values.MultiplyDouble
        (@l[0] ,MplPrelude.values.cos(@l[2])) ,null)))));
    }
    /// <summary>
    /// Reads the argument as a string and wraps it in a StrVal.
    /// </summary>
    public static object mc_Polyhedron(object @i) {
      return new Lorrevex.StrVal((string)(McdRun.values.as_string_a(1, @i)));
    }
    /// <summary>
    /// Returns sqrt(x²+y²+z²). Passing 0.0 as z gives the planar length, so (3, 4, 0) gives 5.
    /// </summary>
    public static object Magnitude3(object @i, object @j, object @k) {
      return(MplPrelude.values.sqrt(MplPrelude.values.AddDouble
        (MplPrelude.values.AddDouble(MplPrelude.values
          .MultiplyDouble(@i ,@i) ,MplPrelude.values.MultiplyDouble
          (@j ,@j)) ,MplPrelude.values.MultiplyDouble(@k ,@k))));
    }
    /// <summary>
    /// Returns (r, atan2(y, x), acos(z/r)), where r is the full 3D magnitude.
    /// </summary>
    public static object mc_xyz2sph(object @i, object @j, object @k) {
      object[] @l=(object[])(ToCoords3(@i ,@j ,@k));
      object @m=Magnitude3(@l[0] ,@l[1] ,@l[2]);
      return(McdRun.values.rvec(new Cons(@m ,new Cons(MplPrelude.values.atan2(
        @l[1] ,@l[0]) ,new Cons(MplPrelude.values.acos(MplPrelude.values
        .DivideDouble(@l[2] ,@m)) ,null)))));
    }
    /// <summary>
    /// Radius uses only x and y; z passes through unchanged.
    /// </summary>
    public static object mc_xyz2cyl(object @i, object @j, object @k) {
      object[] @l=(object[])(ToCoords3(@i ,@j ,@k));
      return(McdRun.values.rvec(new Cons(Magnitude3(@l[0] ,@l[1] ,0.0) ,new Cons(
        MplPrelude.values.atan2(@l[1] ,@l[0]) ,new Cons(@l[2] ,null)))));
    }
    public static object ToCoords2(object @i, object @j) {
      object @k=@j;
      if((@j == null)){
        object @l=McdRun.values.as_real_vector_a(1 ,@i);
        if(MplPrelude.values.IsEqual(McdRun.values.rows(@l) ,2) != null){
          return(new object[]{RealAt(@l ,0) ,RealAt(@l ,1)});
        }else {
          return(AppException.Raise("must be a 2 element vector" ,1));
        }

      }else {
        object @m=@k;
        return(new object[]{McdRun.values.as_real_a(1 ,@i) ,McdRun.values
          .as_real_a(2 ,@m)});
      }

    }
    public static object mc_xy2pol(object @i, object @j) {
      object[] @k=(object[])(ToCoords2(@i ,@j));
      object @l=MplPrelude.values.atan2(@k[1] ,@k[0]);
      // atan2 returns an angle in (−π, π]. A negative angle has π added twice, so the result falls
      // in [0, 2π). For example, −π/2 becomes 3π/2.
      object @m=(MplPrelude.values.LessThanDouble(@l ,0.0) == null ?
        @l : MplPrelude.values.AddDouble(MplPrelude.values
        .AddDouble(@l ,3.141592653589793) ,3.141592653589793));
      return(McdRun.values.rvec(new Cons(Magnitude3(@k[0] ,@k[1] ,0.0) ,new Cons(@m ,null))));
    }
    /// <summary>
    /// Converts (r, θ) to (r·cosθ, r·sinθ).
    /// </summary>
    public static object mc_pol2xy(object @i, object @j) {
      object[] @k=(object[])(ToCoords2(@i ,@j));
      return(McdRun.values.rvec(new Cons(MplPrelude.values.MultiplyDouble
        (@k[0] ,MplPrelude.values.cos(@k[1])) ,new Cons(
        MplPrelude.values.MultiplyDouble(@k[0] ,MplPrelude.values
          .sin(@k[1])) ,null))));
    }
    /// <summary>
    /// The arities passed to DelegateFunction.make (5 and 3) match the parameter counts of the
    /// wrapped methods.
    /// </summary>
    static values() {
      spaceVectorFunction = new F<object,object[],object>(SpaceVector);
      mc_CreateSpace31 = DelegateFunction.make(new F<object,object,object,object,
        object,object>(mc_CreateSpace3), 5);
      meshVectorFunction = new F<object,object[],object,object>(MeshVector);
      mc_CreateMesh33 = DelegateFunction.make(new F<object,object,object,object,
        object,object>(mc_CreateMesh3), 5);
      mc_cyl2xyz4 = DelegateFunction.make(new F<object,object,object,object>(mc_cyl2xyz), 3);
      mc_sph2xyz5 = DelegateFunction.make(new F<object,object,object,object>(mc_sph2xyz), 3);
      Update();
    }
  }
}
