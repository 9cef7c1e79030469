namespace CyleZa {
    public class values {
        public static void Update () {
            }
        static values () {
            // Runs once before the type is first used; Update has an empty body.
            Update ();
            }
        public values () {
            }
        }
    }
