// Stand-in for Unity's UnityEngine (engine not available here): Texture2D; knows its size, reads it from PNG/JPEG bytes
// (LoadImage) and writes a real PNG (EncodeToPNG: the loaded PNG bytes, or a blank transparent image of its size).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        byte[] encoded;   // PNG bytes last loaded, written back unchanged

        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Unlike Unity, which decodes the image into pixels, this stub reads only the width and
        /// height from the PNG header or the first JPEG frame marker, and keeps the bytes only when
        /// they are a PNG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            encoded = null;
            int w, h;
            if (ReadPngSize(data, out w, out h)) encoded = (byte[])data.Clone();
            else if (!ReadJpegSize(data, out w, out h))
            {
                width = 8; height = 8;   // Unity's "bad image" placeholder size
                return false;
            }
            width = w; height = h;
            return true;
        }

        /// <summary>
        /// Unity encodes the texture's current pixels, but this stub returns the last loaded PNG
        /// unchanged, or else an all-transparent PNG of the texture's size. A JPEG that was loaded
        /// therefore comes back as a blank image.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            if (encoded != null) return (byte[])encoded.Clone();
            int w = Math.Max(width, 1), h = Math.Max(height, 1);
            var raw = new byte[(w * 4 + 1) * h];   // each row: filter 0, then RGBA zeros
            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new byte[13];
                PutInt(ihdr, 0, w); PutInt(ihdr, 4, h);
                ihdr[8] = 8; ihdr[9] = 6;   // 8 bits, RGBA
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", idat);
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 0x50 || d[2] != 0x4E || d[3] != 0x47) return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return w > 0 && h > 0;
        }

        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) return false;
                byte m = d[i + 1];
                int len = (d[i + 2] << 8) | d[i + 3];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }
}
