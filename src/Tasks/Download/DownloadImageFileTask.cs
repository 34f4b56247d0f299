using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// Presents the operation of downloading image file.
    /// </summary>
    public class DownloadImageFileTask : DownloadFileTask
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadImageFileTask"/> class.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="imageUrl">The image URL.</param>
        /// <param name="existBehavior">The exist behavior.</param>
        /// <param name="userState">State of the user.</param>
        public DownloadImageFileTask(
            string folder,
            string imageUrl,
            DownloadFileExistBehavior existBehavior,
            object userState)
            : base(
                folder, GetImageCacheFileName(imageUrl),
                imageUrl, string.Empty, existBehavior, userState)
        { }

        /// <summary>
        /// Creates or gets task of downloading file from image URL.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="imageUrl">The image URL.</param>
        /// <param name="existBehavior">The exist behavior.</param>
        /// <param name="userState">State of the user.</param>
        /// <returns></returns>
        public static IDownloadFileTask Get(
            string folder,
            string imageUrl,
            DownloadFileExistBehavior existBehavior,
            object userState)
        {
			// This uses the same file name rule as the constructor, so both routes point at one
			// cache file.
			return DownloadServices.Instance.Tasks.Add(
                folder, GetImageCacheFileName(imageUrl),
                imageUrl, string.Empty, existBehavior, userState);
        }

        /// <summary>
        /// Gets the name of the image cache file.
        /// </summary>
        /// <param name="imageUrl">The image URL.</param>
        /// <returns></returns>
        public static string GetImageCacheFileName(string imageUrl)
        {
            if (!string.IsNullOrEmpty(imageUrl))
            {
                // A relative or malformed address throws here, and the caller gets the error.
                Uri uri = new Uri(imageUrl);

                string name;
                if (uri.Segments.Length > 0)
                {
                    name = Uri.UnescapeDataString(
                        uri.Segments[uri.Segments.Length - 1]);
                }
                else
                {
                    name = uri.GetComponents(
                        UriComponents.Path, UriFormat.Unescaped);
                }

                // The dot is stripped here because the format adds it back, only when there is
                // an extension.
                string extension = Path.GetExtension(name).TrimStart(new char[] { '.' });
                string fileName = Path.GetFileNameWithoutExtension(name);

                // The hash of the whole address separates addresses that share a last segment.
                // It is the same in every run, so a cached file is found again.
                uint hash = BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(imageUrl)), 0);
                return string.Format(extension.Length > 0 ? "{0}_{1}.{2}" : "{0}_{1}", fileName,
                    hash, extension);
            }
            // Null or empty addresses give an empty name, so the cache path is just the folder.
            return string.Empty;
        }

        /// <summary>
        /// Gets the full path of cache file.
        /// </summary>
        /// <param name="imageUrl">The image URL.</param>
        /// <param name="cachePath">The cache path.</param>
        /// <returns></returns>
        public static string GetImageCacheFilePath(string imageUrl, string cachePath)
        {
            return Path.Combine(cachePath, GetImageCacheFileName(imageUrl));
        }
    }
}
