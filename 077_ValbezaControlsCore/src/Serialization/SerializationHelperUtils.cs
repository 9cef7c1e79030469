using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using Valbeza.PersistentDataObjects;


namespace Valbeza.Controls.Core.Serialization
{
    public static class SerializationHelperUtils
    {
        public static bool IsConvertedFromMathcad14(this DependencyObject region)
        {
            object value = region.GetValue(SerializationHelper.ConvertedFromProperty);
            // An unset property reads as null, which fails the type test, so untagged regions
            // return false.
            return value is applicationVersionType && (applicationVersionType)value == applicationVersionType.Item14;
        }

        public static void SetConvertedFromMathcad14(DependencyObject region)
        {
            region.SetValue(SerializationHelper.ConvertedFromProperty, applicationVersionType.Item14);
        }

        /// <summary>
        /// A null name uses a fresh unique temp file. An empty name returns without writing.
        /// Otherwise the file-name part is placed in the temp folder, and nothing is written if
        /// that part is empty. The part stream opens with FileMode.Create, so its content is
        /// replaced. The finally block removes the temp file even when the callback throws.
        /// </summary>
        public static void SaveToPartUsingTemporaryFile(Action<string> saveDocumentToTempFile, PackagePart part, string originalFileName = null)
        {
            bool hasOriginalName = true;
            if (originalFileName == null)
            {
                hasOriginalName = false;
            }
            else if (originalFileName.Equals(string.Empty))
            {
                return;
            }

            string tempPartName = string.Empty;
            try
            {
                if (hasOriginalName)
                {
                    string name = Path.GetFileName(originalFileName);
                    if (!string.IsNullOrEmpty(name))
                    {
                        tempPartName = Path.Combine(Path.GetTempPath(), name);
                    }
                }
                else
                {
                    tempPartName = Path.GetTempFileName();
                }

                if (!string.IsNullOrEmpty(tempPartName))
                {
                    saveDocumentToTempFile(tempPartName);

                    using (FileStream fileStream = File.Open(tempPartName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (Stream partStream = part.GetStream(FileMode.Create))
                        {
                            fileStream.CopyTo(partStream);
                        }
                    }
                }
            }
            finally
            {
                TryDeleteTemporaryFile(tempPartName);
            }
        }

        /// <summary>
        /// TryDelete the file
        /// </summary>
        public static void TryDeleteTemporaryFile(string filename)
        {
            // File.Exists is false for the empty name left when nothing was written, so that case
            // is skipped. The read-only flag is cleared first because File.Delete fails on
            // read-only files. Only errors from Delete are swallowed.
            if (File.Exists(filename))
            {
                // Remove readonly flag
                FileAttributes att = File.GetAttributes(filename);
                if ((att & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(filename, FileAttributes.Normal);
                }

                try
                {
                    File.Delete(filename);
                }
                catch (Exception)
                {

                }
            }
        }

        public static void CopyObfuscatedStream(Stream source, Stream target, int maxBufferSize = 16384)
        {
            string tempFilePath = InitializeSeekableFileStream(source, out Stream sourceSeekableStream);
            string tempFileTarget = InitializeSeekableFileStream(target, out Stream targetSeekableStream, false);

            long length = sourceSeekableStream.Length;

            // A zero-length source gives a zero-size buffer, so the loop reads nothing and the
            // target is set to length 0.
            int bufferSize = (int)Math.Min(maxBufferSize, length);
            byte[] buffer = new byte[bufferSize];
            targetSeekableStream.SetLength(length);

            sourceSeekableStream.Position = 0;
            int read;
            long readAccum = 0;
            while ((read = sourceSeekableStream.Read(buffer, 0, bufferSize)) > 0)
            {
                Obfuscate(buffer, read);
                readAccum += read;
                targetSeekableStream.Position = length - readAccum;
                targetSeekableStream.Write(buffer, 0, read);
                targetSeekableStream.Flush();
            }
            // Rewound so that FinalizeSeekableStream copies a staged target from its start.
            targetSeekableStream.Position = 0;
            DebugTools.DevAssert(length == readAccum);

            FinalizeSeekableStream(sourceSeekableStream, tempFilePath);
            FinalizeSeekableStream(targetSeekableStream, tempFileTarget, target);
        }

        private static void FinalizeSeekableStream(Stream seekableStream, string tempFilePath, Stream originalStream = null)
        {
            // A stream that was already seekable has no temp path and is left open. A staged
            // target is copied into the caller's stream before its temp file is closed and
            // deleted.
            if (tempFilePath == null || DebugTools.DevAssert(seekableStream != originalStream).Failed)
            {
                return;
            }

            if (originalStream != null)
            {
                seekableStream.CopyTo(originalStream);
            }

            seekableStream.Close();
            File.Delete(tempFilePath);
        }

        /// <summary>
        /// A non-seekable stream gets a temp file. The source is copied into it, while a target
        /// (makeCopy false) starts empty and is filled by the copy loop.
        /// </summary>
        private static string InitializeSeekableFileStream(Stream originalStream, out Stream seekableStream, bool makeCopy = true)
        {
            string tempFilePath;
            if (originalStream.CanSeek)
            {
                tempFilePath = null;
                seekableStream = originalStream;
            }
            else
            {
                tempFilePath = Path.GetTempFileName();
                seekableStream = File.Open(tempFilePath, FileMode.Create);
                if (makeCopy)
                {
                    originalStream.CopyTo(seekableStream);
                }
            }

            return tempFilePath;
        }

        public static void Obfuscate(byte[] arrData, int length = int.MaxValue)
        {
            // i and j move in from both ends, swapping and masking each pair, and with an odd
            // count the middle byte is masked once. Example: {a, b, c} becomes {M(c), M(b), M(a)}.
            // Only the first length bytes are touched.
            for (int i = 0, j = Math.Min(arrData.Length, length) - 1; i <= j; ++i, --j)
            {
                byte tmp = arrData[i];
                arrData[i] = Mask(arrData[j]);
                arrData[j] = Mask(tmp);
            }
        }

        private static byte Mask(byte data)
        {
            return (byte)((data) ^ 0xAA);
        }
    }
}
