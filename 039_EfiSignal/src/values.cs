namespace EfiSignal {
    public class values {
        public static void Update() {
        }

        /// <summary>
        /// Runs once, before the class is first used, calling the empty Update.
        /// </summary>
        static values() {
            Update();
        }
    }
}
