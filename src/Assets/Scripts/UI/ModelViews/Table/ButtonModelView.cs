/*
 * Button model view that adds nothing to the element reference of ElementModelView.
 */
using model;
using UnityEngine;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ModelViews.Table
{
    public class ButtonModelView: ElementModelView
    {

    }
}
