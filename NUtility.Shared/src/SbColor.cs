/*
 * Holds a fixed table of 256 named colors keyed by a byte id and finds the table entry closest to
 * any RGB triple. Each static ColorN field initializer calls the private constructor, which writes
 * the new instance into a shared array at its id, so the whole table is filled during type
 * initialization in declaration order. Get and GetAll read that array directly, and
 * GetNearestColor scans it and ranks entries with the static GetDistance overloads, which the
 * instance overloads also delegate to. Brightness and ToString are derived from the stored channel
 * bytes on each call.
 */
using System;
#region Color

namespace NUtility.Shared {
    /// <summary>
    /// Instances exist only as the 256 static fields below, because the constructor is private.
    /// Each id from 0 to 255 is used exactly once. Ids 0–15 are the classic set, 16–231 a 6x6x6
    /// cube and 232–255 a grey ramp.
    /// </summary>
    public class SbColor {
        /// <summary>
        /// This must stay declared above every ColorN field. Static field initializers run in
        /// textual order, and each ColorN constructor writes into this array. If the array came
        /// later it would still be null when those writes happen, and type initialization would
        /// fail the first time the class is used. Its length of 256 matches the full range of a
        /// byte id.
        /// </summary>
        private static readonly SbColor[] _values = new SbColor[256]; // internal record by number

        /// <summary>
        /// The id is used as the array index, as the hash code and as the only unique key. Names
        /// and RGB values both repeat across entries.
        /// </summary>
        public readonly byte Id;
        /// <summary>
        /// The constructor forces this to upper case, so the "#c0c0c0" given for Color7 is stored
        /// as "#C0C0C0". Nothing parses it. R, G and B are passed separately, and the table keeps
        /// the two forms in step by hand.
        /// </summary>
        public readonly string Hex;
        /// <summary>
        /// This is also upper-cased by the constructor. It is not unique: "Blue3" is used for ids
        /// 19 and 20, and "DeepSkyBlue4" for 23, 24 and 25. Code that needs a distinct key must use
        /// Id.
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// The three channel bytes, each 0–255, are the only inputs to Brightness and to every
        /// GetDistance overload.
        /// </summary>
        public readonly byte R;
        public readonly byte G;
        public readonly byte B;
        /// <summary>
        /// The channels are weighted 0.299, 0.587 and 0.114. These weights sum to 1.0, so the
        /// weighted sum runs from 0 to 255. Dividing by 256 rather than 255 keeps the result just
        /// below 1. Black gives 0, white gives 255/256 ≈ 0.996, and pure red (255,0,0) gives
        /// 76.245/256 ≈ 0.298. The value is recomputed on every read.
        /// </summary>
        public float Brightness {
            get {
                return (R * 0.299f + G * 0.587f + B * 0.114f) / 256;
            }
        }
        /// <summary>
        /// Registration happens here, as each static field is initialized. A second call with the
        /// same id would overwrite the earlier slot. A null name or hex throws here during type
        /// initialization, because ToUpper is called on it.
        /// </summary>
        private SbColor(byte id, string name, string hex, byte r, byte g, byte b) {
            this.Id = id;
            this.Name = name.ToUpper();
            this.Hex = hex.ToUpper();
            this.R = r;
            this.G = g;
            this.B = b;

            // This side effect is what makes the instance visible to Get, GetAll and
            // GetNearestColor. Without it the array would stay all null, because no other code
            // fills it.
            _values[id] = this; // store internally
        }

        /// <summary>
        /// This forwards to the static overload with this instance as the first color. The result
        /// is the truncated Euclidean RGB distance, from 0 to 441.
        /// </summary>
        public int GetDistance(byte r, byte g, byte b) {
            return GetDistance(this, r, g, b);
        }
        /// <summary>
        /// This forwards to the static pair overload. The distance is symmetric, so
        /// a.GetDistance(b) equals b.GetDistance(a).
        /// </summary>
        public int GetDistance(SbColor other) {
            return GetDistance(this, other);
        }
        /// <summary>
        /// The format is upper-cased name, upper-cased hex, then the channels in parentheses. For
        /// example, Color1 prints as "MAROON #800000 (128,0,0)".
        /// </summary>
        public override string ToString() {
            return Name + " " + Hex + " (" + R + "," + G + "," + B + ")";
        }
        /// <summary>
        /// Equals is not overridden in this class, so equality stays by reference. Each id has one
        /// instance, so equal references always share a hash. Entries with identical RGB but
        /// different ids, such as Color0 and Color16, still hash differently.
        /// </summary>
        public override int GetHashCode() {
            return Id;
        }

