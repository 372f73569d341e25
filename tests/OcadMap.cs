/*
 * Builds an OCAD 8 or 9 map in memory and writes it in one pass. The body stream holds everything
 * after the 48-byte header, so each block offset is 48 plus the body length when that block
 * starts. The header is written last, once those offsets are known. Symbol and Element only queue
 * data, which Write lays out. The static readers open the file again by header offsets, or through
 * the program's OCADfile, so the tests can see what the program wrote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OCADtransformer.Tests
{
    /// <summary>
    /// Writes a small OCAD 8 or 9 map with its parts forward in the order the program reads them:
    /// header, setup (8) or parameter strings (9), symbol block and symbols, element index block
    /// and elements. Reads back what the tests look at.
    /// </summary>
    public class OcadMap
    {
        public short Version = 8;
        public byte FileType = 0;
        public double Scale = 15000, OffsetX = 1500000, OffsetY = 6500000;
        /// <summary>What ends the version 9 parameter string after its angle.</summary>
        public string Tail = "\0";
        readonly List<int[]> symbols = new List<int[]>();
        readonly List<int[]> elements = new List<int[]>();

        public OcadMap(short version = 8) { Version = version; }

        /// <summary>sym is the number as stored: 201.0 is 2010 in version 8, 201000 in 9.</summary>
        public OcadMap Symbol(int sym, int extent, byte status = 0)
        {
            // Kept as symbol, extent and status; Write uses all three.
            symbols.Add(new[] { sym, extent, status });
            return this;
        }

        public OcadMap Element(int sym, params int[] xy)
        {
            // e[0] holds the symbol and the rest are the x,y values in order.
            var e = new int[xy.Length + 1];
            e[0] = sym;
            xy.CopyTo(e, 1);
            elements.Add(e);
            return this;
        }

        public string ParameterString()
        {
            // Scale is joined in the current culture, while the offsets use invariant culture with
            // two decimals, so x 1500000 becomes 1500000.00 under any culture.
            return "\tm" + Scale + "\tx" + OffsetX.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
                + "\ty" + OffsetY.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "\ta0.000000" + Tail;
        }

        public string Write(string path)
        {
            bool v8 = Version == 8;
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            int setupPos = 0, setupSize = 0, stringBlk = 0;
            if (v8)
            {
                var setup = new Form1.TSetup { MapScale = Scale, RealWorldOfsX = OffsetX, RealWorldOfsY = OffsetY };
                byte[] raw = Form1.RawSerialize(setup);
                // The body starts right after the 48-byte header, so the first block sits at 48.
                setupPos = 48;
                setupSize = raw.Length;
                w.Write(raw);
            }
            else
            {
                byte[] text = Encoding.ASCII.GetBytes(ParameterString());
                stringBlk = 48;
                w.Write(0);
                // After a zero, one 16-byte entry holds the text position, 48 + 4 + 256*16 = 4148,
                // the text length and two fixed values; ParameterString reads position and length
                // back. The other 255 entries are zeros.
                w.Write(48 + 4 + 256 * 16); w.Write(text.Length); w.Write(1039); w.Write(-1);
                w.Write(new byte[255 * 16]);
                w.Write(text);
            }
            // The symbol block is a zero plus 256 pointers, so symbol i starts at symBlk + 1028 +
            // i*symSize. For example, the third version 8 symbol sits at symBlk + 1052; unused
            // pointers are 0.
            int symBlk = 48 + (int)body.Length;
            int symSize = v8 ? 12 : 20;
            w.Write(0);
            for (int i = 0; i < 256; i++)
                w.Write(i < symbols.Count ? symBlk + 1028 + i * symSize : 0);
            foreach (int[] s in symbols)
            {
                if (v8)
                {
                    // The version 8 fields add up to 12 bytes, matching symSize, with the extent
                    // and the status in the last bytes.
                    w.Write((short)symSize); w.Write((short)s[0]); w.Write((short)2);
                    w.Write((byte)2); w.Write((byte)0); w.Write((short)s[1]);
                    w.Write((byte)0); w.Write((byte)s[2]);
                }
                else
                {
                    // Version 9 takes 4 + 4 + 8 + 4 = 20 bytes, with the status inside the 8-byte
                    // run and the extent last.
                    w.Write(symSize); w.Write(s[0]);
                    w.Write(new byte[] { 2, 0, 0, (byte)s[2], 0, 0, 0, 0 });
                    w.Write(s[1]);
                }
            }
            int idxBlk = 48 + (int)body.Length;
            int entrySize = v8 ? 24 : 40;
            // Element records start after the index block's zero and its 256 entries of 24
            // (version 8) or 40 (version 9) bytes.
            int elemPos = idxBlk + 4 + 256 * entrySize;
            w.Write(0);
            foreach (int[] e in elements)
            {
                // The record length is the fixed head of 32 or 40 bytes plus 4 bytes per
                // coordinate value; a 3-point version 8 element takes 32 + 6*4 = 56.
                int len = (v8 ? 32 : 40) + (e.Length - 1) * 4;
                // The four box values are written as zero; IndexBox8 later reads what the
                // conversion put there.
                for (int k = 0; k < 4; k++) w.Write(0);
                w.Write(elemPos);
                if (v8) { w.Write((ushort)len); w.Write((short)e[0]); }
                else { w.Write(len); w.Write(e[0]); w.Write(new byte[] { 2, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }); }
                elemPos += len;
            }
            // Unused entries are filled so the block always holds 256 entries, which is why at
            // most 256 elements fit.
            w.Write(new byte[(256 - elements.Count) * entrySize]);
            foreach (int[] e in elements)
            {
                int n = (e.Length - 1) / 2;
                if (v8)
                {
                    w.Write((short)e[0]); w.Write((byte)2); w.Write((byte)0); w.Write((short)n);
                    w.Write(new byte[26]);
                }
                else
                {
                    w.Write(e[0]); w.Write((byte)2); w.Write((byte)0); w.Write((short)0); w.Write(n);
                    w.Write(new byte[28]);
                }
                // Each coordinate is stored shifted left 8 bits, so 1000 is written as 256000.
                for (int k = 1; k < e.Length; k++) w.Write(e[k] << 8);
            }

            var file = new BinaryWriter(File.Create(path));
            // The header puts symBlk at offset 8, idxBlk at 12, setup position and size at 16 and
            // 20 and the string block at 32. The 12 zero bytes bring it to 48.
            file.Write((short)0xcad); file.Write(FileType); file.Write((byte)0);
            file.Write(Version); file.Write((short)0);
            file.Write(symBlk); file.Write(idxBlk); file.Write(setupPos); file.Write(setupSize);
            file.Write(0); file.Write(0); file.Write(stringBlk);
            file.Write(new byte[12]);
            file.Write(body.ToArray());
            file.Close();
            return path;
        }

        /// <summary>The points of every object of one symbol, read by the program's OCADfile.</summary>
        public static int[] Points(string path, int sym)
        {
            var points = new List<int>();
            foreach (ArrayList element in new OCADfile(path).getElementsAsCoord(sym))
                foreach (OCADfile.INTERNAL_PLANE_COORD c in element)
                {
                    points.Add(c.X);
                    points.Add(c.Y);
                }
            return points.ToArray();
        }

        public static Form1.TSetup Setup(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            // The setup size comes from offset 20 and its position from offset 16, as Write put
            // them.
            var raw = new byte[BitConverter.ToInt32(b, 20)];
            Array.Copy(b, BitConverter.ToInt32(b, 16), raw, 0, raw.Length);
            return (Form1.TSetup)Form1.RawDeserialize(raw, typeof(Form1.TSetup));
        }

        public static string ParameterString(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            // The first entry of the string block holds the text position at blk+4 and its length
            // at blk+8.
            int blk = BitConverter.ToInt32(b, 32);
            return Encoding.ASCII.GetString(b, BitConverter.ToInt32(b, blk + 4), BitConverter.ToInt32(b, blk + 8));
        }

        /// <summary>Lower left x and y, upper right x and y of a version 8 index entry.</summary>
        public static int[] IndexBox8(string path, int entry)
        {
            byte[] b = File.ReadAllBytes(path);
            // The index block comes from offset 12, past its 4-byte zero, at 24 bytes per entry.
            // The arithmetic shift keeps negative box values negative.
            int pos = BitConverter.ToInt32(b, 12) + 4 + entry * 24;
            var box = new int[4];
            for (int k = 0; k < 4; k++) box[k] = BitConverter.ToInt32(b, pos + 4 * k) >> 8;
            return box;
        }
    }
}
