/*
 * Serves several icons from one camera render texture, even in edit mode. Each enabled instance
 * registers under its group name in a static map, which GetGroup looks up. Init maps each icon
 * name, taken from a prebind list or from the content's children, to a UV origin on a grid of
 * _sizeCell steps. SetImage points a RawImage at the camera's target texture with that cell as its
 * uvRect. Enabling the object and changing its rect dimensions resize the camera and release the
 * texture; changing its children also releases the texture.
 */
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [ExecuteInEditMode]
    public class RenderMeshMultiImage : MonoBehaviour
    {
        private static readonly Dictionary<string, RenderMeshMultiImage> _instances = new Dictionary<string, RenderMeshMultiImage>();

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private string _group;

        [SerializeField]
        private Vector2 _beginPosition;

        [SerializeField]
        private Vector2 _sizeCell;

        private Dictionary<string, Vector2> _icons;

        [SerializeField]
        private bool _usePrebind;

        [SerializeField]
        private string[] _preBindNames;

        public void OnEnable()
        {
            // A later-enabled instance with the same group name replaces the earlier one in the
            // map.
            _instances[_group] = this;

            Init();
        }

        public static RenderMeshMultiImage GetGroup(string groupName)
        {
            if (!_instances.ContainsKey(groupName))
            {
                SyrinoLogger.LogError("RenderMeshMultiImage:: Not found group " + groupName);
                return null;
            }
            return _instances[groupName];
        }

        public void SetImage(RawImage image, string nameIcon)
        {
            // A null or unknown name logs an error and leaves the image unchanged.
            if (nameIcon == null || !_icons.ContainsKey(nameIcon))
            {
                SyrinoLogger.LogError("RenderMeshMultiImage:: Not found icon " + nameIcon);
                return;
            }
            image.texture = _camera.targetTexture;
            image.uvRect = new Rect(_icons[nameIcon], _sizeCell); 
        }

        private void Init()
        {
            Resize();
            UpdateElements();

            // The icon map is built once per object, so children added later get no entries; a
            // duplicate name keeps the last position.
            if (_icons == null)
            {
                _icons = new Dictionary<string, Vector2>();

                var position = _beginPosition;
                int count = _usePrebind ? _preBindNames.Length : _content.childCount;
                for (var i = 0; i < count; i++)
                {
                    var name = _usePrebind ? _preBindNames[i] : _content.GetChild(i).name;
                    _icons[name] = position;

                    // With a begin x of 0 and a cell width of 0.25, the cells at x 0, 0.25 and 0.5
                    // advance, while 0.75 + 0.5 exceeds 1 and wraps. That gives four icons per
                    // row, each new row one cell height lower in y.
                    if (position.x + _sizeCell.x * 2f <= 1f)
                    {
                        position.x += _sizeCell.x;
                        continue;
                    }

                    position.x = _beginPosition.x;
                    position.y -= _sizeCell.y;
                }
            }
        }

        private void Resize()
        {
            // The orthographic size follows the camera's world x scale.
            _camera.orthographicSize = 124.89f * _camera.transform.lossyScale.x;
            _camera.targetTexture.Release();
        }

        private void OnRectTransformDimensionsChange()
        {
            Resize();
        }

        private void OnTransformChildrenChanged()
        {
            _camera.targetTexture.Release();
            UpdateElements();
        }

        private void UpdateElements()
        {
        }
    }
}