        /// <summary>
        /// A byte can only be 0–255, which is exactly the array's index range, so this lookup
        /// cannot go out of bounds. Once type initialization has run, every slot holds an instance.
        /// </summary>
        public static SbColor Get(byte id) {
            return _values[id];
        }
        /// <summary>
        /// This returns the backing array itself, not a copy. Any element a caller assigns through
        /// it changes what Get and GetNearestColor see afterwards.
        /// </summary>
        public static SbColor[] GetAll() {
            return _values;
        }
        /// <summary>
        /// This is a linear scan over all 256 entries in id order that keeps the entry with the
        /// smallest truncated distance. Because the comparison is strict, the lowest id wins any
        /// tie. Several ids share RGB values: black matches Color0 rather than Color16, (255,0,0)
        /// matches Color9 rather than Color196, and (128,128,128) matches Color8 rather than
        /// Color244. Truncation to int adds further ties between entries whose real distances
        /// differ by less than one.
        /// </summary>
        public static SbColor GetNearestColor(byte r, byte g, byte b) {
            SbColor closest = null;
            // No real distance can exceed 441, so starting at int.MaxValue guarantees the first
            // entry is accepted. With the table filled, the result is therefore never null.
            int closestDistance = int.MaxValue;
            int a;

            foreach (SbColor c in _values) {
                // Example for the query (100,100,100): Color59 (95,95,95) gives sqrt(75) ≈ 8.66,
                // truncated to 8. Color241 (98,98,98) gives sqrt(12) ≈ 3.46, truncated to 3.
                // Color242 (108,108,108) gives sqrt(192) ≈ 13.86, truncated to 13. Color241 is
                // returned.
                a = GetDistance(c, r, g, b);
                // A strict less-than means a later entry at an equal distance never replaces the
                // earlier one. Changing this to less-or-equal would make the highest tied id win
                // instead, for example Color16 for pure black.
                if (a < closestDistance) {
                    closest = c;
                    closestDistance = a;
                }
            }
            return closest;
        }

        /// <summary>
        /// This uses only c2's channels, so the result depends on RGB alone and not on id or name.
        /// Two entries with identical RGB, such as Color15 and Color231, are at distance 0. A null
        /// c1 or c2 throws when a channel is read.
        /// </summary>
        public static int GetDistance(SbColor c1, SbColor c2) {
            return GetDistance(c1, c2.R, c2.G, c2.B);
        }
        /// <summary>
        /// Each byte is promoted to int before subtracting, so negative differences square
        /// correctly. The largest possible sum is 3 × 255² = 195075, which fits an int, and its
        /// square root 441.67 truncates to 441. Example: Color1 (128,0,0) against (100,0,0) gives
        /// sqrt(784) = 28. Unlike Brightness, the three channels are weighted equally here.
        /// </summary>
        public static int GetDistance(SbColor c1, byte r, byte g, byte b) {
            return (int)Math.Sqrt((c1.R - r) * (c1.R - r) + (c1.G - g) * (c1.G - g) + (c1.B - b) * (c1.B - b));
        }

        // Classical 16 colors
        public static readonly SbColor Color0 = new SbColor(0, "Black", "#000000", 0, 0, 0);
        /// <summary>
        /// The classic block, ids 0–15, uses channel levels 0, 128 and 255, plus 192 for Silver.
        /// Several of these RGB values recur later in the cube or the ramp. Because they have the
        /// lower ids, GetNearestColor picks these entries over their later duplicates.
        /// </summary>
        public static readonly SbColor Color1 = new SbColor(1, "Maroon", "#800000", 128, 0, 0);
        public static readonly SbColor Color2 = new SbColor(2, "Green", "#008000", 0, 128, 0);
        public static readonly SbColor Color3 = new SbColor(3, "Olive", "#808000", 128, 128, 0);
        public static readonly SbColor Color4 = new SbColor(4, "Navy", "#000080", 0, 0, 128);
        public static readonly SbColor Color5 = new SbColor(5, "Purple", "#800080", 128, 0, 128);
        public static readonly SbColor Color6 = new SbColor(6, "Teal", "#008080", 0, 128, 128);
        public static readonly SbColor Color7 = new SbColor(7, "Silver", "#c0c0c0", 192, 192, 192);
        public static readonly SbColor Color8 = new SbColor(8, "Grey", "#808080", 128, 128, 128);
        public static readonly SbColor Color9 = new SbColor(9, "Red", "#ff0000", 255, 0, 0);
        public static readonly SbColor Color10 = new SbColor(10, "Lime", "#00ff00", 0, 255, 0);
        public static readonly SbColor Color11 = new SbColor(11, "Yellow", "#ffff00", 255, 255, 0);
        public static readonly SbColor Color12 = new SbColor(12, "Blue", "#0000ff", 0, 0, 255);
        public static readonly SbColor Color13 = new SbColor(13, "Fuchsia", "#ff00ff", 255, 0, 255);
        public static readonly SbColor Color14 = new SbColor(14, "Aqua", "#00ffff", 0, 255, 255);
        public static readonly SbColor Color15 = new SbColor(15, "White", "#ffffff", 255, 255, 255);

