/*
 * Locality variant whose ToString shows only Name, without the code.
 */
namespace LicenseWizard.Model
{
    class PerfectureLocality : Locality
    {
        public override string ToString()
        {
            return Name;
        }
    }
}
