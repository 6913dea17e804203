/*
 * Thread-static exception slot, so each thread sees only its own value.
 */
using System;

#pragma warning disable 109, 114, 219, 429, 168, 162
namespace haxe.lang
{
    public class Exceptions
    {
        [System.ThreadStaticAttribute]
        public static global::System.Exception exception;
    }
}
