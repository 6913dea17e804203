/*
 * Keeps console variables both in an insertion-ordered list and in a dictionary keyed by Id. Add,
 * Remove and Clear update both collections together, so lookups by id and enumeration stay
 * consistent. Finding by id is a dictionary lookup, while finding by name scans the list and
 * returns the first match. Enumeration and Count follow the list, so variables appear in the order
 * they were added.
 */
using System.Collections;
using System.Collections.Generic;

namespace LunarConsolePlugin
{
    public class CVarList : IEnumerable<CVar>
    {
        private readonly List<CVar> m_variables;
        private readonly Dictionary<int, CVar> m_lookupById;

        public CVarList()
        {
            m_variables = new List<CVar>();
            m_lookupById = new Dictionary<int, CVar>();
        }

        public void Add(CVar variable)
        {
            m_variables.Add(variable);
            // A duplicate Id makes the dictionary throw ArgumentException after the list has
            // already taken the variable.
            m_lookupById.Add(variable.Id, variable);
        }

        /// <summary>
        /// Returns false and changes nothing when the id is unknown; otherwise the variable leaves
        /// both collections.
        /// </summary>
        public bool Remove(int id)
        {
            CVar variable;

            if (m_lookupById.TryGetValue(id, out variable))
            {
                m_lookupById.Remove(id);
                m_variables.Remove(variable);
                return true;
            }

            return false;
        }

        public CVar Find(int id)
        {
            CVar variable;
            return m_lookupById.TryGetValue(id, out variable) ? variable : null;
        }

        /// <summary>
        /// Linear scan with ordinal string equality; the earliest added match wins and null means
        /// no match.
        /// </summary>
        public CVar Find(string name)
        {
            foreach (var variable in m_variables)
            {
                if (variable.Name == name)
                {
                    return variable;
                }
            }

            return null;
        }

        public void Clear()
        {
            m_variables.Clear();
            m_lookupById.Clear();
        }

        /// <summary>
        /// Enumerates the underlying list, so adding or removing during enumeration throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<CVar> GetEnumerator()
        {
            return m_variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_variables.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return m_variables.Count;
            }
        }
    }
}
