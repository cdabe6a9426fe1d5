// Stand-in for Unity's textures: no pixels are kept; LoadImage accepts PNG and JPEG data and reads the size.
namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps only a size; unlike Unity, LoadImage stores no pixels and reads width and
    /// height from the PNG header or the first JPEG start-of-frame segment.
    /// </summary>
    public enum TextureFormat { ARGB32, RGBA32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>Takes the size from a PNG or JPEG header; false for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = big_endian(data, 16, 4);
                height = big_endian(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length; )
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = big_endian(data, i + 5, 2);
                    width = big_endian(data, i + 7, 2);
                    return true;
                }
                i += 2 + big_endian(data, i + 2, 2);
            }
            return false;
        }

        private static int big_endian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) | data[offset + i];
            return value;
        }
    }
}
