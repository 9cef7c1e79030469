/*
 * A static constructor calls the empty Update method.
 */
using System.IO.MemoryMappedFiles;

namespace EfiData {
public class values {

    public static void Update() {
    }

    static values() {
        // Runs once, before the class is first used.
        Update();
    }

} // EfiData.values

} // namespace EfiData
