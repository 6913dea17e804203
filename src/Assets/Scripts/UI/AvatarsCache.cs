/*
 * Caches avatar downloads by URL so each address is fetched once and the result is shared. Load
 * returns the single LoadTextureTask for a URL, either creating it or asking the existing one to
 * retry. Each task downloads the image in a coroutine and decodes it into a centered sprite. It
 * records a sprite-to-URL entry in a static map and passes the sprite, or null, to its listeners.
 * GetUrlBySprite reads that map back. Callers pair AddListener with Cancel, which counts listeners
 * and stops the download when the count reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extensions.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.UI {
    /// <summary>
    /// Кэширует загрузку аватаров, благодаря которой избегаем многочисленных загрузок одного файла из интернета
    /// </summary>
    public class AvatarsCache : MonoBehaviour {
        
        /// <summary>
        /// This map is static, so one task per URL is shared by every caller; the code here never
        /// removes entries.
        /// </summary>
        private static readonly Dictionary<string, LoadTextureTask> Tasks = new Dictionary<string, LoadTextureTask>();
        /// <summary>
        /// Reverse map from each decoded sprite to the URL it came from, filled only when a load
        /// succeeds.
        /// </summary>
        private static readonly Dictionary<Sprite, string> _sprites = new Dictionary<Sprite, string>();

        public class LoadTextureTask {
            /// <summary>
            /// Counts AddListener calls not yet matched by Cancel; at zero the coroutine is stopped
            /// and all listeners are dropped.
            /// </summary>
            private int _useTaskCount;
            private ITask _coroutine;
            private string _url;
            
            public LoadTextureTask(string url) {
                _useTaskCount = 0;
                TryLoad(url);
            }

            private event Action<Sprite> _setSprite;

            public Texture2D Texture { get; private set; }

            public Sprite Sprite { get; private set; }

            public bool IsTextureLoaded { get; private set; }

            public string Url {
                get { return _url; }
            }

            /// <summary>
            /// Downloads only while no sprite is held. A different URL, or a missing or stopped
            /// coroutine, starts the download, while a running one for the same URL is left alone.
            /// The coroutine object is created once and reused.
            /// </summary>
            public void TryLoad(string url) {
                if (Sprite == null) {
                    IsTextureLoaded = false;
                }
                
                if (!IsTextureLoaded) {
                    if (_url != url || _coroutine == null || _coroutine.IsStoped) {
                        _url = url;
                        if (_coroutine == null) {
                            _coroutine = new TaskCoroutine(LoadTexture);
                        }

                        _coroutine.Start();
                    }
                }
            }
            
            public void AddListener(Action<Sprite> action) {
                _setSprite += action;
                ++_useTaskCount;
            }

            /// <summary>
            /// With two listeners, the first Cancel only unsubscribes its own action. The second
            /// brings the count to 0, stops the download and clears every subscriber.
            /// </summary>
            public void Cancel(Action<Sprite> action) {
                --_useTaskCount;
                if (_useTaskCount == 0) {
                    if (_coroutine != null) {
                        _coroutine.Stop();
                    }
                    
                    _setSprite = null;
                } else {
                    _setSprite -= action;
                }
            }

            private IEnumerator LoadTexture() {
                // The URL is copied first so that the sprite is recorded under the address that
                // was actually requested.
                var url = _url;
                UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
                yield return www.SendWebRequest();

                if (string.IsNullOrEmpty(www.error) && www.downloadHandler.data != null) {
                    // LoadImage replaces the 4x4 size with the decoded image's size. A failed
                    // decode leaves both Sprite and Texture null.
                    var texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    Sprite = texture.LoadImage(www.downloadHandler.data) ? CreateSprite(texture) : null;
                    Texture = Sprite != null ? texture : null;
                } else {
                    Texture = null;
                    Sprite = null;
                }

                www?.Dispose();

                var sprite = Sprite;
                // Set even on failure; because TryLoad clears this flag whenever Sprite is null, a
                // failed URL is fetched again on the next Load.
                IsTextureLoaded = true;
                if (sprite != null) {
                    _sprites[sprite] = url;
                }

                // Listeners receive null when the download or the decode failed.
                _setSprite?.Invoke(sprite);
            }


            private Sprite CreateSprite(Texture2D texture) {
                var rect = new Rect(0f, 0f, texture.width, texture.height);
                // The pivot is at the center and the scale is 100 pixels per unit.
                var sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100f);
                sprite.texture.wrapMode = TextureWrapMode.Clamp;
                return sprite;
            }
        }


        /// <summary>
        /// The first call for a URL creates the task and starts it; later calls return the same
        /// task and let TryLoad restart it if it has no sprite.
        /// </summary>
        public static LoadTextureTask Load(string url) {
            LoadTextureTask task;
            if (!Tasks.ContainsKey(url)) {
                Tasks[url] = task = new LoadTextureTask(url);
            } else {
                task = Tasks[url];
                task.TryLoad(url);
            }

            return task;
        }

        /// <summary>
        /// Returns null for a null sprite or for one that no successful load here produced.
        /// </summary>
        public static string GetUrlBySprite(Sprite sprite) {
            if (sprite == null) {
                return null;
            }

            if (!_sprites.ContainsKey(sprite)) {
                return null;
            }

            return _sprites[sprite];
        }
    }
}
