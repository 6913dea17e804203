/*
 * Renders a grayscale mask into a half-size temporary render target through a command buffer on
 * one camera, just before its forward alpha pass. It publishes the result as the global texture
 * _grayscaleMaskBuffer, with _have_grayscaleMaskBuffer set to 1. GrayscaleRect components add and
 * remove themselves in the static _active list. Before each render, UpdateCommand records the
 * buffer again over a white clear, drawing one quad per ready rect with that rect's matrix and
 * mask texture. With no rects, it records a white clear with the flag set to 0 once, then leaves
 * the buffer empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


namespace Assets.Scripts.UI.GrayscaleImageComponents {
    [RequireComponent(typeof(Camera))]
    public class GrayscaleBuferCompiler : MonoBehaviour {
        private static readonly CameraEvent CameraEvent = CameraEvent.BeforeForwardAlpha;
        private static readonly int GrabBuffer = Shader.PropertyToID("_grayscaleBuffer");
        private static readonly int GrabMaskBuffer = Shader.PropertyToID("_grayscaleMaskBuffer");
        private static readonly int HaveGrabBuffer = Shader.PropertyToID("_have_grayscaleMaskBuffer");
        
        private CommandBuffer _grabCommand;
        /// <summary>
        /// True once the empty-state clear has been recorded. Register sets it back to false, so
        /// the next frame with no rects records the clear again.
        /// </summary>
        private static bool _bufferClearComplete;
        private static GrayscaleBuferCompiler _instance;
        private static LinkedList<GrayscaleRect> _active = new LinkedList<GrayscaleRect>(); 
        private static Camera _camera;
        private Mesh _box;

        /// <summary>
        /// Builds a unit quad centered on the origin with UVs from 0 to 1. GrayscaleRect's matrix
        /// scales and shifts it onto each rect.
        /// </summary>
        private static Mesh GenerateMesh() {
            var mesh = new Mesh();
            var vertices = new[] {
                new Vector3(-0.5f, -0.5f),
                new Vector3(-0.5f, 0.5f),
                new Vector3(0.5f, -0.5f),
                new Vector3(0.5f, 0.5f),
            };
            var uv = new[] {
                new Vector2(0f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 0f),
                new Vector2(1f, 1f),
            };
            var triangles = new[] {
                2, 1, 0,
                1, 2, 3,
            };
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
            return mesh;
        }
        
        private void Awake() {
            // Only the first live instance gets a command buffer. Equals(null) is true for a
            // destroyed Unity object, so a new camera can take over once the old one is gone.
            // Other instances keep a null buffer and return early in UpdateCommand.
            if (_instance == null || _instance.Equals(null)) {
                if(_grabCommand == null) _grabCommand = new CommandBuffer { name = "GrabImages" };
                _bufferClearComplete = _active.Count == 0;
                _instance = this;
                _camera = GetComponent<Camera>();
                _camera.AddCommandBuffer(CameraEvent, _grabCommand);
            }
        }

        private void OnDestroy() {
            if(_grabCommand != null) _camera.RemoveCommandBuffer(CameraEvent, _grabCommand);
        }

        private void OnPreRender() {
            UpdateCommand();
        }

        private void UpdateCommand() {
            if (_grabCommand == null) return;
            // The buffer is recorded from scratch every frame, so rects added, moved or removed
            // show up in the next render.
            if(_grabCommand.sizeInBytes > 0) _grabCommand.Clear();
            if (_active.Count == 0) {
                if (!_bufferClearComplete) {
                    _bufferClearComplete = true;
                    _grabCommand.SetGlobalFloat(HaveGrabBuffer, 0);
                    // Negative sizes make the temporary target a fraction of the camera's pixel
                    // size, here half its width and height.
                    _grabCommand.GetTemporaryRT(GrabBuffer, -2, -2, 0, FilterMode.Bilinear);
                    _grabCommand.SetRenderTarget(GrabBuffer);
                    _grabCommand.ClearRenderTarget(false, true, Color.white);
                    _grabCommand.SetGlobalTexture(GrabMaskBuffer, GrabBuffer);
                }
                return;
            }

            _grabCommand.GetTemporaryRT(GrabBuffer, -2, -2, 0, FilterMode.Bilinear);
            _grabCommand.SetRenderTarget(GrabBuffer);
            _grabCommand.ClearRenderTarget(false, true, Color.white);

            if (_box == null) {
                _box = GenerateMesh();
            }

            var mat = Graphic.defaultGraphicMaterial;
            foreach (var active in _active) {
                // Rects that are off screen, faded out, or without a mask or canvas are skipped
                // but stay registered.
                if (!active.IsReady()) continue;
                var mtx = active.GetMatrix();
                var block = active.GetPropertyBlock();
                _grabCommand.DrawMesh(_box, mtx, mat, 0, 0, block);
            }

            _grabCommand.SetGlobalTexture(GrabMaskBuffer, GrabBuffer);
            _grabCommand.SetGlobalFloat(HaveGrabBuffer, 1);
        }

        public static void Register(GrayscaleRect grayscaleRect) {
            _bufferClearComplete = false;
            _active.AddLast(grayscaleRect);
        }
        
        public static void Unregister(GrayscaleRect grayscaleRect) {
            _active.Remove(grayscaleRect);
        }
    }
}
