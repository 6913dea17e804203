/*
 * Turns the live particles of a target particle system into a UI mesh. Each LateUpdate it reads
 * the particles and builds one axis-aligned square of four vertices and two triangles per
 * particle, in this object's local space, into vertex and index lists. Enabling runs
 * initialization, which hides the system's own renderer, caps its particle count and sizes the
 * read array. A graphic then pulls the most recent frame's mesh through CopyTo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UIPartycles
{
    [ExecuteInEditMode]
    public class PartyclesBuffer : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _target;

        /// <summary>
        /// Read buffer sized once at initialization; GetParticles fills at most its length.
        /// </summary>
        private ParticleSystem.Particle[] _particles;
        private int _frameChange;

        [SerializeField] private Texture _mainTexture;
        /// <summary>
        /// Scratch quad reused for every particle; UIVertex is a struct, so adding it to the list
        /// copies each vertex.
        /// </summary>
        private UIVertex[] _quad = new UIVertex[4];
        /// <summary>
        /// UV rectangle as (minU, minV, maxU, maxV); Initialize sets it to the whole texture,
        /// (0,0,1,1).
        /// </summary>
        private Vector4 _imageUV = Vector4.zero;

        private List<UIVertex> _bufferVertex = new List<UIVertex>();
        private List<int> _bufferIndex = new List<int>();

        /// <summary>
        /// Multiplies the final vertex positions, while _scale below multiplies only the particle
        /// half size.
        /// </summary>
        [SerializeField] private float _mainScaleFactor = 1.0f;
        [SerializeField] private float _scale = 1.0f;

        private ParticleSystem.MainModule _mainModule;

        public bool IsInitialize { get; private set; }

        public Texture Texture {
            get { return _mainTexture; }
        }

        #region Unity lifecycle

        private void OnEnable() {
            if (_target == null) {
                return;
            }

            Initialize();
        }

        private void Initialize() {
            _mainModule = _target.main;

            // The cap is applied before the array is allocated, so the array never exceeds 14000
            // entries.
            if (_target.main.maxParticles > 14000) {
                _mainModule.maxParticles = 14000;
            }

            // With the system's own renderer off, the particles appear only through the UI mesh.
            _target.GetComponent<ParticleSystemRenderer>().enabled = false;
            // Allocated only on the first initialization; a later enable keeps the existing length
            // even if maxParticles has changed.
            if (_particles == null) {
                _particles = new ParticleSystem.Particle[_mainModule.maxParticles];
            }

            _imageUV = new Vector4(0, 0, 1, 1);

            IsInitialize = true;
        }

        private void LateUpdate() {
            if (!IsInitialize) {
                return;
            }

            _bufferVertex.Clear();
            _bufferIndex.Clear();

            // Only the first count entries are valid this frame.
            var count = _target.GetParticles(_particles);
            var hasChange = true;

            for (var i = 0; i < count; i++) {
                // i << 2 equals i * 4, the particle's first vertex index; particle 3 starts at
                // vertex 12.
                AddToBuffer(_particles[i], i << 2);
            }

            if (hasChange) {
                _frameChange = Time.frameCount;
            }
        }

        #endregion

        private void AddToBuffer(ParticleSystem.Particle particle, int index) {
            Vector2 pos, p0, p1;

            var localPosition = particle.position;

            if (transform.localRotation != Quaternion.identity) {
                Rotate(ref localPosition, transform.localRotation);
            }

            // Local-space positions are used as they are, and world-space ones are brought into
            // this object's space; either way, converting to Vector2 drops Z.
            Vector2 center = _mainModule.simulationSpace == ParticleSystemSimulationSpace.Local
                ? localPosition
                : transform.InverseTransformPoint(localPosition);

            var col = particle.GetCurrentColor(_target);
            // Half the side length: a size of 10 with _scale 1 puts the corners at center ±5.
            var s = particle.GetCurrentSize(_target) * 0.5f * _scale;

            var uv = _imageUV;
            pos.x = uv.x;
            pos.y = uv.y;
            // Corners go bottom-left, top-left, top-right, bottom-right, each with the matching UV
            // corner.
            _quad[0] = UIVertex.simpleVert;
            _quad[0].color = col;
            _quad[0].uv0 = pos;

            pos.x = uv.x;
            pos.y = uv.w;
            _quad[1] = UIVertex.simpleVert;
            _quad[1].color = col;
            _quad[1].uv0 = pos;

            pos.x = uv.z;
            pos.y = uv.w;
            _quad[2] = UIVertex.simpleVert;
            _quad[2].color = col;
            _quad[2].uv0 = pos;

            pos.x = uv.z;
            pos.y = uv.y;
            _quad[3] = UIVertex.simpleVert;
            _quad[3].color = col;
            _quad[3].uv0 = pos;

            p0.x = center.x - s;
            p0.y = center.y - s;
            p1.x = center.x + s;
            p1.y = center.y + s;

            pos.x = p0.x;
            pos.y = p0.y;
            _quad[0].position = pos * _mainScaleFactor;

            pos.x = p0.x;
            pos.y = p1.y;
            _quad[1].position = pos * _mainScaleFactor;

            pos.x = p1.x;
            pos.y = p1.y;
            _quad[2].position = pos * _mainScaleFactor;

            pos.x = p1.x;
            pos.y = p0.y;
            _quad[3].position = pos * _mainScaleFactor;

            _bufferVertex.Add(_quad[0]);
            _bufferVertex.Add(_quad[1]);
            _bufferVertex.Add(_quad[2]);
            _bufferVertex.Add(_quad[3]);

            // Triangles (0,1,2) and (2,3,0) cover the quad; for index 12 these are 12,13,14 and
            // 14,15,12.
            _bufferIndex.Add(index);
            _bufferIndex.Add(index + 1);
            _bufferIndex.Add(index + 2);

            _bufferIndex.Add(index + 2);
            _bufferIndex.Add(index + 3);
            _bufferIndex.Add(index);
        }

        /// <summary>
        /// Rotates v by a unit quaternion as v + 2·q×(q×v + w·v), where q is the quaternion's
        /// vector part.
        /// </summary>
        private static void Rotate(ref Vector3 v, Quaternion rotate) {
            var p = new Vector3(rotate.x, rotate.y, rotate.z);
            v += 2f * Vector3.Cross(p, Vector3.Cross(p, v) + v * rotate.w);
        }

        /// <summary>
        /// Before the first LateUpdate both lists are empty, so the helper ends up with an empty
        /// mesh.
        /// </summary>
        public void CopyTo(VertexHelper vh) {
            vh.Clear();
            vh.AddUIVertexStream(_bufferVertex, _bufferIndex);
        }
    }
}
