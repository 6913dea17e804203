using System;
using UnityEngine;

namespace Services.Ladder
{
    /// <summary>
    /// Colours of one ladder group, set in the scene and found by Name: its band on the rewards
    /// bar, the position cells (alternating rows) and the local player's row.
    /// </summary>
    [Serializable]
    public class GroupColorPreset
    {
        public string Name;
        public Color RewardsBlock;
        public Color PositionColor_First;
        public Color PositionColor;
        public Color UserColor;
    }
}
