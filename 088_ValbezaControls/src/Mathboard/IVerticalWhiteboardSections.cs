using System;
using System.Collections.Generic;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// Implemented by anything that lets us get to the blocks
    /// to do custom block section stuff.
    /// </summary>
    public interface IVerticalWhiteboardSections
    {
        /// <summary>
        /// Named "maybe": handlers must tolerate firing when nothing actually changed and re-read
        /// counts and names.
        /// </summary>
        event Action SectionsMaybeChanged;
        /// <summary>
        /// Section indexes run from zero to BlockSectionCount minus one; the accessors take
        /// unsigned indexes, so negatives cannot be passed.
        /// </summary>
        int BlockSectionCount { get; }

        string GetBlockSectionName(uint sectionIdx);

        IEnumerable<IWhiteboardItem> GetBlockSectionItems(uint sectionIdx);

        /// <summary>
        /// A ratio rather than an absolute height, so it scales with the board; for example 0.25 on
        /// a 400 high board gives 100.
        /// </summary>
        double GetBlockSectionMinHeightRatio(uint sectionIdx);
    }
}
