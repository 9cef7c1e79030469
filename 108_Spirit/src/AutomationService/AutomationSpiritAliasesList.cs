using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.IORegions;

namespace Spirit.AutomationService
{
    /// <summary>
    /// The aliases of a worksheet's inputs or outputs, in their order, as the automation
    /// interfaces of the three editions list them. Built from the aliases themselves or from the
    /// worksheet's designated items (a copy taken when built).
    /// </summary>
    public class AutomationSpiritAliasesList
    {
        private readonly List<string> _aliases;

        public AutomationSpiritAliasesList(List<string> aliasesList)
        {
            _aliases = aliasesList;
        }

        public AutomationSpiritAliasesList(IIOItemCollection items)
            : this(items.Select(item => item.Alias).ToList())
        {
        }

        public int Count
        {
            get { return _aliases.Count; }
        }

        /// <summary>
        /// Throws for an index outside the list.
        /// </summary>
        public string GetAliasByIndex(int index)
        {
            return _aliases[index];
        }
    }
}
