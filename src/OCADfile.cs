/*
 * Reads OCAD map files of version 8 or 9 and returns the points of every element drawn with one
 * symbol. The constructor reads the file header, and CheckOCADFile then vets its mark and file
 * type. getElementsAsCoord reopens the file and follows the chain of index blocks from the
 * header's first block. Each block lists up to 256 entries pointing to an element header that is
 * followed by its points. Reading only moves forward: a byte counter tracks the position, gaps are
 * read and dropped, and a target behind the counter ends the walk with a message box.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace OCADtransformer
{
    public class OCADfile
    {
        /// <summary>
        /// Set by the path constructor; getHeaderInfo and getElementsAsCoord each open the file
        /// from it anew.
        /// </summary>
        private string filepath;
        /// <summary>
        /// Scratch buffer shared by every read in this class; it holds only what the last ReadByte
        /// call returned.
        /// </summary>
        private byte[] mByteBuf;

        /// <summary>
        /// Filled by getHeaderInfo. OCADMark and FileType drive CheckOCADFile, Version picks the
        /// branch in getElementsAsCoord, and FirstIdxBlk is where that walk starts.
        /// </summary>
        private TFileHeader mFileHeader = new TFileHeader();
        /// <summary>
        /// Sequential layout makes Marshal map the fields in the order declared; the comparer below
        /// orders symbols by Sym.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class TSymbol8
        {
            public short Size;
            public short Sym;
            public short Otp;
            public byte SymTp;
            public byte Flagg;
            public short Extent;

            #region SymbolCompareClass
            private class SymbolCompareClass : IComparer            // Private implementation of IComparer interface.
            {
                /// <summary>
                /// Returns 1, -1 or 0 as x's Sym is above, below or equal to y's, so sorting with
                /// it gives ascending Sym. Any object that isn't a TSymbol8 makes the cast throw
                /// InvalidCastException.
                /// </summary>
                int IComparer.Compare(object x, object y)       // Method to implement the IComparer interface.
                {
                    TSymbol8 i = (TSymbol8)x;
                    TSymbol8 j = (TSymbol8)y;
                    if (i.Sym > j.Sym)
                        return 1;
                    else if (i.Sym < j.Sym)
                        return -1;
                    else
                        return 0;
                }
            }
            #endregion

            /// <summary>
            ///	Returns an IComparer.
            /// </summary>
            public static IComparer SymbolComparer()
            {
                // Each call gives a new comparer; it keeps no state, so every instance sorts the
                // same way.
                return new SymbolCompareClass();
            }
        }
        /// <summary>
        /// Laid out like TSymbol8 but with 32-bit Size, Sym and Extent and more single-byte fields;
        /// its comparer also orders by Sym.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class TSymbol9
        {
            public Int32 Size;
            public Int32 Sym;
            public byte Otp;
            public byte Flags;
            public byte Selected;
            public byte Status;
            public byte DrawTool;
            public byte CsMode;
            public byte CsObjType;
            public byte CsCdFlags;
            public Int32 Extent;

            #region SymbolCompareClass
            private class SymbolCompareClass : IComparer            // Private implementation of IComparer interface.
            {
                int IComparer.Compare(object x, object y)       // Method to implement the IComparer interface.
                {
                    TSymbol9 i = (TSymbol9)x;
                    TSymbol9 j = (TSymbol9)y;
                    if (i.Sym > j.Sym)
                        return 1;
                    else if (i.Sym < j.Sym)
                        return -1;
                    else
                        return 0;
                }
            }
            #endregion

            /// <summary>
            ///	Returns an IComparer.
            /// </summary>
            public static IComparer SymbolComparer()
            {
                return new SymbolCompareClass();
            }
        }
        /// <summary>
        /// Field order and types decide where each value lands when bytes are marshalled onto this
        /// class, so fields must not be reordered or retyped. The constructor creates both
        /// fixed-size lists, so neither is null after construction.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class TSetup
        {
            public T_COORD Offset;
            public double rGridDist;
            public Int16 WorkMode;
            public Int16 LineMode;
            public Int16 EditMode;
            public Int16 ActSym;
            public double MapScale;
            public double RealWorldOfsX;
            public double RealWorldOfsY;
            public double RealWorldAngle;
            public double RealWorldGrid;
            public double GpsAngle;
            public GPSAdjustArrayList aGpsAdjust;
            public int nGpsAdjust;
            public double DraftScaleX;
            public double DraftScaleY;
            public T_COORD TempOffset;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string TemplateFileName;
            public Int16 TemplateEnabled;
            public Int16 TempResol;
            public double rTempAng;
            public T_COORD Reserved1;
            public double Reserved2;
            public T_COORD PrLowerLeft;
            public T_COORD PrUpperRight;
            public Int16 PrGrid, PrGridColor;
            public Int16 PrOverlapX, PrOverlapY;
            public double PrintScale;
            public Int16 PrIntensity, PrLineWidth;
            public Int16 PrReserved, PrStdFonts, PrReserved2, PrReserved3;
            public T_COORD PartialLowerLeft;
            public T_COORD PartialUpperRight;
            public double Zoom;
            public ZoomHistArrayList ZoomHist;
            public int nZoomHist;

            public TSetup()
            {
                aGpsAdjust = new GPSAdjustArrayList();
                ZoomHist = new ZoomHistArrayList();
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class GPSAdjustArrayList
        {
            /// <summary>
            /// Holds 12 records of 40 bytes each, which is Marshal.SizeOf(T_GPSADJPOINT): an 8-byte
            /// T_COORD, two doubles and a 16-byte name.
            /// </summary>
            public const int MAXIMUM_NUMBER_GPSPOINT = 12;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAXIMUM_NUMBER_GPSPOINT * 40)]
            private byte[] Data;
            public T_GPSADJPOINT this[int Index]				// Indexer declaration
            {
                get
                {
                    // Valid indexes are 0 to 11; the non-short-circuit | evaluates both tests,
                    // which gives the same result here.
                    if (Index < 0 | Index >= MAXIMUM_NUMBER_GPSPOINT)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    else
                    {
                        object tO;
                        // Pinning keeps the array from moving while its address is in use; the
                        // finally frees the handle even when marshalling throws.
                        GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
                        try
                        {
                            IntPtr p = h.AddrOfPinnedObject();
                            // Each record sits Index × 40 bytes from the start, so Index 2 reads
                            // bytes 80 to 119.
                            p = (IntPtr)(p.ToInt32() + (Index * Marshal.SizeOf(typeof(T_GPSADJPOINT))));
                            tO = Marshal.PtrToStructure(p, typeof(T_GPSADJPOINT));
                        }
                        finally
                        {
                            h.Free();
                        }
                        // PtrToStructure builds a new value from the bytes, so changing the
                        // returned record leaves Data as it was; the list has no setter.
                        return (T_GPSADJPOINT)tO;
                    }
                }
            }
            public GPSAdjustArrayList()
            {
                // The buffer starts zero-filled, so each record reads as zeros until Data is
                // filled from file bytes.
                Data = new byte[MAXIMUM_NUMBER_GPSPOINT * Marshal.SizeOf(typeof(T_GPSADJPOINT))];
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class ZoomHistArrayList
        {
            /// <summary>
            /// Holds 8 records of 16 bytes each: a double zoom factor and an 8-byte T_COORD.
            /// </summary>
            public const int MAXIMUM_NUMBER_ZOOMHIST = 8;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAXIMUM_NUMBER_ZOOMHIST * 16)]
            private byte[] Data;
            public T_ZOOMREC this[int Index]				// Indexer declaration
            {
                get
                {
                    if (Index < 0 | Index >= MAXIMUM_NUMBER_ZOOMHIST)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    else
                    {
                        object tO;
                        GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
                        try
                        {
                            IntPtr p = h.AddrOfPinnedObject();
                            // Index 5 reads the record that starts 80 bytes in.
                            p = (IntPtr)(p.ToInt32() + (Index * Marshal.SizeOf(typeof(T_ZOOMREC))));
                            tO = Marshal.PtrToStructure(p, typeof(T_ZOOMREC));
                        }
                        finally
                        {
                            h.Free();
                        }
                        return (T_ZOOMREC)tO;
                    }
                }
            }
            public ZoomHistArrayList()
            {
                // Allocate byte array for an array of structures.
                Data = new byte[MAXIMUM_NUMBER_ZOOMHIST * Marshal.SizeOf(typeof(T_ZOOMREC))];
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class TElementBlock8
        {
            /// <summary>
            /// File position of the next index block; getElementsAsCoord stops when it reads 0 or
            /// less.
            /// </summary>
            public int NextBlock;
            public ElementIndexArrayList8 IndexArray;

            /// <summary>
            /// Creates the index list so IndexArray is not null before bytes are marshalled onto
            /// the block.
            /// </summary>
            public TElementBlock8()
            {
                IndexArray = new ElementIndexArrayList8();
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class ElementIndexArrayList8
        {
            /// <summary>
            /// Holds 256 entries of 24 bytes each: two 8-byte T_COORD corners, a 4-byte ElementPos,
            /// and 2-byte Len and Sym.
            /// </summary>
            public const int MAXIMUM_NUMBER_INDEX = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAXIMUM_NUMBER_INDEX * 24)]
            private byte[] Data;
            public TElementIndex8 this[int Index]				// Indexer declaration
            {
                get
                {
                    if (Index < 0 | Index >= MAXIMUM_NUMBER_INDEX)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    else
                    {
                        object tO;
                        GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
                        try
                        {
                            IntPtr p = h.AddrOfPinnedObject();
                            // The offset is added to the pointer itself, so this holds in a 32-bit
                            // and a 64-bit process.
                            p = IntPtr.Add(p, Index * Marshal.SizeOf(typeof(TElementIndex8)));
                            // Entry 10 starts 240 bytes in.
                            tO = Marshal.PtrToStructure(p, typeof(TElementIndex8));
                        }
                        finally
                        {
                            h.Free();
                        }
                        return (TElementIndex8)tO;
                    }
                }
            }
            public ElementIndexArrayList8()
            {
                Data = new byte[MAXIMUM_NUMBER_INDEX * Marshal.SizeOf(typeof(TElementIndex8))];
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class TElementBlock9
        {
            public int NextBlock;
            public ElementIndexArrayList9 IndexArray;

            public TElementBlock9()
            {
                IndexArray = new ElementIndexArrayList9();
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class ElementIndexArrayList9
        {
            /// <summary>
            /// Holds 256 entries of 40 bytes each, the size the TElementIndex9 fields add up to.
            /// </summary>
            public const int MAXIMUM_NUMBER_INDEX = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAXIMUM_NUMBER_INDEX * 40)]
            private byte[] Data;
            public TElementIndex9 this[int Index]				// Indexer declaration
            {
                get
                {
                    if (Index < 0 | Index >= MAXIMUM_NUMBER_INDEX)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    else
                    {
                        object tO;
                        GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
                        try
                        {
                            IntPtr p = h.AddrOfPinnedObject();
                            // The offset is added to the pointer itself, so this holds in a 32-bit
                            // and a 64-bit process.
                            p = IntPtr.Add(p, Index * Marshal.SizeOf(typeof(TElementIndex9)));
                            // Entry 10 starts 400 bytes in.
                            tO = Marshal.PtrToStructure(p, typeof(TElementIndex9));
                        }
                        finally
                        {
                            h.Free();
                        }
                        return (TElementIndex9)tO;
                    }
                }
            }
            public ElementIndexArrayList9()
            {
                Data = new byte[MAXIMUM_NUMBER_INDEX * Marshal.SizeOf(typeof(TElementIndex9))];
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class TParameterStringBlock
        {
            /** Parameter string block. */
            public int NextBlockPos;
            /// <summary>
            /// Created in the constructor; it holds 256 string index entries of 16 bytes each.
            /// </summary>
            public ParameterStringArrayList ParameterStringArray;

            public TParameterStringBlock()
            {
                ParameterStringArray = new ParameterStringArrayList();
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public class ParameterStringArrayList
        {
            public const int MAXIMUM_NUMBER_PAR_STRING_INDEX = 256;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAXIMUM_NUMBER_PAR_STRING_INDEX * 16)]
            private byte[] Data;
            public TStringIndex this[int Index]				// Indexer declaration
            {
                get
                {
                    if (Index < 0 | Index >= MAXIMUM_NUMBER_PAR_STRING_INDEX)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    else
                    {
                        object tO;
                        GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
                        try
                        {
                            IntPtr p = h.AddrOfPinnedObject();
                            // Entry 4 starts 64 bytes in, since each TStringIndex is four 32-bit
                            // ints.
                            p = (IntPtr)(p.ToInt32() + (Index * Marshal.SizeOf(typeof(TStringIndex))));
                            tO = Marshal.PtrToStructure(p, typeof(TStringIndex));
                        }
                        finally
                        {
                            h.Free();
                        }
                        return (TStringIndex)tO;
                    }
                }
            }
            public ParameterStringArrayList()
            {
                // Allocate byte array for an array of structures.
                Data = new byte[MAXIMUM_NUMBER_PAR_STRING_INDEX * Marshal.SizeOf(typeof(TStringIndex))];
            }
        }
        public struct TStringIndex
        {
            public int Pos;
            public int Len;
            public int RecType;
            public int ObjIndex;
        }
        public struct TSymbolBlock
        {
            /// <summary>
            /// Position of the next symbol block; FilePos holds 256 file positions.
            /// </summary>
            public int NextSymBlock;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public int[] FilePos;
        }
        /// <summary>
        /// Each axis comes as 4 raw bytes that CalculateOCADInternalCoord turns into an int.
        /// Marshal.SizeOf gives 8, the count of bytes getElementsAsCoord reads for each point.
        /// </summary>
        public struct T_COORD
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] x;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] y;
        }
        public struct TElementIndex8
        {
            public T_COORD LowerLeft;
            public T_COORD UpperRight;
            /// <summary>
            /// getElementsAsCoord reads the element header at this file position, but only for
            /// entries whose Sym and Len are both nonzero.
            /// </summary>
            public int ElementPos;
            public UInt16 Len;
            public Int16 Sym;
        }
        /// <summary>
        /// TElementIndex är 40 byte lång
        /// OCAD format V9
        /// </summary>
        public struct TElementIndex9
        {
            public T_COORD LowerLeft;
            public T_COORD UpperRight;
            public int ElementPos;
            public Int32 Len;
            public Int32 Sym;
            public byte ObjType;
            public byte Res1;
            public byte Status;
            public byte ViewType;
            public Int16 Color;
            public Int16 Res2;
            public Int16 ImpLayer;
            public Int16 Res3;
        }
        public struct TElement8
        {
            /// <summary>
            /// Element header for version 8. It is followed by nItem 8-byte points and then the
            /// bytes getElementsAsCoord skips at 8 per nText.
            /// </summary>
            public Int16 Sym;				/** Symbol number. */
            public byte Otp;				/** Object type. */
            public byte UniCode;			/** unicode text, not used. */
            public Int16 nItem;				/** number of points or units. */
            public Int16 nText;				/** number of text characters. */
            public Int16 Ang;				/** Angle of text in 1/10 Deg. */
            public Int16 Res1;				/** Space. */
            public int ResHeight;			/** Text height. */
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string ReasId;			/** Reassembly id, only for future use. */
        }
        public struct TElement9
        {
            /// <summary>
            /// Version 9 element header. Sym is compared with the requested symbol, nItem gives the
            /// point count, and nText sets the bytes skipped after the points.
            /// </summary>
            public Int32 Sym;				/** Symbol number. */
            public byte Otp;				/** Object type. */
            public byte Res0;				/** Space. */
            public Int16 Ang;				/** Angle of text in 1/10 Deg. */
            public Int32 nItem;				/** number of points or units. */
            public Int16 nText;				/** number of text chars. */
            public Int16 Res1;				/** Space. */
            public Int32 Col;
            public Int16 LineWidth;
            public Int16 DiamFlags;
            public double Res2;				/** Space. */
            public double Res3;				/** Space. */
        }
        private struct TFileHeader
        {
            /// <summary>
            /// CheckOCADFile requires 0xcad here; any other value stops processing.
            /// </summary>
            public Int16 OCADMark;
            public byte FileType;
            public byte FileStatus;
            /// <summary>
            /// Only 8 and 9 are read by getElementsAsCoord; any other version gives an empty
            /// result.
            /// </summary>
            public Int16 Version;
            public Int16 Subversion;
            public Int32 FirstSymBlk;
            /// <summary>
            /// File position of the first index block; a value of 0 or less means no blocks are
            /// read.
            /// </summary>
            public Int32 FirstIdxBlk;
            public Int32 SetupPos;
            public Int32 SetupSize;
            public Int32 InfoPos;
            public Int32 InfoSize;
            public Int32 FirstStIndexBlk;
            public Int32 Reserved2, Reserved3, Reserved4;
        }
        public struct GEODETIC_COORD
        {
            public double Latitude, Longitude;
        }
        public struct PLANE_COORD
        {
            public double X, Y;
        }
        public struct INTERNAL_PLANE_COORD
        {
            /// <summary>
            /// Signed whole-number coordinates that CalculateOCADInternalCoord builds from the top
            /// three bytes of each T_COORD axis.
            /// </summary>
            public int X, Y;
        }
        // template	T1GPSADJPOINT	= record
        // 	lpMap		: T1COORD;		// map element
        // 	Lat,											// Geodetic latitude (WGS 84)
        // 	Long:			double;						// Geodetic longitude">geodetic longitude
        // 	Name:			array[0..15] of char;			// adjust point name
        // 						end;

        public struct T_GPSADJPOINT
        {
            public T_COORD lpMap;
            public double Lat, Long;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Name;
        }
        // template	T1ZOOMREC		= record
        // 	Zoom		: double;               // zoom factor in 1/100 %
        // 	Offset		: T1COORD;              //
        // 						end;

        public struct T_ZOOMREC
        {
            public double Zoom;
            public T_COORD Offset;
        }
        /// <summary>
        /// Leaves filepath null and the header all zeros, so CheckOCADFile refuses it and any read
        /// would throw from File.OpenRead.
        /// </summary>
        public OCADfile()
        {
        }

        public OCADfile(string filepath)
        {
            this.filepath = filepath;
            // The header is read here, so a missing or locked file throws from the constructor.
            getHeaderInfo();
        }
        /// <summary>
        /// Reads only the header bytes. A file shorter than the header gets an empty header, which
        /// CheckOCADFile refuses.
        /// </summary>
        public void getHeaderInfo()
        {
            FileStream fs = File.OpenRead(filepath);
            BinaryReader reader = new BinaryReader(fs);
            // Asks for exactly the header's marshalled size; ReadByte returns fewer bytes at end
            // of file, and RawDeserialize then gives null.
            mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TFileHeader)));
            mFileHeader = (TFileHeader)(RawDeserialize(mByteBuf, mFileHeader.GetType()) ?? new TFileHeader());
            reader.Close();
            fs.Close();
        }
        /// <summary>
        /// Returns one inner list of INTERNAL_PLANE_COORD for each element whose Sym equals symbol,
        /// in the order the index blocks list them. No match, or a version other than 8 or 9, gives
        /// an empty list. The bound checks before each read keep every RawDeserialize call supplied
        /// with a full buffer.
        /// </summary>
        public ArrayList getElementsAsCoord(int symbol)
        {
            ArrayList returnList = new ArrayList();
            ArrayList innerList = new ArrayList();
            T_COORD xyCoord = new T_COORD();

            // Bytes consumed so far, which is the stream position. Every ReadByte result is added
            // to it, so each skip can be worked out from it.
            int byteCounter = 0;
            FileStream fs = File.OpenRead(filepath);
            BinaryReader reader = new BinaryReader(fs);

            if (mFileHeader.Version == 8)
            {
                TElementBlock8 elemBlock = new TElementBlock8();
                TElementIndex8 elemIndex = new TElementIndex8();
                TElement8 elem = new TElement8();

                // Seeds the loop with the header's first block; each later pass uses the NextBlock
                // of the block just read.
                elemBlock.NextBlock = mFileHeader.FirstIdxBlk;
                while (elemBlock.NextBlock > 0)
                {
                    // The whole block must fit in the file; otherwise a message is shown and the
                    // walk ends.
                    if ((long)elemBlock.NextBlock + Marshal.SizeOf(typeof(TElementBlock8)) > fs.Length)
                    {
                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                        break;
                    }
                    //Calculating number of bytes read
                    if (elemBlock.NextBlock > byteCounter)
                    {
                        // Reads and drops the gap up to the block. Example: with the counter at
                        // 1000 and the block at 1500, 500 bytes are read and the counter becomes
                        // 1500.
                        mByteBuf = ReadByte(reader, (elemBlock.NextBlock - byteCounter));
                        byteCounter = byteCounter + mByteBuf.Length;
                    }
                    else if (elemBlock.NextBlock < byteCounter)
                    {
                        // A block behind the current position would need a backward move, which
                        // this reader does not make, so the walk ends.
                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                        break;
                    }

                    mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TElementBlock8)));
                    byteCounter = byteCounter + mByteBuf.Length;
                    // The new block replaces elemBlock, so its NextBlock decides whether the while
                    // loop goes on.
                    elemBlock = (TElementBlock8)RawDeserialize(mByteBuf, elemBlock.GetType());
                    for (int idxNr = 0; idxNr < ElementIndexArrayList8.MAXIMUM_NUMBER_INDEX; idxNr++)
                    {
                        // Entries with Sym 0 or Len 0 are passed over without reading anything.
                        if (elemBlock.IndexArray[idxNr].Sym != 0)
                        {
                            if (elemBlock.IndexArray[idxNr].Len > 0)
                            {
                                elemIndex = elemBlock.IndexArray[idxNr];

                                // Each break inside this loop leaves only the entry loop; the
                                // while loop then goes on with the current block's NextBlock.
                                if ((long)elemIndex.ElementPos + Marshal.SizeOf(elem) > fs.Length)
                                {
                                    MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                    break;
                                }

                                //Calculating number of bytes read
                                if (elemIndex.ElementPos > byteCounter)
                                {
                                    // Skips forward to the element the same way as to a block.
                                    // Entries listed out of file order reach the backward case
                                    // below.
                                    mByteBuf = ReadByte(reader, (elemIndex.ElementPos - byteCounter));
                                    byteCounter = byteCounter + mByteBuf.Length;
                                }
                                else if (elemIndex.ElementPos < byteCounter)
                                {
                                    MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                    break;
                                }

                                mByteBuf = ReadByte(reader, Marshal.SizeOf(elem));
                                byteCounter = byteCounter + mByteBuf.Length;
                                // The header is parsed for every element, not just matches, since
                                // its nText is used below.
                                elem = (TElement8)RawDeserialize(mByteBuf, elem.GetType());
                                if (elem.Sym == symbol)
                                {
                                    // All points must fit in the file before any is read. Example:
                                    // nItem 100 needs 800 bytes past the header.
                                    if ((long)byteCounter + (long)elem.nItem * Marshal.SizeOf(xyCoord) > fs.Length)
                                    {
                                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                        break;
                                    }
                                    // A fresh list for each element keeps each polygon or line
                                    // separate in the result.
                                    innerList = new ArrayList();
                                    for (int i = 0; i < elem.nItem; i++)
                                    {
                                        mByteBuf = ReadByte(reader, Marshal.SizeOf(xyCoord));
                                        byteCounter = byteCounter + mByteBuf.Length;
                                        xyCoord = (T_COORD)RawDeserialize(mByteBuf, xyCoord.GetType());
                                        INTERNAL_PLANE_COORD utCoord = new INTERNAL_PLANE_COORD();
                                        // Points are turned into plain ints as they are read; the
                                        // raw bytes are not kept.
                                        CalculateOCADInternalCoord(xyCoord, out utCoord);
                                        innerList.Add(utCoord);
                                    }
                                    returnList.Add(innerList);
                                }
                                //Skipping texts in OCADfile
                                if (elem.nText > 0)
                                {
                                    // Consumes 8 bytes per nText, for example 24 bytes for nText
                                    // 3. This runs for matching and non-matching elements alike.
                                    mByteBuf = ReadByte(reader, 8 * elem.nText);
                                    byteCounter = byteCounter + mByteBuf.Length;
                                }
                            }
                        }
                    }
                }
            }
            // The version 9 walk matches the version 8 one step for step; only the block, entry
            // and element header types differ, with 40-byte index entries.
            if (mFileHeader.Version == 9)
            {
                TElementBlock9 elemBlock = new TElementBlock9();
                TElementIndex9 elemIndex = new TElementIndex9();
                TElement9 elem = new TElement9();

                elemBlock.NextBlock = mFileHeader.FirstIdxBlk;
                while (elemBlock.NextBlock > 0)
                {
                    if ((long)elemBlock.NextBlock + Marshal.SizeOf(typeof(TElementBlock9)) > fs.Length)
                    {
                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                        break;
                    }
                    //Calculating number of bytes read
                    if (elemBlock.NextBlock > byteCounter)
                    {
                        mByteBuf = ReadByte(reader, (elemBlock.NextBlock - byteCounter));
                        byteCounter = byteCounter + mByteBuf.Length;
                    }
                    else if (elemBlock.NextBlock < byteCounter)
                    {
                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                        break;
                    }

                    mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TElementBlock9)));
                    byteCounter = byteCounter + mByteBuf.Length;
                    elemBlock = (TElementBlock9)RawDeserialize(mByteBuf, elemBlock.GetType());

                    for (int idxNr = 0; idxNr < ElementIndexArrayList9.MAXIMUM_NUMBER_INDEX; idxNr++)
                    {
                        if (elemBlock.IndexArray[idxNr].Sym != 0)
                        {
                            if (elemBlock.IndexArray[idxNr].Len > 0)
                            {
                                elemIndex = elemBlock.IndexArray[idxNr];

                                if ((long)elemIndex.ElementPos + Marshal.SizeOf(elem) > fs.Length)
                                {
                                    MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                    break;
                                }

                                //Calculating number of bytes read
                                if (elemIndex.ElementPos > byteCounter)
                                {
                                    mByteBuf = ReadByte(reader, (elemIndex.ElementPos - byteCounter));
                                    byteCounter = byteCounter + mByteBuf.Length;
                                }
                                else if (elemIndex.ElementPos < byteCounter)
                                {
                                    MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                    break;
                                }

                                mByteBuf = ReadByte(reader, Marshal.SizeOf(elem));
                                byteCounter = byteCounter + mByteBuf.Length;
                                elem = (TElement9)RawDeserialize(mByteBuf, elem.GetType());
                                if (elem.Sym == symbol)
                                {
                                    if ((long)byteCounter + (long)elem.nItem * Marshal.SizeOf(xyCoord) > fs.Length)
                                    {
                                        MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
                                        break;
                                    }
                                    //Calculating coordinate values
                                    innerList = new ArrayList();
                                    for (int i = 0; i < elem.nItem; i++)
                                    {
                                        mByteBuf = ReadByte(reader, Marshal.SizeOf(xyCoord));
                                        byteCounter = byteCounter + mByteBuf.Length;
                                        xyCoord = (T_COORD)RawDeserialize(mByteBuf, xyCoord.GetType());
                                        INTERNAL_PLANE_COORD utCoord = new INTERNAL_PLANE_COORD();
                                        CalculateOCADInternalCoord(xyCoord, out utCoord);
                                        innerList.Add(utCoord);
                                    }
                                    returnList.Add(innerList);
                                }
                                //Skipping texts in OCADfile
                                if (elem.nText > 0)
                                {
                                    mByteBuf = ReadByte(reader, 8 * elem.nText);
                                    byteCounter = byteCounter + mByteBuf.Length;
                                }
                            }
                        }
                    }
                }
            }
            // Breaks from the checks still reach this point, so points gathered before a bad entry
            // are returned.
            reader.Close();
            fs.Close();
            return returnList;
        }

        /// <summary>
        /// Drops the low byte and rebuilds the upper 24 bits as a signed 32-bit value. The sign is
        /// extended when the top bit of the top byte is set. For example, bytes 00 10 00 00 become
        /// 0x10 = 16, 00 FF FF FF becomes -1 and 00 90 EE FE becomes -70000.
        /// </summary>
        private static void CalculateOCADInternalCoord(T_COORD coord_arraybyte, out INTERNAL_PLANE_COORD utCoord)
        {
            byte[] xCoordByte = new byte[4];
            xCoordByte[0] = coord_arraybyte.x[1];
            xCoordByte[1] = coord_arraybyte.x[2];
            xCoordByte[2] = coord_arraybyte.x[3];
            if ((xCoordByte[2] & 0x80) != 0)
            {
                xCoordByte[3] = 0xff;
            }
            else
            {
                xCoordByte[3] = 0x00;
            }
            byte[] yCoordByte = new byte[4];
            yCoordByte[0] = coord_arraybyte.y[1];
            yCoordByte[1] = coord_arraybyte.y[2];
            yCoordByte[2] = coord_arraybyte.y[3];
            if ((yCoordByte[2] & 0x80) != 0)
            {
                yCoordByte[3] = 0xff;
            }
            else
            {
                yCoordByte[3] = 0x00;
            }
            // BitConverter reads in the machine's byte order, so the low-to-high layout built
            // above gives the documented values on little-endian hardware.
            utCoord.X = BitConverter.ToInt32(xCoordByte, 0);
            utCoord.Y = BitConverter.ToInt32(yCoordByte, 0);
        }

        /// <summary>
        /// Clamps the request: a negative size becomes 0, and a size past the end becomes the bytes
        /// left. It returns fewer bytes instead of throwing at end of file; for example, asking for
        /// 64 bytes with 20 left gives 20.
        /// </summary>
        private byte[] ReadByte(BinaryReader reader, int size)
        {
            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            if (size < 0)
                size = 0;
            if (size > remaining)
                size = (int)Math.Max(0, remaining);
            return reader.ReadBytes(size);
        }
        /// <summary>
        /// Returns false after a message box when the mark isn't 0xcad, or when the file type is 3
        /// in version 8 or 1 in version 9. Any other version passes, though getElementsAsCoord
        /// reads only 8 and 9.
        /// </summary>
        public bool CheckOCADFile()
        {
            bool status = true;
            if (mFileHeader.OCADMark != 0xcad)
            {
                MessageBox.Show("Inkorrekt OCAD fil");
                status = false;
                return status;
            }
            if (mFileHeader.Version == 8)
            {
                if (mFileHeader.FileType == 3)
                {
                    MessageBox.Show("Banläggningsfiler kan inte behandlas");
                    status = false;
                    return status;
                }
            }
            if (mFileHeader.Version == 9)
            {
                if (mFileHeader.FileType == 1)
                {
                    MessageBox.Show("Banläggningsfiler kan inte behandlas");
                    status = false;
                    return status;
                }
            }
            return status;
        }
        /// <summary>
		/// Convert a struct to to a byte[]?
        /// </summary>
		/// <returns>The byte[] formatted struct</returns>
        /// <param name="anything">The struct</param>
		public static Byte[] RawSerialize(object anything)
        {

            // Copies the value out through an unmanaged buffer of its marshalled size, then frees
            // the buffer once the bytes are copied.
            int rawsize = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(anything, buffer, false);
            Byte[] rawdatas = new Byte[rawsize];
            Marshal.Copy(buffer, rawdatas, 0, rawsize);
            Marshal.FreeHGlobal(buffer);
            return rawdatas;
        }
        /// <summary>
        /// Byte[] to struct
        /// </summary>
        /// <returns>The converted object</returns>
        /// <param name="rawdatas">Byte[] message</param>
        /// <param name="anytype">The struct type</param>
		public static object RawDeserialize(Byte[] rawdatas, Type anytype)
        {
            // Uses only the first Marshal.SizeOf(anytype) bytes and ignores any extra; too few
            // bytes give null instead of throwing.
            int rawsize = Marshal.SizeOf(anytype);
            if (rawsize > rawdatas.Length)
                return null;
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(rawdatas, 0, buffer, rawsize);
            object retobj = Marshal.PtrToStructure(buffer, anytype);
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }
    }
}
