/*
 * Lets any object travel as a System.Exception. wrap returns objects that are already exceptions
 * as they are and wraps everything else. The constructor unwraps a HaxeException argument by one
 * level and keeps its inner object. Message, ToString and toString all return Std.string of that
 * object.
 */
using System;

#pragma warning disable 109, 114, 219, 429, 168, 162
namespace haxe.lang
{
    public class HaxeException : global::System.Exception
    {
        public HaxeException(object obj)
        {
            unchecked
            {
                // For example, new HaxeException(new HaxeException(5)) stores 5 rather than the
                // inner exception.
                if (( obj is global::haxe.lang.HaxeException ))
                {
                    obj = ((global::haxe.lang.HaxeException) (obj) ).getObject();
                }

                this.obj = obj;
            }
        }


        public static global::System.Exception wrap(object obj)
        {
            {
                if (( obj is global::System.Exception ))
                {
                    return ((global::System.Exception) (obj) );
                }

                return ((global::System.Exception) (new global::haxe.lang.HaxeException(((object) (((object) (obj) )) ))) );
            }
        }


        public override string Message
        {
            get
            {
                unchecked
                {
                    return this.toString();
                }
            }
        }


        public virtual object getObject()
        {
            {
                return this.obj;
            }
        }


        public virtual string toString()
        {
            {
                return global::haxe.root.Std.@string(((object) (this.obj) ));
            }
        }


        public override string ToString()
        {
            return this.toString();
        }


        public object obj;
    }
}
