// Stand-in for UnityEngine.Texture and Texture2D: a texture keeps its pixels in memory. ReadPixels reads the
// screen, which shows nothing here (all black); EncodeToPNG writes a real PNG (unfiltered rows) of the pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly int m_Width;
        readonly int m_Height;
        readonly TextureFormat m_Format;
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture2D: negative size");
            m_Width = width;
            m_Height = height;
            m_Format = format;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        // Copies a block of the screen (black: nothing is drawn) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            Color black = new Color(0f, 0f, 0f, 1f);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, black);
        }

        // Would upload the pixels to the graphics card; with nothing drawn, the pixels in memory are all there is.
        public void Apply()
        {
        }

        // RGB24 gives an 8-bit RGB PNG, other formats RGBA; rows top first, as PNG stores them.
        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[m_Height * (1 + m_Width * channels)];
            int i = 0;
            for (int row = m_Height - 1; row >= 0; row--)
            {
                raw[i++] = 0;   // filter: none
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = m_Pixels[row * m_Width + x];
                    raw[i++] = ToByte(c.r);
                    raw[i++] = ToByte(c.g);
                    raw[i++] = ToByte(c.b);
                    if (alpha) raw[i++] = ToByte(c.a);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;                         // bit depth
            header[9] = (byte)(alpha ? 6 : 2);     // colour type: RGBA / RGB
            WriteChunk(png, "IHDR", header);
            MemoryStream data = new MemoryStream();
            using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            WriteInt(b, 0, data.Length);
            for (int k = 0; k < 4; k++) b[4 + k] = (byte)type[k];
            Array.Copy(data, 0, b, 8, data.Length);
            WriteInt(b, 8 + data.Length, (int)Crc(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }

        static uint[] crcTable;

        static uint Crc(byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
