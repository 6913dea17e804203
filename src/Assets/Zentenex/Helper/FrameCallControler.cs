/*
 * Records, for each enum key, the frame number of the last Update call for it, so that isCall can
 * tell whether the key was already marked during the current frame. Every access locks the one
 * static dictionary. Delete forgets a key, and isCall then returns false for it until Update marks
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.Zentenex.Helper
{
    public static class FrameCallControler
    {
        /// <summary>
        /// Keys are boxed enums and compare by type and value, so equal numbers from two different
        /// enum types are separate entries.
        /// </summary>
        static readonly Dictionary<Enum, int> FrameCallDictionary;
        static FrameCallControler()
        {
            FrameCallDictionary = new Dictionary<Enum, int>();
        }
        public static void Delete(Enum id)
        {
            lock (FrameCallDictionary)
            {
                if (FrameCallDictionary.ContainsKey(id))
                {
                    FrameCallDictionary.Remove(id);
                }
            }
        }
        public static bool isCall(Enum id)
        {
            lock (FrameCallDictionary)
            {
                if (FrameCallDictionary.ContainsKey(id))
                {
                    // Example: if Update ran on frame 120, isCall returns true during frame 120
                    // and false from frame 121 on.
                    return FrameCallDictionary[id] == Time.frameCount;
                }
            }
            return false;
        }
        public static void Update(Enum id)
        {
            lock (FrameCallDictionary)
            {
                FrameCallDictionary[id] = Time.frameCount;
            }
        }
    }
}