        // 6x6x6 color cube
        public static readonly SbColor Color16 = new SbColor(16, "Grey0", "#000000", 0, 0, 0);
        /// <summary>
        /// In the cube, ids 16–231 follow id = 16 + 36·ri + 6·gi + bi. Each index from 0 to 5
        /// stands for the levels 0, 95, 135, 175, 215 and 255. For example, this entry has bi = 1,
        /// giving 17, and Color67 (95,135,175) gives 16 + 36 + 12 + 3 = 67. Color16 on the line
        /// above repeats Color0's black.
        /// </summary>
        public static readonly SbColor Color17 = new SbColor(17, "NavyBlue", "#00005f", 0, 0, 95);
        public static readonly SbColor Color18 = new SbColor(18, "DarkBlue", "#000087", 0, 0, 135);
        public static readonly SbColor Color19 = new SbColor(19, "Blue3", "#0000af", 0, 0, 175);
        public static readonly SbColor Color20 = new SbColor(20, "Blue3", "#0000d7", 0, 0, 215);
        public static readonly SbColor Color21 = new SbColor(21, "Blue1", "#0000ff", 0, 0, 255);
        public static readonly SbColor Color22 = new SbColor(22, "DarkGreen", "#005f00", 0, 95, 0);
        public static readonly SbColor Color23 = new SbColor(23, "DeepSkyBlue4", "#005f5f", 0, 95, 95);
        public static readonly SbColor Color24 = new SbColor(24, "DeepSkyBlue4", "#005f87", 0, 95, 135);
        public static readonly SbColor Color25 = new SbColor(25, "DeepSkyBlue4", "#005faf", 0, 95, 175);
        public static readonly SbColor Color26 = new SbColor(26, "DodgerBlue3", "#005fd7", 0, 95, 215);
        public static readonly SbColor Color27 = new SbColor(27, "DodgerBlue2", "#005fff", 0, 95, 255);
        public static readonly SbColor Color28 = new SbColor(28, "Green4", "#008700", 0, 135, 0);
        public static readonly SbColor Color29 = new SbColor(29, "SpringGreen4", "#00875f", 0, 135, 95);
        public static readonly SbColor Color30 = new SbColor(30, "Turquoise4", "#008787", 0, 135, 135);
        public static readonly SbColor Color31 = new SbColor(31, "DeepSkyBlue3", "#0087af", 0, 135, 175);
        public static readonly SbColor Color32 = new SbColor(32, "DeepSkyBlue3", "#0087d7", 0, 135, 215);
        public static readonly SbColor Color33 = new SbColor(33, "DodgerBlue1", "#0087ff", 0, 135, 255);
        public static readonly SbColor Color34 = new SbColor(34, "Green3", "#00af00", 0, 175, 0);
        public static readonly SbColor Color35 = new SbColor(35, "SpringGreen3", "#00af5f", 0, 175, 95);
        public static readonly SbColor Color36 = new SbColor(36, "DarkCyan", "#00af87", 0, 175, 135);
        public static readonly SbColor Color37 = new SbColor(37, "LightSeaGreen", "#00afaf", 0, 175, 175);
        public static readonly SbColor Color38 = new SbColor(38, "DeepSkyBlue2", "#00afd7", 0, 175, 215);
        public static readonly SbColor Color39 = new SbColor(39, "DeepSkyBlue1", "#00afff", 0, 175, 255);
        public static readonly SbColor Color40 = new SbColor(40, "Green3", "#00d700", 0, 215, 0);
        public static readonly SbColor Color41 = new SbColor(41, "SpringGreen3", "#00d75f", 0, 215, 95);
        public static readonly SbColor Color42 = new SbColor(42, "SpringGreen2", "#00d787", 0, 215, 135);
        public static readonly SbColor Color43 = new SbColor(43, "Cyan3", "#00d7af", 0, 215, 175);
        public static readonly SbColor Color44 = new SbColor(44, "DarkTurquoise", "#00d7d7", 0, 215, 215);
        public static readonly SbColor Color45 = new SbColor(45, "Turquoise2", "#00d7ff", 0, 215, 255);
        /// <summary>
        /// Color46 has the same RGB as Color10 (0,255,0), so GetNearestColor returns Color10 for
        /// that value.
        /// </summary>
        public static readonly SbColor Color46 = new SbColor(46, "Green1", "#00ff00", 0, 255, 0);
        public static readonly SbColor Color47 = new SbColor(47, "SpringGreen2", "#00ff5f", 0, 255, 95);
        public static readonly SbColor Color48 = new SbColor(48, "SpringGreen1", "#00ff87", 0, 255, 135);
        public static readonly SbColor Color49 = new SbColor(49, "MediumSpringGreen", "#00ffaf", 0, 255, 175);
        public static readonly SbColor Color50 = new SbColor(50, "Cyan2", "#00ffd7", 0, 255, 215);
        /// <summary>
        /// Color51 (0,255,255) repeats Color14. This is the last entry with red index 0, ending the
        /// first 36-entry red block.
        /// </summary>
        public static readonly SbColor Color51 = new SbColor(51, "Cyan1", "#00ffff", 0, 255, 255);
        /// <summary>
        /// Red index 1, level 95, starts here at 16 + 36 = 52. Every later block of 36 ids begins
        /// with the next red level, at 88, 124, 160 and 196.
        /// </summary>
        public static readonly SbColor Color52 = new SbColor(52, "DarkRed", "#5f0000", 95, 0, 0);
        public static readonly SbColor Color53 = new SbColor(53, "DeepPink4", "#5f005f", 95, 0, 95);
        public static readonly SbColor Color54 = new SbColor(54, "Purple4", "#5f0087", 95, 0, 135);
        public static readonly SbColor Color55 = new SbColor(55, "Purple4", "#5f00af", 95, 0, 175);
        public static readonly SbColor Color56 = new SbColor(56, "Purple3", "#5f00d7", 95, 0, 215);
        public static readonly SbColor Color57 = new SbColor(57, "BlueViolet", "#5f00ff", 95, 0, 255);
        public static readonly SbColor Color58 = new SbColor(58, "Orange4", "#5f5f00", 95, 95, 0);
        public static readonly SbColor Color59 = new SbColor(59, "Grey37", "#5f5f5f", 95, 95, 95);
        public static readonly SbColor Color60 = new SbColor(60, "MediumPurple4", "#5f5f87", 95, 95, 135);
        public static readonly SbColor Color61 = new SbColor(61, "SlateBlue3", "#5f5faf", 95, 95, 175);
        public static readonly SbColor Color62 = new SbColor(62, "SlateBlue3", "#5f5fd7", 95, 95, 215);
        public static readonly SbColor Color63 = new SbColor(63, "RoyalBlue1", "#5f5fff", 95, 95, 255);
        public static readonly SbColor Color64 = new SbColor(64, "Chartreuse4", "#5f8700", 95, 135, 0);
        public static readonly SbColor Color65 = new SbColor(65, "DarkSeaGreen4", "#5f875f", 95, 135, 95);
        public static readonly SbColor Color66 = new SbColor(66, "PaleTurquoise4", "#5f8787", 95, 135, 135);
        public static readonly SbColor Color67 = new SbColor(67, "SteelBlue", "#5f87af", 95, 135, 175);
        public static readonly SbColor Color68 = new SbColor(68, "SteelBlue3", "#5f87d7", 95, 135, 215);
        public static readonly SbColor Color69 = new SbColor(69, "CornflowerBlue", "#5f87ff", 95, 135, 255);
        public static readonly SbColor Color70 = new SbColor(70, "Chartreuse3", "#5faf00", 95, 175, 0);
        public static readonly SbColor Color71 = new SbColor(71, "DarkSeaGreen4", "#5faf5f", 95, 175, 95);
        public static readonly SbColor Color72 = new SbColor(72, "CadetBlue", "#5faf87", 95, 175, 135);
        public static readonly SbColor Color73 = new SbColor(73, "CadetBlue", "#5fafaf", 95, 175, 175);
        public static readonly SbColor Color74 = new SbColor(74, "SkyBlue3", "#5fafd7", 95, 175, 215);
        public static readonly SbColor Color75 = new SbColor(75, "SteelBlue1", "#5fafff", 95, 175, 255);
        public static readonly SbColor Color76 = new SbColor(76, "Chartreuse3", "#5fd700", 95, 215, 0);
        public static readonly SbColor Color77 = new SbColor(77, "PaleGreen3", "#5fd75f", 95, 215, 95);
        public static readonly SbColor Color78 = new SbColor(78, "SeaGreen3", "#5fd787", 95, 215, 135);
        public static readonly SbColor Color79 = new SbColor(79, "Aquamarine3", "#5fd7af", 95, 215, 175);
        public static readonly SbColor Color80 = new SbColor(80, "MediumTurquoise", "#5fd7d7", 95, 215, 215);
        public static readonly SbColor Color81 = new SbColor(81, "SteelBlue1", "#5fd7ff", 95, 215, 255);
        public static readonly SbColor Color82 = new SbColor(82, "Chartreuse2", "#5fff00", 95, 255, 0);
        public static readonly SbColor Color83 = new SbColor(83, "SeaGreen2", "#5fff5f", 95, 255, 95);
        public static readonly SbColor Color84 = new SbColor(84, "SeaGreen1", "#5fff87", 95, 255, 135);
        public static readonly SbColor Color85 = new SbColor(85, "SeaGreen1", "#5fffaf", 95, 255, 175);
        public static readonly SbColor Color86 = new SbColor(86, "Aquamarine1", "#5fffd7", 95, 255, 215);
        public static readonly SbColor Color87 = new SbColor(87, "DarkSlateGray2", "#5fffff", 95, 255, 255);
        /// <summary>
        /// Red index 2 (level 135) starts at 16 + 72 = 88. Inside each block, green steps every 6
        /// ids and blue every id.
        /// </summary>
        public static readonly SbColor Color88 = new SbColor(88, "DarkRed", "#870000", 135, 0, 0);
        public static readonly SbColor Color89 = new SbColor(89, "DeepPink4", "#87005f", 135, 0, 95);
        public static readonly SbColor Color90 = new SbColor(90, "DarkMagenta", "#870087", 135, 0, 135);
        public static readonly SbColor Color91 = new SbColor(91, "DarkMagenta", "#8700af", 135, 0, 175);
        public static readonly SbColor Color92 = new SbColor(92, "DarkViolet", "#8700d7", 135, 0, 215);
        public static readonly SbColor Color93 = new SbColor(93, "Purple", "#8700ff", 135, 0, 255);
        public static readonly SbColor Color94 = new SbColor(94, "Orange4", "#875f00", 135, 95, 0);
        public static readonly SbColor Color95 = new SbColor(95, "LightPink4", "#875f5f", 135, 95, 95);
        public static readonly SbColor Color96 = new SbColor(96, "Plum4", "#875f87", 135, 95, 135);
        public static readonly SbColor Color97 = new SbColor(97, "MediumPurple3", "#875faf", 135, 95, 175);
        public static readonly SbColor Color98 = new SbColor(98, "MediumPurple3", "#875fd7", 135, 95, 215);
        public static readonly SbColor Color99 = new SbColor(99, "SlateBlue1", "#875fff", 135, 95, 255);
        public static readonly SbColor Color100 = new SbColor(100, "Yellow4", "#878700", 135, 135, 0);
        public static readonly SbColor Color101 = new SbColor(101, "Wheat4", "#87875f", 135, 135, 95);
        public static readonly SbColor Color102 = new SbColor(102, "Grey53", "#878787", 135, 135, 135);
        public static readonly SbColor Color103 = new SbColor(103, "LightSlateGrey", "#8787af", 135, 135, 175);
        public static readonly SbColor Color104 = new SbColor(104, "MediumPurple", "#8787d7", 135, 135, 215);
        public static readonly SbColor Color105 = new SbColor(105, "LightSlateBlue", "#8787ff", 135, 135, 255);
        public static readonly SbColor Color106 = new SbColor(106, "Yellow4", "#87af00", 135, 175, 0);
        public static readonly SbColor Color107 = new SbColor(107, "DarkOliveGreen3", "#87af5f", 135, 175, 95);
        public static readonly SbColor Color108 = new SbColor(108, "DarkSeaGreen", "#87af87", 135, 175, 135);
        public static readonly SbColor Color109 = new SbColor(109, "LightSkyBlue3", "#87afaf", 135, 175, 175);
        public static readonly SbColor Color110 = new SbColor(110, "LightSkyBlue3", "#87afd7", 135, 175, 215);
        public static readonly SbColor Color111 = new SbColor(111, "SkyBlue2", "#87afff", 135, 175, 255);
        public static readonly SbColor Color112 = new SbColor(112, "Chartreuse2", "#87d700", 135, 215, 0);
        public static readonly SbColor Color113 = new SbColor(113, "DarkOliveGreen3", "#87d75f", 135, 215, 95);
        public static readonly SbColor Color114 = new SbColor(114, "PaleGreen3", "#87d787", 135, 215, 135);
        public static readonly SbColor Color115 = new SbColor(115, "DarkSeaGreen3", "#87d7af", 135, 215, 175);
        public static readonly SbColor Color116 = new SbColor(116, "DarkSlateGray3", "#87d7d7", 135, 215, 215);
        public static readonly SbColor Color117 = new SbColor(117, "SkyBlue1", "#87d7ff", 135, 215, 255);
        public static readonly SbColor Color118 = new SbColor(118, "Chartreuse1", "#87ff00", 135, 255, 0);
        public static readonly SbColor Color119 = new SbColor(119, "LightGreen", "#87ff5f", 135, 255, 95);
        public static readonly SbColor Color120 = new SbColor(120, "LightGreen", "#87ff87", 135, 255, 135);
        public static readonly SbColor Color121 = new SbColor(121, "PaleGreen1", "#87ffaf", 135, 255, 175);
        public static readonly SbColor Color122 = new SbColor(122, "Aquamarine1", "#87ffd7", 135, 255, 215);
        public static readonly SbColor Color123 = new SbColor(123, "DarkSlateGray1", "#87ffff", 135, 255, 255);
        /// <summary>
        /// Red index 3 (level 175) starts at 16 + 108 = 124.
        /// </summary>
        public static readonly SbColor Color124 = new SbColor(124, "Red3", "#af0000", 175, 0, 0);
        public static readonly SbColor Color125 = new SbColor(125, "DeepPink4", "#af005f", 175, 0, 95);
        public static readonly SbColor Color126 = new SbColor(126, "MediumVioletRed", "#af0087", 175, 0, 135);
        public static readonly SbColor Color127 = new SbColor(127, "Magenta3", "#af00af", 175, 0, 175);
        public static readonly SbColor Color128 = new SbColor(128, "DarkViolet", "#af00d7", 175, 0, 215);
        public static readonly SbColor Color129 = new SbColor(129, "Purple", "#af00ff", 175, 0, 255);
        public static readonly SbColor Color130 = new SbColor(130, "DarkOrange3", "#af5f00", 175, 95, 0);
        public static readonly SbColor Color131 = new SbColor(131, "IndianRed", "#af5f5f", 175, 95, 95);
        public static readonly SbColor Color132 = new SbColor(132, "HotPink3", "#af5f87", 175, 95, 135);
        public static readonly SbColor Color133 = new SbColor(133, "MediumOrchid3", "#af5faf", 175, 95, 175);
        public static readonly SbColor Color134 = new SbColor(134, "MediumOrchid", "#af5fd7", 175, 95, 215);
        public static readonly SbColor Color135 = new SbColor(135, "MediumPurple2", "#af5fff", 175, 95, 255);
        public static readonly SbColor Color136 = new SbColor(136, "DarkGoldenrod", "#af8700", 175, 135, 0);
        public static readonly SbColor Color137 = new SbColor(137, "LightSalmon3", "#af875f", 175, 135, 95);
        public static readonly SbColor Color138 = new SbColor(138, "RosyBrown", "#af8787", 175, 135, 135);
        public static readonly SbColor Color139 = new SbColor(139, "Grey63", "#af87af", 175, 135, 175);
        public static readonly SbColor Color140 = new SbColor(140, "MediumPurple2", "#af87d7", 175, 135, 215);
        public static readonly SbColor Color141 = new SbColor(141, "MediumPurple1", "#af87ff", 175, 135, 255);
        public static readonly SbColor Color142 = new SbColor(142, "Gold3", "#afaf00", 175, 175, 0);
        public static readonly SbColor Color143 = new SbColor(143, "DarkKhaki", "#afaf5f", 175, 175, 95);
        public static readonly SbColor Color144 = new SbColor(144, "NavajoWhite3", "#afaf87", 175, 175, 135);
        public static readonly SbColor Color145 = new SbColor(145, "Grey69", "#afafaf", 175, 175, 175);
        public static readonly SbColor Color146 = new SbColor(146, "LightSteelBlue3", "#afafd7", 175, 175, 215);
        public static readonly SbColor Color147 = new SbColor(147, "LightSteelBlue", "#afafff", 175, 175, 255);
        public static readonly SbColor Color148 = new SbColor(148, "Yellow3", "#afd700", 175, 215, 0);
        public static readonly SbColor Color149 = new SbColor(149, "DarkOliveGreen3", "#afd75f", 175, 215, 95);
        public static readonly SbColor Color150 = new SbColor(150, "DarkSeaGreen3", "#afd787", 175, 215, 135);
        public static readonly SbColor Color151 = new SbColor(151, "DarkSeaGreen2", "#afd7af", 175, 215, 175);
        public static readonly SbColor Color152 = new SbColor(152, "LightCyan3", "#afd7d7", 175, 215, 215);
        public static readonly SbColor Color153 = new SbColor(153, "LightSkyBlue1", "#afd7ff", 175, 215, 255);
        public static readonly SbColor Color154 = new SbColor(154, "GreenYellow", "#afff00", 175, 255, 0);
        public static readonly SbColor Color155 = new SbColor(155, "DarkOliveGreen2", "#afff5f", 175, 255, 95);
        public static readonly SbColor Color156 = new SbColor(156, "PaleGreen1", "#afff87", 175, 255, 135);
        public static readonly SbColor Color157 = new SbColor(157, "DarkSeaGreen2", "#afffaf", 175, 255, 175);
        public static readonly SbColor Color158 = new SbColor(158, "DarkSeaGreen1", "#afffd7", 175, 255, 215);
        public static readonly SbColor Color159 = new SbColor(159, "PaleTurquoise1", "#afffff", 175, 255, 255);
        /// <summary>
        /// Red index 4 (level 215) starts at 16 + 144 = 160.
        /// </summary>
        public static readonly SbColor Color160 = new SbColor(160, "Red3", "#d70000", 215, 0, 0);
        public static readonly SbColor Color161 = new SbColor(161, "DeepPink3", "#d7005f", 215, 0, 95);
        public static readonly SbColor Color162 = new SbColor(162, "DeepPink3", "#d70087", 215, 0, 135);
        public static readonly SbColor Color163 = new SbColor(163, "Magenta3", "#d700af", 215, 0, 175);
        public static readonly SbColor Color164 = new SbColor(164, "Magenta3", "#d700d7", 215, 0, 215);
        public static readonly SbColor Color165 = new SbColor(165, "Magenta2", "#d700ff", 215, 0, 255);
        public static readonly SbColor Color166 = new SbColor(166, "DarkOrange3", "#d75f00", 215, 95, 0);
        public static readonly SbColor Color167 = new SbColor(167, "IndianRed", "#d75f5f", 215, 95, 95);
        public static readonly SbColor Color168 = new SbColor(168, "HotPink3", "#d75f87", 215, 95, 135);
        public static readonly SbColor Color169 = new SbColor(169, "HotPink2", "#d75faf", 215, 95, 175);
        public static readonly SbColor Color170 = new SbColor(170, "Orchid", "#d75fd7", 215, 95, 215);
        public static readonly SbColor Color171 = new SbColor(171, "MediumOrchid1", "#d75fff", 215, 95, 255);
        public static readonly SbColor Color172 = new SbColor(172, "Orange3", "#d78700", 215, 135, 0);
        public static readonly SbColor Color173 = new SbColor(173, "LightSalmon3", "#d7875f", 215, 135, 95);
        public static readonly SbColor Color174 = new SbColor(174, "LightPink3", "#d78787", 215, 135, 135);
        public static readonly SbColor Color175 = new SbColor(175, "Pink3", "#d787af", 215, 135, 175);
        public static readonly SbColor Color176 = new SbColor(176, "Plum3", "#d787d7", 215, 135, 215);
        public static readonly SbColor Color177 = new SbColor(177, "Violet", "#d787ff", 215, 135, 255);
        public static readonly SbColor Color178 = new SbColor(178, "Gold3", "#d7af00", 215, 175, 0);
        public static readonly SbColor Color179 = new SbColor(179, "LightGoldenrod3", "#d7af5f", 215, 175, 95);
        public static readonly SbColor Color180 = new SbColor(180, "Tan", "#d7af87", 215, 175, 135);
        public static readonly SbColor Color181 = new SbColor(181, "MistyRose3", "#d7afaf", 215, 175, 175);
        public static readonly SbColor Color182 = new SbColor(182, "Thistle3", "#d7afd7", 215, 175, 215);
        public static readonly SbColor Color183 = new SbColor(183, "Plum2", "#d7afff", 215, 175, 255);
        public static readonly SbColor Color184 = new SbColor(184, "Yellow3", "#d7d700", 215, 215, 0);
        public static readonly SbColor Color185 = new SbColor(185, "Khaki3", "#d7d75f", 215, 215, 95);
        public static readonly SbColor Color186 = new SbColor(186, "LightGoldenrod2", "#d7d787", 215, 215, 135);
        public static readonly SbColor Color187 = new SbColor(187, "LightYellow3", "#d7d7af", 215, 215, 175);
        public static readonly SbColor Color188 = new SbColor(188, "Grey84", "#d7d7d7", 215, 215, 215);
        public static readonly SbColor Color189 = new SbColor(189, "LightSteelBlue1", "#d7d7ff", 215, 215, 255);
        public static readonly SbColor Color190 = new SbColor(190, "Yellow2", "#d7ff00", 215, 255, 0);
        public static readonly SbColor Color191 = new SbColor(191, "DarkOliveGreen1", "#d7ff5f", 215, 255, 95);
        public static readonly SbColor Color192 = new SbColor(192, "DarkOliveGreen1", "#d7ff87", 215, 255, 135);
        public static readonly SbColor Color193 = new SbColor(193, "DarkSeaGreen1", "#d7ffaf", 215, 255, 175);
        public static readonly SbColor Color194 = new SbColor(194, "Honeydew2", "#d7ffd7", 215, 255, 215);
        public static readonly SbColor Color195 = new SbColor(195, "LightCyan1", "#d7ffff", 215, 255, 255);
        /// <summary>
        /// Red index 5 (level 255) starts at 16 + 180 = 196. This entry repeats Color9's RGB
        /// (255,0,0), so the nearest-color search never returns it for an exact match.
        /// </summary>
        public static readonly SbColor Color196 = new SbColor(196, "Red1", "#ff0000", 255, 0, 0);
        public static readonly SbColor Color197 = new SbColor(197, "DeepPink2", "#ff005f", 255, 0, 95);
        public static readonly SbColor Color198 = new SbColor(198, "DeepPink1", "#ff0087", 255, 0, 135);
        public static readonly SbColor Color199 = new SbColor(199, "DeepPink1", "#ff00af", 255, 0, 175);
        public static readonly SbColor Color200 = new SbColor(200, "Magenta2", "#ff00d7", 255, 0, 215);
        /// <summary>
        /// Color201 (255,0,255) has the same RGB as Color13, which has the lower id and wins ties.
        /// </summary>
        public static readonly SbColor Color201 = new SbColor(201, "Magenta1", "#ff00ff", 255, 0, 255);
        public static readonly SbColor Color202 = new SbColor(202, "OrangeRed1", "#ff5f00", 255, 95, 0);
        public static readonly SbColor Color203 = new SbColor(203, "IndianRed1", "#ff5f5f", 255, 95, 95);
        public static readonly SbColor Color204 = new SbColor(204, "IndianRed1", "#ff5f87", 255, 95, 135);
        public static readonly SbColor Color205 = new SbColor(205, "HotPink", "#ff5faf", 255, 95, 175);
        public static readonly SbColor Color206 = new SbColor(206, "HotPink", "#ff5fd7", 255, 95, 215);
        public static readonly SbColor Color207 = new SbColor(207, "MediumOrchid1", "#ff5fff", 255, 95, 255);
        public static readonly SbColor Color208 = new SbColor(208, "DarkOrange", "#ff8700", 255, 135, 0);
        public static readonly SbColor Color209 = new SbColor(209, "Salmon1", "#ff875f", 255, 135, 95);
        public static readonly SbColor Color210 = new SbColor(210, "LightCoral", "#ff8787", 255, 135, 135);
        public static readonly SbColor Color211 = new SbColor(211, "PaleVioletRed1", "#ff87af", 255, 135, 175);
        public static readonly SbColor Color212 = new SbColor(212, "Orchid2", "#ff87d7", 255, 135, 215);
        public static readonly SbColor Color213 = new SbColor(213, "Orchid1", "#ff87ff", 255, 135, 255);
        public static readonly SbColor Color214 = new SbColor(214, "Orange1", "#ffaf00", 255, 175, 0);
        public static readonly SbColor Color215 = new SbColor(215, "SandyBrown", "#ffaf5f", 255, 175, 95);
        public static readonly SbColor Color216 = new SbColor(216, "LightSalmon1", "#ffaf87", 255, 175, 135);
        public static readonly SbColor Color217 = new SbColor(217, "LightPink1", "#ffafaf", 255, 175, 175);
        public static readonly SbColor Color218 = new SbColor(218, "Pink1", "#ffafd7", 255, 175, 215);
        public static readonly SbColor Color219 = new SbColor(219, "Plum1", "#ffafff", 255, 175, 255);
        public static readonly SbColor Color220 = new SbColor(220, "Gold1", "#ffd700", 255, 215, 0);
        public static readonly SbColor Color221 = new SbColor(221, "LightGoldenrod2", "#ffd75f", 255, 215, 95);
        public static readonly SbColor Color222 = new SbColor(222, "LightGoldenrod2", "#ffd787", 255, 215, 135);
        public static readonly SbColor Color223 = new SbColor(223, "NavajoWhite1", "#ffd7af", 255, 215, 175);
        public static readonly SbColor Color224 = new SbColor(224, "MistyRose1", "#ffd7d7", 255, 215, 215);
        public static readonly SbColor Color225 = new SbColor(225, "Thistle1", "#ffd7ff", 255, 215, 255);
        /// <summary>
        /// Color226 (255,255,0) repeats Color11.
        /// </summary>
        public static readonly SbColor Color226 = new SbColor(226, "Yellow1", "#ffff00", 255, 255, 0);
        public static readonly SbColor Color227 = new SbColor(227, "LightGoldenrod1", "#ffff5f", 255, 255, 95);
        public static readonly SbColor Color228 = new SbColor(228, "Khaki1", "#ffff87", 255, 255, 135);
        public static readonly SbColor Color229 = new SbColor(229, "Wheat1", "#ffffaf", 255, 255, 175);
        public static readonly SbColor Color230 = new SbColor(230, "Cornsilk1", "#ffffd7", 255, 255, 215);
        /// <summary>
        /// This is the last cube id: 16 + 180 + 30 + 5 = 231. Its RGB equals Color15's white, so
        /// Color15 is returned for (255,255,255).
        /// </summary>
        public static readonly SbColor Color231 = new SbColor(231, "Grey100", "#ffffff", 255, 255, 255);

