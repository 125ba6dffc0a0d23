// Replacement for the cross-promotion SDK's promotion server. Not that server: on 127.0.0.1 it
// answers the campaign list request with Promotions/campaigns.json and the update-popup check with
// Promotions/popup.json (both read from files at each request, "{server}" standing for its own
// address), and any image path with a blank PNG of the size the path names, as "image/600x800.png".
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Servers
{
    public static class PromotionServer
    {
        private static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Promotions"); } }

        public static LoopbackServer Start()
        {
            LoopbackServer server = null;
            server = new LoopbackServer(request =>
            {
                string path = request.Url.AbsolutePath;
                if (path.StartsWith("/image/")) return (200, "image/png", BlankPng(Path.GetFileNameWithoutExtension(path)));
                string file = path.StartsWith("/popup") ? "popup.json" : path.StartsWith("/service") ? "campaigns.json" : null;
                if (file == null) return (404, "text/plain", new byte[0]);
                string json = File.ReadAllText(Path.Combine(Folder, file)).Replace("{server}", server.Url);
                return (200, "application/json", Encoding.UTF8.GetBytes(json));
            });
            return server;
        }

        /// <summary>A transparent PNG, "600x800" wide and high.</summary>
        private static byte[] BlankPng(string size)
        {
            var parts = size.Split('x');
            int width = int.Parse(parts[0]), height = int.Parse(parts[1]);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var typeBytes = Encoding.ASCII.GetBytes(type);
            WriteInt(png, data.Length);
            png.Write(typeBytes, 0, 4);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Concat(typeBytes, data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(png, (int)~crc);
        }

        private static byte[] Concat(byte[] a, byte[] b) { var c = new byte[a.Length + b.Length]; a.CopyTo(c, 0); b.CopyTo(c, a.Length); return c; }
        private static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
    }
}
