/*
 * Producer side of a Promise: code keeps the Deferred to resolve later and hands out promise(). A
 * second resolve only logs "Already resolved!".
 */
namespace logic
{
    public class Deferred<T>
    {
    	private Promise<T> _promise;
    
    	public Deferred()
    	{
    		_promise = new Promise<T>(this);
    	}
    
    	public Promise<T> promise()
    	{
    		return _promise;
    	}
    
    	public void resolve(T value)
    	{
    		_promise.resolvePromise(value);
    	}
    
    	public bool isResolved()
    	{
    		return _promise.IsResolved;
    	}
    }
}
