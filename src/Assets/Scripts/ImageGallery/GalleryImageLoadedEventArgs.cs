/*
 * Carries the URL-form path and the cropped texture from Gallery.LoadImage to GalleryImageLoaded
 * handlers; both values are fixed at construction.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.ImageGallery
{
    class GalleryImageLoadedEventArgs : EventArgs
    {
        public GalleryImageLoadedEventArgs(string path, Texture2D loadedImage)
        {
            Path = path;
            LoadedImage = loadedImage;
        }

        public string Path { get; private set; }
        public Texture2D LoadedImage { get; private set; }
    }
}
