/*
 * Holds one map entry: the show method name, the views of which at least one must be active, and
 * the views that must be neither active nor queued to show.
 */
using System.Collections.Generic;

namespace UINavigator.Core.NavigationMap
{
    public struct NavigationMapNode
    {
        public string Method { get; private set; }
        public List<string> Transactions { get; private set; }
        public List<string> Blockers { get; private set; }

        public NavigationMapNode(string method, List<string> transactions, List<string> blockers)
        {
            // Assigning this first satisfies the struct rule that all fields be assigned before
            // properties can be set. The lists are stored by reference, and the factory reads
            // their Count, so they must be non-null.
            this = new NavigationMapNode();
            Method = method;
            Transactions = transactions;
            Blockers = blockers;
        }
    }
}
