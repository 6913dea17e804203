/*
 * Turns a JArray into a string array that holds each element's ToString() form, using one static
 * list as a scratch buffer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Zentenex.Helper
{
    public static class JsonExtensions
    {
        private static readonly List<String> __tmpList;

        static JsonExtensions()
        {
            __tmpList = new List<string>();
        }

        public static string[] ToArrayString(this JArray array)
        {
            // The buffer is cleared on each call, so no entries from an earlier array remain.
            __tmpList.Clear();
            for (int i = 0, l = array.Count; i < l; i++)
            {
                __tmpList.Add(array[i].ToString());
            }
            // ToArray copies the list, so the returned array is not changed by the next call's
            // Clear.
            return __tmpList.ToArray();
        }
    }
}
