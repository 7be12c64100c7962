// Stand-in for AndroidX.ExifInterface.Media.ExifInterface (Xamarin.AndroidX): reads the EXIF orientation of a JPEG image.
using System.IO;

namespace AndroidX.ExifInterface.Media
{
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        private const ushort OrientationTagId = 0x0112;

        private readonly int? _orientation;

        public ExifInterface(Stream inputStream)
        {
            _orientation = ReadOrientation(inputStream);
        }

        public virtual int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && _orientation.HasValue ? _orientation.Value : defaultValue;

        /// <summary>Finds the APP1 Exif segment of a JPEG and the orientation entry of its first image directory.</summary>
        private static int? ReadOrientation(Stream stream)
        {
            var reader = new BinaryReader(stream);
            try
            {
                if (reader.ReadByte() != 0xFF || reader.ReadByte() != 0xD8)
                {
                    return null;
                }

                while (true)
                {
                    if (reader.ReadByte() != 0xFF)
                    {
                        return null;
                    }

                    var marker = reader.ReadByte();
                    var length = (reader.ReadByte() << 8) | reader.ReadByte();
                    var segment = reader.ReadBytes(length - 2);
                    if (marker == 0xE1 && segment.Length > 14 && segment[0] == 'E' && segment[1] == 'x' && segment[2] == 'i' && segment[3] == 'f')
                    {
                        return FromTiff(segment, 6);
                    }

                    if (marker == 0xDA || marker == 0xD9)
                    {
                        return null;
                    }
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        private static int? FromTiff(byte[] data, int start)
        {
            var little = data[start] == 'I';
            int U16(int at) => little ? data[at] | (data[at + 1] << 8) : (data[at] << 8) | data[at + 1];
            int U32(int at) => little ? U16(at) | (U16(at + 2) << 16) : (U16(at) << 16) | U16(at + 2);

            var ifd = start + U32(start + 4);
            if (ifd + 2 > data.Length)
            {
                return null;
            }

            var count = U16(ifd);
            for (var i = 0; i < count; i++)
            {
                var entry = ifd + 2 + i * 12;
                if (entry + 12 > data.Length)
                {
                    return null;
                }

                if (U16(entry) == OrientationTagId)
                {
                    return U16(entry + 8);
                }
            }

            return null;
        }
    }
}
