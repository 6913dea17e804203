/*
 * Returns a device id kept in a file in the public Documents directory, so the same id is returned
 * on later calls and runs while that file exists. On first use it creates a GUID, stores a
 * transformed form of it through WriteStoredId, and returns the plain GUID. Later runs read the
 * file back through ReadStoredId and apply the opposite helpers to each third of the string. Any
 * exception yields an empty id.
 */
using System;
using System.IO;
using Assets.Scripts.UI.Extensions;
using Zentenex.Helper;
using UnityEngine;
using Assets.Multiplayer.Service;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Authentication
{
    class AndroidUniqueID
    {
        /// <summary>
        /// Caches the id for the process; an empty result fails the check below, so each later call
        /// tries again.
        /// </summary>
        private static string _uniqueGenericId;

        public AndroidUniqueID()
        {

        }

        public static string GetID()
        {
            if (!string.IsNullOrEmpty(_uniqueGenericId))
                return _uniqueGenericId;

            string UUID = string.Empty;

            string documentsPath = AndroidPathHelper.GetExternalStoragePublicDocumentsDirectory();

            try
            {
                // With no documents path the id stays empty.
                if (!string.IsNullOrEmpty(documentsPath))
                {

                    SyrinoLogger.LogError(string.Format("Is documents directory {0} exists: {1}", documentsPath, Directory.Exists(documentsPath)));

                    if (!Directory.Exists(documentsPath))
                    {
                        Directory.CreateDirectory(documentsPath);
                    }

                    string filePath = Path.Combine(documentsPath, "durak_online.data");

                    SyrinoLogger.LogError(string.Format("Is file {0} exists: {1}", filePath, File.Exists(filePath)));

                    if (!File.Exists(filePath))
                    {
                        UUID = Guid.NewGuid().ToString();
                        // A GUID string is 36 characters, so the thirds are characters 0–11, 12–23
                        // and 24–35. The first goes through DecrementEachLetter(13), the second
                        // through IncrementEachLetter(8), and the third is reversed.
                        string obfuscatedString = UUID.Substring(0, UUID.Length / 3).DecrementEachLetter(13) + UUID.Substring(UUID.Length / 3, UUID.Length / 3).IncrementEachLetter(8)
                                                  + UUID.Substring((UUID.Length / 3)*2, UUID.Length / 3).Reverse();

                        FileStream file = File.Create(filePath);
                        WriteStoredId(file, obfuscatedString);
                        file.Close();

                        // If the file cannot be found after writing, the id is discarded rather
                        // than returned unstored.
                        if (!File.Exists(filePath))
                        {
                            UUID = string.Empty;
                        }
                    }
                    else
                    {
                        FileStream file = File.Open(filePath, FileMode.Open, FileAccess.Read);

                        if (file.CanRead)
                        {
                            UUID = ReadStoredId(file);
                            // Applies the opposite helper with the same amount to each of the
                            // first two thirds and reverses the last third again, mirroring the
                            // write step.
                            UUID = UUID.Substring(0, UUID.Length / 3).IncrementEachLetter(13) + UUID.Substring(UUID.Length / 3, UUID.Length / 3).DecrementEachLetter(8)
                                                      + UUID.Substring((UUID.Length / 3) * 2, UUID.Length / 3).Reverse();
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Read and format errors, including ReadStoredId's IOExceptions, end here and
                // yield an empty id.
                SyrinoLogger.LogError(e.Message);
                UUID = string.Empty;
            }

            _uniqueGenericId = UUID;

            return UUID;
        }

        /// <summary>
        /// The layout must stay in step with ReadStoredId: a 0 byte, four Int32 values (16 bytes),
        /// a 6 byte, one Int32, the length-prefixed string, then a trailing byte.
        /// </summary>
        private static void WriteStoredId(Stream stream, string value)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)0);
            writer.Write(1);
            writer.Write(-1);
            writer.Write(1);
            writer.Write(0);
            writer.Write((byte)6);
            writer.Write(1);
            writer.Write(value);
            writer.Write((byte)11);
            writer.Flush();
        }

        private static string ReadStoredId(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (reader.ReadByte() != 0)
            {
                throw new IOException("Unexpected id file header");
            }
            // Skips the four Int32 values written after the first byte; the trailing byte after
            // the string is never read.
            reader.ReadBytes(16);
            if (reader.ReadByte() != 6)
            {
                throw new IOException("Unexpected id file record");
            }
            reader.ReadInt32();
            return reader.ReadString();
        }
    }
}
