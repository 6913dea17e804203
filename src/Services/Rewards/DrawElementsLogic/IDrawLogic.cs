using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Services.Rewards.DrawElementsLogic
{
    /// <summary>
    /// A view that draws one reward element's value; Type tells views of one kind apart so they
    /// can be reused.
    /// </summary>
    public interface IDrawLogic
    {
        string Type { get; }
        CanvasGroup CanvasGroup { get; }
        LayoutElement LayoutElement { get; }
        Transform transform { get; }

        void Draw(JToken data);
    }
}
