/*
 * Keeps a first-in, first-out chain of elements for a MonoBehaviour that presents them one at a
 * time. Add starts processing only when the chain was empty. Subclasses show _current in
 * StartProcessing and call ProccessNext when done, which advances and starts the next element if
 * there is one.
 */
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	public class Conctenated<T>
	{
		public Conctenated<T> NextElement = null;
		public T Element;
		public Conctenated(T element)
		{
			Element = element;
		}
	}
	public class QueueWorker <T> : MonoBehaviour {

		protected Conctenated<T> _current;

		/// <summary>
		/// Recurses to the tail, so each Add takes one call per queued element.
		/// </summary>
		protected void AddNextElement(Conctenated<T> target, Conctenated<T> member)
		{
			if (target.NextElement == null)
				target.NextElement = member;
			else {
				AddNextElement (target.NextElement, member);
			}
		}

		public void Add(T element)
		{
			if (_current == null) {
				_current = new Conctenated<T> (element);
				StartProcessing ();
			} else {
				AddNextElement (_current, new Conctenated<T> (element));
			}
		}

		protected virtual void StartProcessing()
		{

		}

		protected void ProccessNext()
		{
			_current = _current.NextElement;
			if (_current == null)
				return;
			StartProcessing ();
		}
	}
}
