/*
 * Asks the Android OS, through Unity's Java bridge, for the absolute path of the public Documents
 * directory. On success the path is also logged. On any exception the message is logged and an
 * empty string is returned.
 */
using System;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    internal class AndroidPathHelper
    {
        public static string GetExternalStoragePublicDocumentsDirectory()
        {
            // Stays empty if any step throws, so callers must treat an empty result as no path.
            var result = string.Empty;
            try
            {

                // The using block disposes the Java class handle when the block ends.
                using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
                {
                    // Reads the name of the Documents directory constant, which
                    // getExternalStoragePublicDirectory takes as its argument.
                    string directory_download = environment.GetStatic<string>("DIRECTORY_DOCUMENTS");
                    AndroidJavaObject directory_download_file = environment.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", directory_download);
                    result = directory_download_file.Call<string>("getAbsolutePath");
                    SyrinoLogger.LogError("Documents path: " + result);
                }

            }
    
            catch (Exception e)
            {
                SyrinoLogger.LogError(e.Message);
            }

            return result;
        }
    }
}
