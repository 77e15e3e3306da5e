// Plain stand-in for Unity's textures, written for this project: pixels live in a byte array on the
// CPU only (no renderer, no GPU upload). PNG encoding and decoding go through StbImageWriteSharp and
// StbImageSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
    // Numbers as in Unity, so serialized values keep their meaning.
    public enum TextureFormat {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object {
        protected Texture() { }

        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    // Whatever format is asked for, pixels are kept as ARGB32: 4 bytes a pixel in A, R, G, B order,
    // rows stored bottom row first as in Unity. Mipmaps are not kept.
    public class Texture2D : Texture {
        byte[] _data;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Failed to create texture because of invalid parameters (" + width + "x" + height + ").");
            // A new texture's contents are not defined by Unity; here they start transparent black.
            Reinitialize(width, height);
        }

        void Reinitialize(int w, int h) {
            width = w;
            height = h;
            _data = new byte[w * h * 4];
        }

        // Out-of-range coordinates are clamped or wrapped according to wrapMode.
        int Index(int x, int y) {
            if (wrapMode == TextureWrapMode.Clamp) {
                x = x < 0 ? 0 : x >= width ? width - 1 : x;
                y = y < 0 ? 0 : y >= height ? height - 1 : y;
            } else {
                x %= width;
                if (x < 0) x += width;
                y %= height;
                if (y < 0) y += height;
            }
            return (y * width + x) * 4;
        }

        void Write(int i, Color color) {
            Color32 c = color;
            _data[i] = c.a;
            _data[i + 1] = c.r;
            _data[i + 2] = c.g;
            _data[i + 3] = c.b;
        }

        Color Read(int i) {
            return new Color32(_data[i + 1], _data[i + 2], _data[i + 3], _data[i]);
        }

        public void SetPixel(int x, int y, Color color) {
            Write(Index(x, y), color);
        }

        public Color GetPixel(int x, int y) {
            return Read(Index(x, y));
        }

        public Color[] GetPixels() {
            return GetPixels(0, 0, width, height);
        }

        // The block must lie inside the texture; no wrapping here. Result is row by row from the bottom.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
            if (blockWidth <= 0 || blockHeight <= 0 || x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + "x" + blockHeight
                    + " in a " + width + "x" + height + " texture).");
            var colors = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    colors[j * blockWidth + i] = Read(((y + j) * width + x + i) * 4);
            return colors;
        }

        public void SetPixels(Color[] colors) {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < width * height)
                throw new ArgumentException("SetPixels: array size " + colors.Length + " must be at least width*height (" + width * height + ").");
            for (int i = 0; i < width * height; i++)
                Write(i * 4, colors[i]);
        }

        // No GPU copy to update.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public byte[] GetRawTextureData() {
            return (byte[])_data.Clone();
        }

        public void LoadRawTextureData(byte[] data) {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (data.Length != _data.Length)
                throw new ArgumentException("LoadRawTextureData: " + data.Length + " bytes given, " + _data.Length + " expected for "
                    + width + "x" + height + " ARGB32.");
            Buffer.BlockCopy(data, 0, _data, 0, data.Length);
        }

        // 8-bit RGBA PNG. PNG rows run top to bottom, so rows are flipped.
        public byte[] EncodeToPNG() {
            var rgba = new byte[_data.Length];
            for (int y = 0; y < height; y++) {
                int src = y * width * 4, dst = (height - 1 - y) * width * 4;
                for (int x = 0; x < width * 4; x += 4) {
                    rgba[dst + x] = _data[src + x + 1];
                    rgba[dst + x + 1] = _data[src + x + 2];
                    rgba[dst + x + 2] = _data[src + x + 3];
                    rgba[dst + x + 3] = _data[src + x];
                }
            }
            using (var stream = new MemoryStream()) {
                new ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        // Takes the image's own size. Returns false, leaving the texture as it was, when the bytes
        // are missing or are not an image stb can read (PNG, JPG and the like).
        public bool LoadImage(byte[] data, bool markNonReadable = false) {
            if (data == null || data.Length == 0) return false;
            ImageResult image;
            try {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            } catch (Exception) {
                return false;
            }
            if (image == null || image.Data == null || image.Width <= 0 || image.Height <= 0) return false;
            Reinitialize(image.Width, image.Height);
            for (int y = 0; y < height; y++) {
                int src = (height - 1 - y) * width * 4, dst = y * width * 4;
                for (int x = 0; x < width * 4; x += 4) {
                    _data[dst + x] = image.Data[src + x + 3];
                    _data[dst + x + 1] = image.Data[src + x];
                    _data[dst + x + 2] = image.Data[src + x + 1];
                    _data[dst + x + 3] = image.Data[src + x + 2];
                }
            }
            return true;
        }
    }
}
