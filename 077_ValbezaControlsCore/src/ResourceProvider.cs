/*
 * Lazily creates one shared resource dictionary for each dictionary type and, on first creation,
 * asserts that every public static field of a keys type names a resource in it.
 */
using System;
using System.Reflection;
using System.Windows;

namespace Valbeza.Controls.Core {
    public class  ResourceProvider<TDictionary> where TDictionary : ResourceDictionary, new() {

        static TDictionary _dictionary;

        public static TDictionary Instance {
            get {
                if (ResourceProvider<TDictionary>._dictionary == null) {
                    ResourceProvider<TDictionary>._dictionary = new TDictionary();
                    // Verification runs only once, right after creation; later reads return the
                    // cached instance.
                    ResourceProvider<TDictionary>.VerifyResources(ResourceProvider<TDictionary>._dictionary);
                }
                return ResourceProvider<TDictionary>._dictionary;
            }
        }

        public static void VerifyResources(ResourceDictionary dictionary, Type keysOwnerType = null) {
            if (keysOwnerType == null) {
                // Without an explicit owner type, the dictionary's own public static fields serve
                // as the keys.
                keysOwnerType = dictionary.GetType();
            }

            foreach (FieldInfo field in keysOwnerType.GetFields(BindingFlags.Public | BindingFlags.Static)) {
                var fieldValue = field.GetValue(null);
                object backValue = null;

                try {
                    // A lookup that throws is treated like a missing resource, leaving backValue
                    // null so the assertion reports it.
                    backValue = dictionary[fieldValue];
                } catch {
                }
                DebugTools.DevAssert(backValue != null, string.Format("No resource found for {0}.{1}", keysOwnerType.Name, field.Name));
            }

        }
    }
}
