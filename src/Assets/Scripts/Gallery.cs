/*
 * Lets the player pick a picture from the Android gallery, loads it as a square texture and raises
 * GalleryImageLoaded with it. OpenGallery first checks read-storage permission, then asks a native
 * Java class to open the picker, passing this object's name and the method name so the chosen file
 * path comes back to OnImageUrlReceived. That method starts the LoadImage coroutine, which frees
 * the previous custom avatar texture, reads the file through WWW, crops it with CropToBox and
 * raises the event. The component destroys its own GameObject after a load attempt on an existing
 * file, so each instance serves one pick.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.ImageGallery;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts
{
    class Gallery : MonoBehaviour
    {
        /// <summary>
        /// Created on the first OpenGallery call that has permission, then reused by later calls.
        /// </summary>
        private AndroidJavaClass _medialLibraryMainActivity;

        public event EventHandler<GalleryImageLoadedEventArgs> GalleryImageLoaded;

        public void OpenGallery()
        {
            var readExternalStoragePermission = Permissions.PermissionHelper.Permission.READ_EXTERNAL_STORAGE;
            // Without the permission, only the rationale dialog is shown and the picker isn't
            // opened in this call.
            if (!Permissions.PermissionHelper.IsPermissionGranted(readExternalStoragePermission))
            {
                UI.Views.Shared.ShowViewHandler.ShowContentDialog<Permissions.PermissionRationaleView>(
                    "MediaAccessRationaleDialog", "MESSAGE_WARNING_HEADER",
                    (contentDialog, go) =>
                    {
                        go.GetComponent<Permissions.PermissionRationaleView>().TextKey =
                            "ACCESS_MEDIA_PERMISSION_RATIONALE_MESSAGE";
                    }, true);
            }
            else
            {

                if (_medialLibraryMainActivity == null)
                    _medialLibraryMainActivity = new AndroidJavaClass("ru.zentenex.durak.MedialLibraryMainActivity");

                _medialLibraryMainActivity.CallStatic("openGallery", global::Zentenex.Helper.AndroidNativeHelper.CurrentActivity, name, "OnImageUrlReceived");
            }
        }

        private void OnImageUrlReceived(string message)
        {
            // The coroutine is started through Dispatcher.InvokeAsync rather than directly inside
            // the native callback.
            Dispatcher.InvokeAsync(() => { StartCoroutine(LoadImage(message)); });
        }

        IEnumerator LoadImage(string path)
        {
            if (!File.Exists(path))
            {
                global::Zentenex.Helper.SyrinoLogger.LogError("LoadImage() file is not exist!");
                yield break;
            }

            

            //Destroy old image first
            if (PlayerDataStorage.AvatarImage != null && !DefaultAvatarsCache.Instance.ContainsSprite(PlayerDataStorage.AvatarImage))
            {
                // Sprites held by DefaultAvatarsCache are shared and left alone; only a texture
                // from an earlier custom pick is destroyed.
                Destroy(PlayerDataStorage.AvatarImage.texture);
                //as we destroyed the image itself, let's destroy assets, that's not in use right now
                Resources.UnloadUnusedAssets();
            }

            path = "file://" + path;
            WWW file = null;
            try
            {
                //Create an image with URL (not path!)
                file = new WWW(path);
            }
            catch (Exception ex)
            {
                global::Zentenex.Helper.SyrinoLogger.LogError("LoadImage() Exception: " + ex);
            }

            //Wait for image to be loaded
            yield return file;

            // file stays null when the WWW constructor threw; the yield above then only waited one
            // frame.
            if (file != null)
            {
                if (string.IsNullOrEmpty(file.error))
                {
                    Texture2D tex = file.texture;
                    if (tex != null)
                    {
                        //Crop the image
                        tex = CropToBox(tex);

                        GalleryImageLoaded?.Invoke(this, new GalleryImageLoadedEventArgs(path, tex));
                    }
                }
                else
                {
                    global::Zentenex.Helper.SyrinoLogger.LogError("LoadImage() error: " + file.error);
                }
            }
            else
            {
                global::Zentenex.Helper.SyrinoLogger.LogError("LoadImage():: loaded file is null");
            }

            // Reached after every outcome except a missing file, which returns early and leaves
            // the object alive.
            Destroy(gameObject);
        }

        /// <summary>
        /// Cuts out the centred square whose side is the smaller dimension. x ends up as the row
        /// offset and y as the column offset, which is why they are passed to GetPixels as (y, x).
        /// For a 100x300 (width x height) image, x = 100 and rows 100-199 are kept; for 300x100, y
        /// = 100 and columns 100-199 are kept.
        /// </summary>
        public Texture2D CropToBox(Texture2D texture)
        {
            int texHeig = texture.height;
            int texWidth = texture.width;
            int x = 0;
            int y = 0;

            if (texHeig > texWidth)
            {
                x = (texHeig - texWidth) / 2;
                texHeig = texWidth;
            }
            if (texWidth > texHeig)
            {
                y = (texWidth - texHeig) / 2;
                texWidth = texHeig;
            }
            Color[] C = texture.GetPixels(y, x, texWidth, texHeig);
            // The result is a new RGBA32 texture without mipmaps; Apply uploads the pixels set
            // just before it.
            Texture2D newTexture = new Texture2D(texWidth, texHeig, TextureFormat.RGBA32, false);
            newTexture.SetPixels(C);
            newTexture.Apply();
            return newTexture;
        }

        void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
