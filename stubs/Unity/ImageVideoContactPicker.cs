/*
 * Stand-in for the device's image picker plugin (not its code; there is no gallery). The image the
 * user picks is the setting pickedImage; after BrowseImage its path arrives on a later frame
 * through PickerEventListener.onImageSelect.
 */
using System;
using UnityEngine;

namespace ImageVideoContactPicker
{
    public static class AndroidPicker
    {
        public static string pickedImage;

        public static void BrowseImage()
        {
            string path = pickedImage;
            Player.Later(() => PickerEventListener.ImageSelected(path));
        }
    }

    public static class PickerEventListener
    {
        public static event Action<string> onImageSelect;

        internal static void ImageSelected(string path)
        {
            if (onImageSelect != null) onImageSelect(path);
        }
    }
}
