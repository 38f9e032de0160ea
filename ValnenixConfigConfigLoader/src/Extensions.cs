/*
 * Copies source into destination from each stream's current position, in 16 KB chunks until Read
 * returns zero; neither stream is rewound or closed.
 */
using System.IO;

namespace Valnenix.Config.ConfigLoader
{
    public static class Extensions
    {
        public static void CopyTo(this Stream source, Stream destination)
        {
            byte[] buffer = new byte[16 * 1024]; // Fairly arbitrary size
            int bytesRead;

            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, bytesRead);
            }
        }
    }
}
