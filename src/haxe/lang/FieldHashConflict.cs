/*
 * Node of a singly linked list. hash and name are fixed at construction, while value and next stay
 * writable, so a node's value can be replaced and the chain relinked in place.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace haxe.lang
{
    public sealed class FieldHashConflict
    {
        public FieldHashConflict(int hash, string name, object value, global::haxe.lang.FieldHashConflict next)
        {
            this.hash = hash;
            this.name = name;
            this.value = value;
            this.next = next;
        }

        public readonly int hash;

        public readonly string name;

        public object value;

        public global::haxe.lang.FieldHashConflict next;
    }
}
