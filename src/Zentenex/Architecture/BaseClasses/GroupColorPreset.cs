using System;
using UnityEngine;

namespace Zentenex.Architecture.BaseClasses
{
    /// <summary>
    /// Named colour set of a ladder group: its band on the standings bar, the position block of
    /// even and odd rows, and the local player's row.
    /// </summary>
    [Serializable]
    public class GroupColorPreset
    {
        public string Name;
        public Color RewardsBlock = Color.white;
        public Color PositionColor = Color.white;
        public Color PositionColor_First = Color.white;
        public Color UserColor = Color.white;
    }
}
