/*
 * Gives the base observable collection the same Get/Set and hasNext/next iteration as logic.List.
 * It reuses ListIterator, with the count taken when iterator() is called.
 */
namespace logic
{
    public class ObservableCollection<T> : SelsaVel.ObservableCollection.ObservableCollection<T>
    {
        public ObservableCollection() : base() { }

        public ListIterator<T> iterator()
        {
            return new ListIterator<T>(this.GetEnumerator(), this.Count);
        }

        public T Get(int index)
        {
            return this[index];
        }

        public void Set(int index, T item)
        {
            this[index] = item;
        }
    }
}
