/*
 * Gives shared access to one material built on the "UI/Unlit/GrayScaleStencilBack" shader.
 * GetInstance builds it on first use and caches both shader and material in static fields. It
 * returns that same material to every caller, so a change to it shows wherever it is used; a
 * destroyed material is rebuilt on the next call.
 */
using UnityEngine;
namespace UI.Helper
{
    public static class Shaders
    {
        public static class GrayScaleStencilBack
        {
            private static Shader _shader;
            private static Material _material;

            private static Shader CreateShader()
            {
                var shader = Shader.Find("UI/Unlit/GrayScaleStencilBack");
                return shader;
            }

            private static Material CreateMaterial()
            {
                if (_shader == null)
                {
                    _shader = CreateShader();
                }
                var material = new Material(_shader);
                // 3001 is one after Unity's Transparent queue of 3000.
                material.renderQueue = 3001;
                return material;
            }

            public static Material GetInstance()
            {
                if (_material == null)
                {
                    _material = CreateMaterial();
                }
                return _material;
            }
        }
    }
}