        // Grayscale ramp
        public static readonly SbColor Color232 = new SbColor(232, "Grey3", "#080808", 8, 8, 8);
        /// <summary>
        /// The grey ramp, ids 232–255, follows value = 8 + 10·(id − 232). This entry gives 18, and
        /// the entry above it gives 8. None of these values sits on a cube level, so the ramp fills
        /// the gaps between cube greys.
        /// </summary>
        public static readonly SbColor Color233 = new SbColor(233, "Grey7", "#121212", 18, 18, 18);
        public static readonly SbColor Color234 = new SbColor(234, "Grey11", "#1c1c1c", 28, 28, 28);
        public static readonly SbColor Color235 = new SbColor(235, "Grey15", "#262626", 38, 38, 38);
        public static readonly SbColor Color236 = new SbColor(236, "Grey19", "#303030", 48, 48, 48);
        public static readonly SbColor Color237 = new SbColor(237, "Grey23", "#3a3a3a", 58, 58, 58);
        public static readonly SbColor Color238 = new SbColor(238, "Grey27", "#444444", 68, 68, 68);
        public static readonly SbColor Color239 = new SbColor(239, "Grey30", "#4e4e4e", 78, 78, 78);
        public static readonly SbColor Color240 = new SbColor(240, "Grey35", "#585858", 88, 88, 88);
        public static readonly SbColor Color241 = new SbColor(241, "Grey39", "#626262", 98, 98, 98);
        public static readonly SbColor Color242 = new SbColor(242, "Grey42", "#6c6c6c", 108, 108, 108);
        public static readonly SbColor Color243 = new SbColor(243, "Grey46", "#767676", 118, 118, 118);
        /// <summary>
        /// 8 + 10·12 = 128, the same as Color8's (128,128,128), so Color8 wins that exact match.
        /// </summary>
        public static readonly SbColor Color244 = new SbColor(244, "Grey50", "#808080", 128, 128, 128);
        public static readonly SbColor Color245 = new SbColor(245, "Grey54", "#8a8a8a", 138, 138, 138);
        public static readonly SbColor Color246 = new SbColor(246, "Grey58", "#949494", 148, 148, 148);
        public static readonly SbColor Color247 = new SbColor(247, "Grey62", "#9e9e9e", 158, 158, 158);
        public static readonly SbColor Color248 = new SbColor(248, "Grey66", "#a8a8a8", 168, 168, 168);
        public static readonly SbColor Color249 = new SbColor(249, "Grey70", "#b2b2b2", 178, 178, 178);
        public static readonly SbColor Color250 = new SbColor(250, "Grey74", "#bcbcbc", 188, 188, 188);
        public static readonly SbColor Color251 = new SbColor(251, "Grey78", "#c6c6c6", 198, 198, 198);
        public static readonly SbColor Color252 = new SbColor(252, "Grey82", "#d0d0d0", 208, 208, 208);
        public static readonly SbColor Color253 = new SbColor(253, "Grey85", "#dadada", 218, 218, 218);
        public static readonly SbColor Color254 = new SbColor(254, "Grey89", "#e4e4e4", 228, 228, 228);
        /// <summary>
        /// 8 + 10·23 = 238 is the top of the ramp. Near-white queries fall to Color15 instead. For
        /// (250,250,250), Color15 is at truncated distance 8, while this entry is at 20.
        /// </summary>
        public static readonly SbColor Color255 = new SbColor(255, "Grey93", "#eeeeee", 238, 238, 238);

    }
}
#endregion
