using System.Collections.Generic;
using M4.DataFeed;

namespace M4
{
    /// <summary>
    /// The exchanges and contracts offered for picking a symbol. One instance serves the program.
    /// </summary>
    public class SymbolSelector
    {
        private static SymbolSelector _instance;

        private readonly Dictionary<string, Dictionary<string, Contract>> _contracts;

        /// <summary>Exchanges with a contract list, in the order they were reported.</summary>
        public readonly List<string> Exchanges = new List<string>();

        private SymbolSelector(Dictionary<string, Dictionary<string, Contract>> contracts)
        {
            _contracts = contracts;
        }

        public static SymbolSelector Instance(Dictionary<string, Dictionary<string, Contract>> contracts)
        {
            return _instance ?? (_instance = new SymbolSelector(contracts));
        }

        /// <summary>
        /// Offers an exchange once.
        /// </summary>
        public void PopulateExchanges(string exchange)
        {
            if (!Exchanges.Contains(exchange))
                Exchanges.Add(exchange);
        }
    }
}
