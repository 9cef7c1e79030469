/*
 * Names of the matrix format properties, kept as shared string constants so that every user refers
 * to each property by the same spelling.
 */
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core
{
    public static class MatrixFormatPropertyNames
    {
        public const string Size = "Size";
        public const string Offset = "Offset";
        public const string Origin = "Origin";
        public const string ShowIndices = "ShowIndices";
        public const string CollapseNestedMatrices = "CollapseNestedMatrices";
        public const string NestedMatrixFormats = "NestedMatrixFormats";
    }
}
