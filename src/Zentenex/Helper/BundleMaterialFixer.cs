/*
 * Looks up each material's shader again by name with Shader.Find and assigns the result back to
 * the material. It logs a warning for any shader name that Shader.Find cannot resolve. The catch
 * block rethrows unchanged.
 */
using System;
using UnityEngine;

namespace Zentenex.Helper
{
    public class BundleMaterialFixer : MonoBehaviour
    {
        public void Start()
        {
            try
            {
                Material[] materials=null;                
                
                // Returns at once when there are no materials to process.
                if (materials == null || materials.Length == 0)
                    return;

                foreach(var mat in materials)
                {
                    string shaderName = mat.shader.name;
                    Shader shader = Shader.Find(shaderName);

                    // Shader.Find returns null for a shader it cannot resolve, so such a material
                    // keeps its current shader.
                    if (shader != null)
                        mat.shader = shader;
                    else
                        Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + mat.name);
                }
            }
            catch (Exception e)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
     
    }
}
