/*
 * Standard queue under the logic namespace, exposing only the parameterless constructor.
 */
using System.Collections.Generic;

namespace logic
{
    public class Queue<T> : System.Collections.Generic.Queue<T>
    {
        public Queue() : base() { }

    }
}
