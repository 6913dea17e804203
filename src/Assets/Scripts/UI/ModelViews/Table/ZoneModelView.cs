/*
 * Element model view that also carries a Zone, which callers set separately from Init.
 */
using model;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ModelViews.Table
{
    public class ZoneModelView : ElementModelView
    {
        public Zone ZoneData { get; set; }
    }
}
