/*
 * Describes a guild banner as three packed 32-bit colors and three single-byte image settings,
 * read from and written to a binary buffer in a fixed 15-byte layout. Colors keep alpha in the top
 * byte followed by red, green and blue, and the get and set helpers pack and unpack that form. The
 * buffer constructor and Serialize must keep the same field order.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Guilds
{
    public class GuildBanner
    {
        /// <summary>
        /// Adds up to 15 and must match what Serialize writes.
        /// </summary>
        public const int SERIALIZED_BYTE_COUNT = 4/*uint*/ + 4/*uint*/ + 4/*uint*/ + 1/*byte*/ + 1/*byte*/ + 1/*byte*/;

        public byte FrontImg;
        public byte ImgFlip;

        /// <summary>
        /// A newly constructed banner is not empty because of the non-zero defaults below; only
        /// Reset or reading all-zero data makes this true.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return BackColor == 0 && BackImgColor == 0 && FrontImgColor == 0 && BackImg == 0 && FrontImg == 0 && ImgFlip == 0;
            }
        }

        public uint BackColor = 0xFF222C48;
        public uint BackImgColor = 0xFF000000;
        public uint FrontImgColor = 0xFFDDD172;
        public byte BackImg = 4;

        public GuildBanner()
        {
        }

        public GuildBanner(IBinaryBuffer data)
        {
            BackColor = data.GetUInt();
            BackImgColor = data.GetUInt();
            FrontImgColor = data.GetUInt();
            BackImg = data.GetByte();
            FrontImg = data.GetByte();
            ImgFlip = data.GetByte();
        }

        public void Reset()
        {
            BackColor = 0;
            BackImgColor = 0;
            FrontImgColor = 0;
            BackImg = 0;
            FrontImg = 0;
            ImgFlip = 0;
        }

        public void CopyFrom(GuildBanner other)
        {
            BackColor = other.BackColor;
            BackImgColor = other.BackImgColor;
            FrontImgColor = other.FrontImgColor;
            BackImg = other.BackImg;
            FrontImg = other.FrontImg;
            ImgFlip = other.ImgFlip;
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write(BackColor);
            data.Write(BackImgColor);
            data.Write(FrontImgColor);
            data.Write(BackImg);
            data.Write(FrontImg);
            data.Write(ImgFlip);
        }

        /// <summary>
        /// Compares all six fields; a null argument returns false.
        /// </summary>
        public bool Equals(GuildBanner other)
        {
            if (other == null)
                return false;

            return BackColor == other.BackColor &&
                BackImgColor == other.BackImgColor &&
                FrontImgColor == other.FrontImgColor &&
                BackImg == other.BackImg &&
                FrontImg == other.FrontImg &&
                ImgFlip == other.ImgFlip;
        }

        public void GetBackColor(out byte r, out byte g, out byte b, out byte a)
        {
            UIntToColor(BackColor, out r, out g, out b, out a);
        }

        public void GetBackImageColor(out byte r, out byte g, out byte b, out byte a)
        {
            UIntToColor(BackImgColor, out r, out g, out b, out a);
        }

        public void GetFrontImageColor(out byte r, out byte g, out byte b, out byte a)
        {
            UIntToColor(FrontImgColor, out r, out g, out b, out a);
        }

        /// <summary>
        /// Back colors are always stored with alpha 255; only the front image color takes a caller
        /// alpha.
        /// </summary>
        public void SetBackColor(byte r, byte g, byte b)
        {
            BackColor = ColorToUInt(r, g, b, 255);
        }

        public void SetBackImageColor(byte r, byte g, byte b)
        {
            BackImgColor = ColorToUInt(r, g, b, 255);
        }

        public void SetFrontImageColor(byte r, byte g, byte b, byte a)
        {
            FrontImgColor = ColorToUInt(r, g, b, a);
        }

        private static uint ColorToUInt(byte r, byte g, byte b, byte a)
        {
            // Packs as AARRGGBB, so r=1, g=2, b=3, a=255 gives 0xFF010203; UIntToColor reverses it
            // by shifting and truncating to a byte.
            return ((uint)a) << 24 | ((uint)r) << 16 | ((uint)g) << 8 | b;
        }

        private static void UIntToColor(uint color, out byte r, out byte g, out byte b, out byte a)
        {
            a = (byte)(color >> 24);
            r = (byte)(color >> 16);
            g = (byte)(color >> 8);
            b = (byte)(color);
        }
    }
}
