/*
 * Keeps three math constants as boxed doubles in public static fields, which Update fills.
 */
namespace MplConstants {
    public class values {

      public static object gamma;
      public static object pi;
      public static object e;
      public static void Update() {
        gamma = 0.5772156649015329;

        pi = 3.141592653589793;
        
        e = 2.718281828459045;
      }

      /// <summary>
      /// Runs once before first use; calling Update again restores any overwritten field.
      /// </summary>
      static values() {
        Update();
      }
    }
}
