/*
 * Manages one temporary file that holds a PNG image. A save creates a temp file name and writes to
 * it only while no name is stored. LoadBitmap reads an image fully into memory. CleanStorage
 * optionally deletes the file and always forgets the name, so the next save writes a fresh file.
 */
namespace Valbeza.Controls.Core
{
    using System;
    using System.IO;
    using System.Windows.Media.Imaging;
    using Valbeza.Wpf;

    public class TemporaryStorageHelper
    {
        public string StorageFileName { get; set; }

        public void SaveIfFileNameNullOrEmpty(Func<BitmapSource> getImageSource)
        {
            // The image delegate runs only when a save actually happens, so no image is produced
            // when a file already exists.
            this.SaveIfFileNameNullOrEmpty(filename => { TemporaryStorageHelper.SaveBitmap(filename, getImageSource); });
        }

        private static void SaveBitmap(string filename, Func<BitmapSource> getImageSource)
        {
            // FileMode.Create overwrites the zero-byte file that Path.GetTempFileName already
            // created.
            using (var fileStream = File.Open(filename, FileMode.Create))
            {
                getImageSource().EncodePngImage(fileStream);
            }
        }

        public BitmapSource LoadBitmap(string filename)
        {
            // Expects to be called only while no storage file name is set.
            DebugTools.DevAssert(this.StorageFileName == null);
            var image = new BitmapImage();
            using (var fileStream = File.Open(filename, FileMode.Open))
            {
                image.BeginInit();
                image.StreamSource = fileStream;
                // OnLoad reads the whole stream during EndInit, so the bitmap stays usable after
                // the using block closes the file.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            
            return image;
        }

        public void CleanStorage(bool deleteFile)
        {
            if (deleteFile && string.IsNullOrEmpty(this.StorageFileName) == false)
            {
                // Any delete failure is swallowed, and the name is cleared anyway.
                try
                {
                    File.Delete(this.StorageFileName);
                }
                catch
                {
                }
            }

            // Cleared even when deleteFile is false, which leaves the file on disk but no longer
            // tracked.
            this.StorageFileName = null;
        }

        public void SaveIfFileNameNullOrEmpty(Action<string> save)
        {
            if (string.IsNullOrEmpty(this.StorageFileName))
            {
                // The name is stored before save runs, so later calls see a file name and do not
                // save again.
                this.StorageFileName = Path.GetTempFileName();
                save(this.StorageFileName);
            }
        }
    }
}
