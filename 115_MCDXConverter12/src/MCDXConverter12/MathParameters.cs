namespace MCDXConverter12
{
    /// <summary>
    /// The numbering of the converted regions' math: it starts again for each region before the
    /// package is written.
    /// </summary>
    class MathParameters
    {
        public static MathParameters Instance { get; } = new MathParameters();

        public int RegionId { get; private set; }

        public void ResetRegionId()
        {
            RegionId = 0;
        }
    }
}
