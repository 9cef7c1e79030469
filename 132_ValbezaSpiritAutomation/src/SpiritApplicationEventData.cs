/*
 * Records one fired application event: its name plus the positional parameter list that the
 * listener built for it.
 */
using System.Collections.Generic;

namespace Valbeza.SpiritAutomation
{
    public class SpiritApplicationEventData
    {
        public SpiritApplicationEventNames Name { get; private set; }

        public IList<object> Parameters { get; private set; }

        public SpiritApplicationEventData(SpiritApplicationEventNames name, IList<object> parameters)
        {
            Name = name;
            Parameters = parameters;
        }
    }
}
