// Stand-in for JPGEncoder, the community Unity script that encodes a Texture2D as a JPEG file's bytes:
// it takes the texture's pixels when made, as the script does, and hands the encoding to BitMiracle.LibJpeg.NET.
using System.IO;
using BitMiracle.LibJpeg;
using UnityEngine;

public class JPGEncoder
{
    private readonly SampleRow[] rows;
    private readonly int quality;
    private byte[] bytes;

    public JPGEncoder(Texture2D texture, float quality)
    {
        Color32[] pixels = texture.GetPixels32();
        rows = new SampleRow[texture.height];
        for (int y = 0; y < texture.height; y++)
        {
            byte[] row = new byte[texture.width * 3];
            for (int x = 0; x < texture.width; x++)
            {
                // Unity's rows run bottom up, a JPEG's top down.
                Color32 pixel = pixels[(texture.height - 1 - y) * texture.width + x];
                row[x * 3] = pixel.r;
                row[x * 3 + 1] = pixel.g;
                row[x * 3 + 2] = pixel.b;
            }
            rows[y] = new SampleRow(row, texture.width, 8, 3);
        }
        this.quality = (int)quality;
    }

    public void DoEncoding()
    {
        using (JpegImage image = new JpegImage(rows, Colorspace.RGB))
        using (MemoryStream stream = new MemoryStream())
        {
            image.WriteJpeg(stream, new CompressionParameters { Quality = quality });
            bytes = stream.ToArray();
        }
    }

    public byte[] GetBytes()
    {
        return bytes;
    }
}
