/*
 * A tag type with one shared static instance.
 */
namespace McdRun {
    public class FnAnalysis : Mpl.Run.Tag { // FnAnalysis
        public static FnAnalysis singleton = new FnAnalysis();
        /// <summary>
        /// Every instance passes the fixed value 13 to the base tag.
        /// </summary>
        public FnAnalysis() : base(13) { }
        public override string ToString() { return "FnAnalysis"; }
    } // FnAnalysis
}
