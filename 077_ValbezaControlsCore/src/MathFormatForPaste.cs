/*
 * Keeps one process-wide paste state that holds a target document's math format and its labeled-id
 * fonts. Generate builds the shared instance only while the slot is empty; otherwise it hands back
 * the current one unchanged. CleanUp drops the formats but leaves the instance registered. Dispose
 * also drops them and, when called on the registered instance, empties the slot so the next
 * Generate can build a fresh one.
 */
using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Core
{
    public class MathFormatForPaste : IDisposable
    {
        #region singleton
        static MathFormatForPaste _instance;
        MathFormatForPaste()
        {
        }

        public static MathFormatForPaste Instance => _instance;
        #endregion

        public static MathFormatForPaste Generate(IMathFormatDeserializationProvider propertiesSource)
        {
            // With a null source nothing is created, and the caller gets whatever instance is
            // current, which may be null.
            if (DebugTools.AssertNotNull(propertiesSource).Failed)
            {
                return _instance;
            }
            return Generate( propertiesSource.TargetMathFormat, propertiesSource.TargetLabeledIdFormat);
        }
            

        public static MathFormatForPaste Generate( IMathFormat targetMathFormat, IDictionary<IdLabels,ExtendedFont> targetLabeledIdFormat)
        {
            DebugTools.AssertNotNull(targetMathFormat);
            DebugTools.AssertNotNull(targetLabeledIdFormat);
            try
            {
                // When an instance already exists, the formats passed in are not applied, and the
                // caller receives the old instance with its old formats.
                if (DebugTools.DevAssert(_instance == null).Passed)
                {
                    _instance = new MathFormatForPaste();
                    _instance.DocumentMathFormat = targetMathFormat;
                    _instance.DocumentLabeledIdFormat = targetLabeledIdFormat;
                }
            }
            catch (DevAssertionException)
            {
                // If a DevAssertionException comes through, the slot is emptied before rethrowing,
                // so a later Generate starts with no instance.
                _instance = null;
                throw;
            }           
            return _instance;
        }



        public static MathFormatForPaste SetDefault()
        {
            var mf = new StaticMathFormat();
            // The default state has an empty labeled-id table, so no label gets a font of its own.
            var d  = new Dictionary<IdLabels,ExtendedFont>();
            return MathFormatForPaste.Generate(mf, d);
        }

        public IMathFormat DocumentMathFormat { get; private set; }

        public IDictionary<IdLabels, ExtendedFont> DocumentLabeledIdFormat { get; private set; }

        /// <summary>
        /// The document the paste goes into: the first paged document whose text changes while
        /// this state lives (the pasted content arriving).
        /// </summary>
        public System.Windows.Documents.FlowDocument PasteTargetDocument { get; internal set; }

        /// <summary>
        /// Drops the formats, so equations made from now on don't take them; the state itself stays
        /// until its owner disposes it.
        /// </summary>
        internal void CleanUp()
        {
            DocumentMathFormat = null;
            DocumentLabeledIdFormat = null;
        }

        public void Dispose()
        {
            DocumentMathFormat    = null;
            DocumentLabeledIdFormat = null;
            // An instance that is no longer the registered one clears only its own formats and
            // leaves the current singleton in place.
            if (DebugTools.DevAssert(this== _instance).Failed)
            {
                  return;
            }
            _instance = null;
        }
    }
}
