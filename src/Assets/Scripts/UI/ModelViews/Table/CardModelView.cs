/*
 * Card model view that adds nothing to the element reference of ElementModelView.
 */
using model;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ModelViews.Table
{
    public class CardModelView : ElementModelView
    {

    }
}
