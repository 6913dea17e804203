/*
 * Serializable pair of a JSON string and its signature.
 */
using System;

namespace Assets.Scripts
{
    [Serializable]
    public struct PayloadAndroid
    {
        public string json;
        public string signature;
    }
}
