/*
 * Defines the string names Alias, IdName and Region, plus ready-made PropertyPath objects for
 * Alias and IdName.
 */
using System.Windows;

namespace Spirit
{
    public static class IOWindowConstants
    {
        public const string Alias = "Alias";
        public const string IdName = "IdName";
        public const string Region = "Region";
        public static readonly PropertyPath AliasPath = new PropertyPath(Alias);
        public static readonly PropertyPath IdNamePath = new PropertyPath(IdName);
    }
}
