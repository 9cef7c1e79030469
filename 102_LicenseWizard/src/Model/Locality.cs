/*
 * Pairs a code with a display name. The Localizability attributes mark Name as readable,
 * translatable text and Code as neither, and ToString shows both, e.g. "Ontario (ON)".
 */
using System;
using System.Windows;

namespace LicenseWizard.Model
{
    class Locality
    {
        [Localizability(LocalizationCategory.Text, Modifiability = Modifiability.Unmodifiable, Readability = Readability.Unreadable)]
        public String Code
        {
            get;
            set;
        }

        [Localizability(LocalizationCategory.Text, Modifiability = Modifiability.Modifiable, Readability = Readability.Readable)]
        public String Name 
        { 
            get; 
            set; 
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", Name, Code);
        }
    }
}
