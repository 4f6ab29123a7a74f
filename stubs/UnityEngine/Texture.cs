// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture): they keep their size, settings
// and pixels in memory; nothing is uploaded to a GPU.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum FilterMode { Bilinear = 1 }

    public class Texture : Object
    {
        int m_Width, m_Height;
        Color32[] m_Pixels; // row 0 is the bottom row, as Unity's pixel coordinates

        public int width { get { return m_Width; } set { m_Width = Math.Max(0, value); } }
        public int height { get { return m_Height; } set { m_Height = Math.Max(0, value); } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal Color32[] Pixels
        {
            get
            {
                int n = width * height;
                if (m_Pixels == null || m_Pixels.Length != n) m_Pixels = new Color32[n];
                return m_Pixels;
            }
        }

        // Nearest-pixel copy of the whole source into this texture, scaled to this size.
        internal void CopyScaledFrom(Texture source)
        {
            if (source == null || source.width == 0 || source.height == 0) return;
            var src = source.Pixels; var dst = Pixels;
            int w = m_Width, h = m_Height, sw = source.m_Width, sh = source.m_Height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    dst[y * w + x] = src[(y * sh / h) * sw + x * sw / w];
        }

        internal void Fill(Color32 c)
        {
            var p = Pixels;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// Only the size is kept: format, mipChain and linear are ignored, and every pixel is
        /// stored as a Color32. Unity's texture keeps its format and mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width; this.height = height;
        }

        // Reads a rectangle of the active render texture into this texture at (destX, destY).
        // With no active render texture (the screen) there is nothing to read.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            if (rt == null) return;
            var src = rt.Pixels; var dst = Pixels;
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            int srcWidth = rt.width, srcHeight = rt.height, dstWidth = width, dstHeight = height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sx = sx0 + x, sy = sy0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= srcWidth || sy >= srcHeight || dx < 0 || dy < 0 || dx >= dstWidth || dy >= dstHeight) continue;
                    dst[dy * dstWidth + dx] = src[sy * srcWidth + sx];
                }
        }

        // Reads a PNG file (8-bit grey, grey-alpha, RGB or RGBA, not interlaced) into this texture,
        // which takes the image's size. Other images are refused and leave the texture as it is.
        public bool LoadImage(byte[] data)
        {
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
                int w = 0, h = 0, channels = 0;
                var idat = new MemoryStream();
                for (int at = 8; at + 8 <= data.Length;)
                {
                    int len = (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
                    string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                    int body = at + 8;
                    if (type == "IHDR")
                    {
                        w = (data[body] << 24) | (data[body + 1] << 16) | (data[body + 2] << 8) | data[body + 3];
                        h = (data[body + 4] << 24) | (data[body + 5] << 16) | (data[body + 6] << 8) | data[body + 7];
                        int colourType = data[body + 9];
                        channels = colourType == 0 ? 1 : colourType == 2 ? 3 : colourType == 4 ? 2 : colourType == 6 ? 4 : 0;
                        if (data[body + 8] != 8 || data[body + 12] != 0 || channels == 0) return false;
                    }
                    else if (type == "IDAT") idat.Write(data, body, len);
                    else if (type == "IEND") break;
                    at = body + len + 4;
                }
                if (w <= 0 || h <= 0) return false;
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                var bytes = raw.ToArray();
                int stride = w * channels;
                if (bytes.Length < h * (stride + 1)) return false;
                var prev = new byte[stride];
                var row = new byte[stride];
                var pixels = new Color32[w * h];
                for (int y = 0; y < h; y++)
                {
                    int filter = bytes[y * (stride + 1)];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                        int x = bytes[y * (stride + 1) + 1 + i];
                        int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                        int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                        row[i] = (byte)(x + pred);
                    }
                    for (int px = 0; px < w; px++)
                    {
                        int o = px * channels;
                        byte r = row[o], g = channels >= 3 ? row[o + 1] : r, bl = channels >= 3 ? row[o + 2] : r;
                        byte al = channels == 4 ? row[o + 3] : channels == 2 ? row[o + 1] : (byte)255;
                        pixels[(h - 1 - y) * w + px] = new Color32(r, g, bl, al);
                    }
                    var t = prev; prev = row; row = t;
                }
                width = w; height = h;
                Array.Copy(pixels, Pixels, pixels.Length);
                return true;
            }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException) { return false; }
        }

        public void Apply() { }

        // Compression is a GPU format; the pixels stay as they are.
        public void Compress(bool highQuality) { }

        // The pixels as an 8-bit RGBA PNG file.
        public byte[] EncodeToPNG()
        {
            var pixels = Pixels;
            int w = width, h = height, at = 0;
            var raw = new byte[h * (1 + 4 * w)];
            for (int y = h - 1; y >= 0; y--)
            {
                raw[at++] = 0; // filter: none
                for (int x = 0; x < w; x++)
                {
                    var c = pixels[y * w + x];
                    raw[at++] = c.r; raw[at++] = c.g; raw[at++] = c.b; raw[at++] = c.a;
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width); WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = 6; // 8 bits, RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            WriteBigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            WriteBigEndian(buf, 8 + data.Length, Crc32.Compute(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public bool enableRandomWrite { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        /// <summary>
        /// depth, format and readWrite are ignored here, while Unity's RenderTexture keeps its
        /// depth buffer bits and format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            this.width = width; this.height = height;
        }

        // The pixels live in memory from the start: there is nothing more to create.
        public bool Create() { return true; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            // Each call makes a new texture, and ReleaseTemporary only clears active when it is
            // the texture released. Unity keeps released temporaries in a pool and hands one back
            // to a later request with the same settings.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && active == temp) active = null;
        }
    }

    // CRC-32 (the zlib/PNG polynomial), also used for Animator.StringToHash.
    internal static class Crc32
    {
        static readonly uint[] Table = Build();
        static uint[] Build()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        public static uint Compute(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = Table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
