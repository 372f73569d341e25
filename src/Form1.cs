using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace OCADtransformer
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button butCancel;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpContents;
		private System.Windows.Forms.MenuItem mnuAbout;
		/// <summary>
		/// Created once in the constructor and reshown by butOwnTransf_Click; its ValueUpdated
		/// event is handled by OwnProjParameters_ValueUpdated, which stores the user's own from-
		/// and to-system strings.
		/// </summary>
		private ProjParameters OwnProjParameters;

		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Panel panAllControls;
		private System.Windows.Forms.GroupBox grbStage3;
		private System.Windows.Forms.GroupBox grbLogg;
		private System.Windows.Forms.Label lblLogg;
		private System.Windows.Forms.ProgressBar pgbConvert;
		private System.Windows.Forms.Button butConvert;
		private System.Windows.Forms.GroupBox grbStage2;
		private System.Windows.Forms.GroupBox grbSettings;
		private System.Windows.Forms.TextBox txbSaveFilePath;
		private System.Windows.Forms.TextBox txbMapScale;
		private System.Windows.Forms.Label lblMapScale;
		private System.Windows.Forms.Label lblAngle;
		private System.Windows.Forms.TextBox txbAngle;
		private System.Windows.Forms.Label lblVertical;
		private System.Windows.Forms.TextBox txbEasting;
		private System.Windows.Forms.TextBox txbNorthing;
		private System.Windows.Forms.Label lblHoriz;
		private System.Windows.Forms.Button butBrowse;
		private System.Windows.Forms.GroupBox grbStage1;
		private System.Windows.Forms.GroupBox grbTypeTransf;
		private System.Windows.Forms.RadioButton rabDelaunay;
		private System.Windows.Forms.RadioButton rabTransformation;
		private System.Windows.Forms.Button butOpenOcadFile;
		private System.Windows.Forms.GroupBox grbInformation;
		private System.Windows.Forms.Label lblOCADFileInfo;
		private System.Windows.Forms.Label lblSaveAs;
		private System.Windows.Forms.GroupBox grbDelaunay;
		private System.Windows.Forms.TextBox txbErrorSymb;
		private System.Windows.Forms.TextBox txbAreaSymb;
		private System.Windows.Forms.Label lblErrorSymbol;
		private System.Windows.Forms.Label lblAreaSymbol;
		private System.Windows.Forms.Button butOpenDelFile;
		private System.Windows.Forms.GroupBox grbTransformation;
		private System.Windows.Forms.ComboBox cmbToSystem;
		private System.Windows.Forms.Label lblToSystem;
		private System.Windows.Forms.Button butOwnTransf;
		private System.Windows.Forms.Label lblFromSystem;
		private System.Windows.Forms.ComboBox cmbTransfSystem;
		private System.Windows.Forms.GroupBox grbAffine;
		private System.Windows.Forms.GroupBox grbInfo;
		private System.Windows.Forms.Label lblInpInfo;
		private System.Windows.Forms.Button butOpenAffineFile;
		private System.Windows.Forms.RadioButton rabAffine;
		private System.Windows.Forms.GroupBox grbDelInfo;
		private System.Windows.Forms.Label lblInterp;
		private About AboutForm;

		
		// globala .ocd-filvariabler
		private string strFilenamePathRead = "";
		/// <summary>
		/// Set on opening to the input path with "_transf.ocd", replaceable through butBrowse;
		/// butConvert_Click opens it with FileMode.Create, so an existing file of that name is
		/// replaced.
		/// </summary>
		private string strFilenamePathWrite = "";
		/// <summary>
		/// Read from the setup and used both to decode and to encode coordinates, because the scale
		/// stays the same in the converted file.
		/// </summary>
		private double dMapScale;
		/// <summary>
		/// The original georeference as read by ReadRealWorldValues; CalculateOCADRealWorldCoord
		/// uses these to turn each stored coordinate into plane meters.
		/// </summary>
		private double dRealWorldOffsetX;
		private double dRealWorldOffsetY;
		private double dRealWorldAngle;
		/// <summary>
		/// The new georeference, set by cmbToSystem_SelectedIndexChanged or, in interpolation mode,
		/// copied from the old values when the file is opened; WriteRealWorldValues stores them in
		/// the setup and CalculateOCADMapCoord encodes against them.
		/// </summary>
		private double dNewRealWorldOffsetX;
		private double dNewRealWorldOffsetY;
		/// <summary>
		/// Every path that sets this value sets it to 0, so the converted map is written unrotated.
		/// </summary>
		private double dNewRealWorldAngle;
		/// <summary>
		/// TSymbol8 or TSymbol9 records sorted by Sym, searched by SearchSymbolExtent8/9 to widen
		/// each element's bounding box.
		/// </summary>
		private ArrayList alSymbolInfo;
		/// <summary>
		/// Boxed int symbol numbers whose Status is 1; filled only in interpolation mode, and
		/// elements with these symbols keep their coordinates.
		/// </summary>
		private ArrayList alSymbolProtected;
		/// <summary>
		/// Count of bytes consumed from the current reader; every read goes through ReadByte or
		/// ReadSlask, so it matches the stream position and is compared against the absolute file
		/// pointers.
		/// </summary>
		private int byteReaderPosition;
		/// <summary>
		/// Count of bytes written through WriteByte, reset with each new output stream.
		/// </summary>
		private int byteWriterPosition;
		/// <summary>
		/// Counters for the log; WriteElements resets them for every pass and increments them per
		/// element and per coordinate.
		/// </summary>
		private long lNumberOfElements;
		private long lNumberOfCoordinates;
		private long lNumberOfInterpolatedElements = 0;
		private long lNumberOfInterpolatedCoordinates;
		// .ocd file header
		private TFileHeader mFileHeader = new TFileHeader();
		private TSetup mSetup = new TSetup();
		private TParameterStringBlock mParameterStringBlock = new TParameterStringBlock();
		private TStringIndex mStringIndex = new TStringIndex();
		private TSymbolBlock mSymbolBlock = new TSymbolBlock();

		/// <summary>
		/// Shared scratch buffer replaced by each ReadByte; lists may keep these arrays because
		/// every ReadByte returns a fresh array rather than refilling the old one.
		/// </summary>
		private byte[] mByteBuf;
		
		// Local interpolation (Delaunay)
		private int areasymbol;
		private int errorsymbol;
		/// <summary>
		/// Built by butOpenDelFile_Click; WriteElements wraps it in a new TriangularInterpolation
		/// on every conversion.
		/// </summary>
		private Delauneys mDelauneys;
		private TriangularInterpolation mTriInterpolation;

		// Transformations
		private ProjectionFiles myProjectionFiles = new ProjectionFiles();
		/// <summary>
		/// 1 means system transformation, 2 is set by rabAffine_Click, 3 means interpolation;
		/// opening, symbol loading and conversion all branch on it.
		/// </summary>
		private int TransformationMethod = 1;
		/// <summary>
		/// Source and target projection parameters and their series constants, computed once per
		/// combo selection and reused for every coordinate of the conversion.
		/// </summary>
		private TRANSF_PARAM mPlaneToGeodTransfParam = new TRANSF_PARAM();
		private TRANSF_PARAM mGeodToPlaneTransfParam = new TRANSF_PARAM();
		private PROJ_CONSTANTS mPlaneToGeodConstants = new PROJ_CONSTANTS();
		private PROJ_CONSTANTS mGeodToPlaneConstants = new PROJ_CONSTANTS();

		// Coordinates
		private PLANE_COORD mInPlaneCoord = new PLANE_COORD();
		/// <summary>
		/// Scratch coordinates overwritten for every coordinate in WriteElements.
		/// </summary>
		private GEODETIC_COORD mGeodeticCoord = new GEODETIC_COORD();
		private PLANE_COORD mOutPlaneCoord = new PLANE_COORD();

		/// <summary>
		/// The 48-byte file header read from offset 0; the struct's sequential fields fall at the
		/// file's offsets with no padding (ints start at 8), and FirstSymBlk, FirstIdxBlk, SetupPos
		/// and FirstStIndexBlk are absolute offsets the readers skip forward to.
		/// </summary>
		struct TFileHeader
		{
			public System.Int16 OCADMark;						// 3245 = OCAD mark
			public byte FileType; 							// 0=Map data; 1=Course Data; 2=Layout Data; for V8-files: 0=Map data, 3=Course Data, 4=Layout Data
			public byte FileStatus;							// 0=O.K.; 1=not O.K.
			public System.Int16 Version;							// Fileversion = 8 or 9
			public System.Int16 Subversion;							// 0
			public int FirstSymBlk;							// file pointer of the first block of the symbol list
			public int FirstIdxBlk;							// file pointer of the first block of the element list
			public int SetupPos;
			public int SetupSize;
			public int InfoPos;		
			public int InfoSize;
			public int	FirstStIndexBlk;
			public int	Reserved2;
			public int	Reserved3;
			public int	Reserved4;
		};

		/// <summary>
		/// The first 12 bytes of a version 8 symbol record; only Sym (sort key), Status (1 marks a
		/// protected symbol in interpolation mode) and Extent (bounding box margin) are used.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public class TSymbol8
		{
			public System.Int16 Size;
			public System.Int16 Sym;
			public System.Int16 Otp;
			public byte SymTp;
			public byte Flagg;
			public System.Int16 Extent;
			public byte Selected;
			public byte Status;

			//Define IComparer for the symbol number
			public static IComparer SymbolComparer()
			{
				// StoreSymbols passes this comparer to ArrayList.Sort; the ascending order it
				// gives is what SearchSymbolExtent8 relies on.
				return new SymbolCompareClass();
			}//SymbolComparer
			class SymbolCompareClass : IComparer
			{
				/// <summary>
				/// Orders by Sym ascending and returns 0 for equal numbers; arguments of any other
				/// type throw InvalidCastException at the cast.
				/// </summary>
				int IComparer.Compare( Object x, Object y )
				{
					Form1.TSymbol8 tc1 = (Form1.TSymbol8)x;
					Form1.TSymbol8 tc2 = (Form1.TSymbol8)y;
					if(tc1.Sym > tc2.Sym)
						return 1;
					if(tc1.Sym < tc2.Sym)
						return -1;
					return 0;
				}//Compare
			}//SymbolCompareClass

		};

		/// <summary>
		/// The first 20 bytes of a version 9 symbol record (4 + 4 + eight single bytes + 4); as
		/// with TSymbol8, only Sym, Status and Extent are read.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public class TSymbol9
		{
			public int	Size;
			public int	Sym;
			public byte	Otp; 
			public byte Flags;
			public byte Selected;
			public byte Status;
			public byte DrawTool;
			public byte CsMode;
			public byte CsObjType;
			public byte CsCdFlags;
			public int	Extent;
			//Define IComparer for the symbol number
			public static IComparer SymbolComparer()
			{
				// Used by StoreSymbols to sort for SearchSymbolExtent9, which needs ascending Sym
				// order.
				return new SymbolCompareClass();
			}//SymbolComparer
			class SymbolCompareClass : IComparer
			{
				/// <summary>
				/// Same ascending Sym ordering as the version 8 comparer, on int symbol numbers.
				/// </summary>
				int IComparer.Compare( Object x, Object y )
				{
					Form1.TSymbol9 tc1 = (Form1.TSymbol9)x;
					Form1.TSymbol9 tc2 = (Form1.TSymbol9)y;
					if(tc1.Sym > tc2.Sym)
						return 1;
					if(tc1.Sym < tc2.Sym)
						return -1;
					return 0;
				}//Compare
			}//SymbolCompareClass
		};

		/// <summary>
		/// The version 8 setup record; ReadRealWorldValues takes scale, offsets and angle from it,
		/// and WriteRealWorldValues changes three fields and re-serializes the whole record so
		/// every other field is written back as read.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class TSetup
		{
			public T_COORD Offset;
			public double  rGridDist;
			public Int16	WorkMode;
			public Int16	LineMode;
			public Int16	EditMode;
			public Int16	ActSym;
			public double	MapScale;
			public double   RealWorldOfsX;
			public double	RealWorldOfsY;
			public double   RealWorldAngle;
			public double	RealWorldGrid;
			public double   GpsAngle;
			public GPSAdjustArrayList       aGpsAdjust;				// C#.net don't allow fixed arrays iside a structure 
			public int		nGpsAdjust;
			public double   DraftScaleX;						// SetupVersion 9: GraphicScaleX is for Graphic Scale
			public double   DraftScaleY;						// SetupVersion 9: GraphicScaleY is for Graphic Scale
			public T_COORD	TempOffset;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)] public string TemplateFileName;			
			public Int16	TemplateEnabled;
			public Int16	TempResol;						// SetupVersion 7: reserved1
			public double   rTempAng;
			public T_COORD  Reserved1;
			public double	Reserved2;
			public T_COORD  PrLowerLeft;
			public T_COORD  PrUpperRight;
			public Int16	PrGrid;
			public Int16	PrGridColor;
			public Int16	PrOverlapX;
			public Int16	PrOverlapY;
			public double	PrintScale;
			public Int16	PrIntensity;
			public Int16	PrLineWidth;
			public Int16	PrReserved;
			public Int16	PrStdFonts;
			public Int16	PrReserved2;
			public Int16	PrReserved3;
			public T_COORD  PartialLowerLeft;
			public T_COORD  PartialUpperRight;
			public double	Zoom;							//unit: twips per 1/100 mm
			public ZoomHistArrayList       ZoomHist;			// C#.net don't allow fixed arrays iside a structure				
			public int		nZoomHist;

			/// <summary>
			/// Gives a freshly built TSetup non-null nested array holders; RawDeserialize builds
			/// its own instance, which replaces mSetup.
			/// </summary>
			public TSetup()
			{
				// *** constructor setup
				aGpsAdjust = new GPSAdjustArrayList();
				ZoomHist = new ZoomHistArrayList();
			}

		};

		// *** structure start C#.net specific (only needed when accessing an array) ***
		[StructLayout(LayoutKind.Sequential)]
		public class GPSAdjustArrayList
		{
			/// <summary>
			/// Inline block of 12 items of 40 bytes each; the literal in SizeConst must stay equal
			/// to 12 * Marshal.SizeOf(T_GPSADJPOINT), or the setup record's size and every later
			/// field offset would shift.
			/// </summary>
			public const int MAXIMUM_NUMBER_GPSPOINT = 12;
			// structure elements, size allocated for 12 array items of T_GPSADJPOINT
			[MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=(MAXIMUM_NUMBER_GPSPOINT * 40))] private byte[] Data;


			// constructor, setup structure GPSAdjustArrayList
			public GPSAdjustArrayList()
			{
				// *** constructor for GPSAdjustArrayList
				
				// allocation buffer of size of all array items
				Data = new byte[MAXIMUM_NUMBER_GPSPOINT * Marshal.SizeOf(typeof(T_GPSADJPOINT))];
			}

			// getdata encapsulated Data with typed array items
			public Form1.T_GPSADJPOINT this [int Index]
			{
				get
				{
					// Only a getter exists, and it returns a marshaled copy, so changing the
					// returned struct never changes Data.
					if( ( Index < 0) | ( Index >= MAXIMUM_NUMBER_GPSPOINT ) )
					{
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					Form1.T_GPSADJPOINT buf;

					// GCHandle = fixed structure member to read out definite array item
					GCHandle gchandle = GCHandle.Alloc ( Data, GCHandleType.Pinned );
					// The array is pinned so the collector cannot move it while a raw pointer into
					// it is used, and the finally block frees the handle even if marshaling
					// throws.
					try
					{
						IntPtr intPtr = gchandle.AddrOfPinnedObject();
						// Item offset is Index times the item size; Index 3 starts 120 bytes into
						// Data.
						intPtr = (IntPtr)(((int) intPtr) + (Index * Marshal.SizeOf(typeof(T_GPSADJPOINT))));
						buf = (Form1.T_GPSADJPOINT)Marshal.PtrToStructure( intPtr, typeof(Form1.T_GPSADJPOINT)  );
					}
					finally
					{
						// Clean-up 
						gchandle.Free ();
					}

					return buf;
				}

			}//getdata-array item


		}//GPSADJUSTARRAYLIST
		[StructLayout(LayoutKind.Sequential)]
		public class ZoomHistArrayList
		{
			/// <summary>
			/// Inline block of 8 items of 16 bytes; the SizeConst literal must equal 8 *
			/// Marshal.SizeOf(T_ZOOMREC).
			/// </summary>
			public const int MAXIMUM_NUMBER_ZOOMHIST = 8;
			// structure elements, size allocated for 8 array items of T_ZOOMREC
			[MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=(MAXIMUM_NUMBER_ZOOMHIST * 16))] private byte[] Data;
			
			// constructor, setup structure ZoomHistArrayList
			public ZoomHistArrayList()
			{
				// *** constructor for ZoomHistArrayList

				// allocation buffer of size of all array items
				Data = new byte[MAXIMUM_NUMBER_ZOOMHIST * Marshal.SizeOf(typeof(T_ZOOMREC))];
			}

			// getdata encapsulated Data with typed array items
			public Form1.T_ZOOMREC this [int Index]
			{
				get
				{
					// As with the GPS list, out-of-range indexes throw and the result is a copy of
					// one 16-byte item.
					if( ( Index < 0) | ( Index >= MAXIMUM_NUMBER_ZOOMHIST ) )
					{
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					Form1.T_ZOOMREC buf;

					// GCHandle = fixed structure member to read out definite array item
					GCHandle gchandle = GCHandle.Alloc ( Data, GCHandleType.Pinned );
					try
					{
						IntPtr intPtr = gchandle.AddrOfPinnedObject();
						// Index 2 starts 32 bytes into Data.
						intPtr = (IntPtr)(((int) intPtr) + (Index * Marshal.SizeOf(typeof(T_ZOOMREC))));
						buf = (Form1.T_ZOOMREC)Marshal.PtrToStructure( intPtr, typeof(Form1.T_ZOOMREC)  );
					}
					finally
					{
						// Clean-up 
						gchandle.Free ();
					}

					return buf;
				}

			}//getdata-array item


		}
	
		/// <summary>
		/// One element index block: a 4-byte pointer and 256 entries of 24 bytes, 6148 bytes in
		/// all; WriteElements reads it and writes a block of the same size back in its place.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public class TElementBlock8
		{
			/// <summary>
			/// Absolute offset of the next index block; a value of 0 or less ends the chain walk.
			/// </summary>
			public int NextBlock;
			public ElementIndexArrayList8       IndexArray;

			public TElementBlock8()
			{
				// *** constructor

				IndexArray = new ElementIndexArrayList8();
			}

		};
		[StructLayout(LayoutKind.Sequential)]
		public class ElementIndexArrayList8
		{
			/// <summary>
			/// SizeConst 256 * 24 must match 256 * Marshal.SizeOf(TElementIndex8), which the
			/// constructor uses for the buffer.
			/// </summary>
			public const int MAXIMUM_NUMBER_INDEX = 256;
			// structure elements, size allocated for 256 array items of TElementIndex8
			[MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=MAXIMUM_NUMBER_INDEX * 24)] private byte[] Data;
			
			// constructor, setup structure ElementIndexArrayList8
			public ElementIndexArrayList8()
			{
				// *** constructor for ElementIndexArrayList8

				// allocation buffer of size of all array items
				Data = new byte[MAXIMUM_NUMBER_INDEX * Marshal.SizeOf(typeof(TElementIndex8))];
			}

			// getdata encapsulated Data with typed array items
			public Form1.TElementIndex8 this [int Index]
			{
				get
				{
					// Every access marshals a new copy, which is why WriteElements copies an entry
					// into tElementIndex8 before changing its bounds and serializes that copy.
					if( ( Index < 0) | ( Index >= MAXIMUM_NUMBER_INDEX ) )
					{
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					Form1.TElementIndex8 buf;

					// GCHandle = fixed structure member to read out definite array item
					GCHandle gchandle = GCHandle.Alloc ( Data, GCHandleType.Pinned );
					try
					{
						IntPtr intPtr = gchandle.AddrOfPinnedObject();
						// Index 10 starts 240 bytes into Data.
						intPtr = IntPtr.Add(intPtr, Index * Marshal.SizeOf(typeof(TElementIndex8)));
						buf = (Form1.TElementIndex8)Marshal.PtrToStructure( intPtr, typeof(Form1.TElementIndex8)  );
					}
					finally
					{
						// Clean-up 
						gchandle.Free ();
					}

					return buf;
				}

			}//getdata-array item
		}

		/// <summary>
		/// Version 9 index block: a 4-byte pointer and 256 entries of 40 bytes, 10244 bytes in all.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public class TElementBlock9
		{
			public int NextBlock;
			public ElementIndexArrayList9       IndexArray;
			public TElementBlock9()
			{
				// *** constructor

				IndexArray = new ElementIndexArrayList9();
			}

		};
		[StructLayout(LayoutKind.Sequential)]
		public class ElementIndexArrayList9
		{
			/// <summary>
			/// SizeConst 256 * 40 must match 256 * Marshal.SizeOf(TElementIndex9).
			/// </summary>
			public const int MAXIMUM_NUMBER_INDEX = 256;
			// structure elements, size allocated for 256 array items of TElementIndex9
			[MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=MAXIMUM_NUMBER_INDEX * 40)] private byte[] Data;
			
			// constructor, setup structure ElementIndexArrayList9
			public ElementIndexArrayList9()
			{
				// *** constructor for ElementIndexArrayList9

				// allocation buffer of size of all array items
				Data = new byte[MAXIMUM_NUMBER_INDEX * Marshal.SizeOf(typeof(TElementIndex9))];
			}

			// getdata encapsulated Data with typed array items
			public Form1.TElementIndex9 this [int Index]
			{
				get
				{
					// Returns a marshaled copy of one 40-byte entry; out-of-range indexes throw.
					if( ( Index < 0) | ( Index >= MAXIMUM_NUMBER_INDEX ) )
					{
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					Form1.TElementIndex9 buf;

					// GCHandle = fixed structure member to read out definite array item
					GCHandle gchandle = GCHandle.Alloc ( Data, GCHandleType.Pinned );
					try
					{
						IntPtr intPtr = gchandle.AddrOfPinnedObject();
						// Index 10 starts 400 bytes into Data.
						intPtr = IntPtr.Add(intPtr, Index * Marshal.SizeOf(typeof(TElementIndex9)));
						buf = (Form1.TElementIndex9)Marshal.PtrToStructure( intPtr, typeof(Form1.TElementIndex9)  );
					}
					finally
					{
						// Clean-up 
						gchandle.Free ();
					}

					return buf;
				}

			}//getdata-array item
		}

		/// <summary>
		/// One parameter string index block: a 4-byte pointer and 256 entries of 16 bytes, 4100
		/// bytes, chained from FirstStIndexBlk.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public class TParameterStringBlock
		{
			public int NextBlockPos;
			public ParameterStringArrayList ParameterStringArray;
			public TParameterStringBlock()
			{
				// *** constructor

				ParameterStringArray = new ParameterStringArrayList();
			}

		};
		[StructLayout(LayoutKind.Sequential)]
		public class ParameterStringArrayList
		{
			/// <summary>
			/// SizeConst 256 * 16 must match 256 * Marshal.SizeOf(TStringIndex).
			/// </summary>
			public const int MAXIMUM_NUMBER_PAR_STRING_INDEX = 256;
			// structure elements, size allocated for 256 array items of TStringIndex
			[MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst=MAXIMUM_NUMBER_PAR_STRING_INDEX * 16)] private byte[] Data;
			
			// constructor, setup structure ParameterStringArrayList
			public ParameterStringArrayList()
			{
				// *** constructor for ParameterStringArrayList

				// allocation buffer of size of all array items
				Data = new byte[MAXIMUM_NUMBER_PAR_STRING_INDEX * Marshal.SizeOf(typeof(TStringIndex))];
			}

			// getdata encapsulated Data with typed array items
			public Form1.TStringIndex this [int Index]
			{
				get
				{
					// Returns a copy of one 16-byte string index entry; out-of-range indexes
					// throw.
					if( ( Index < 0) | ( Index >= MAXIMUM_NUMBER_PAR_STRING_INDEX ) )
					{
						// IndexOutOfRangeException
						throw new System.IndexOutOfRangeException();
					}

					Form1.TStringIndex buf;

					// GCHandle = fixed structure member to read out definite array item
					GCHandle gchandle = GCHandle.Alloc ( Data, GCHandleType.Pinned );
					try
					{
						IntPtr intPtr = gchandle.AddrOfPinnedObject();
						// Index 10 starts 160 bytes into Data.
						intPtr = IntPtr.Add(intPtr, Index * Marshal.SizeOf(typeof(TStringIndex)));
						buf = (Form1.TStringIndex)Marshal.PtrToStructure( intPtr, typeof(Form1.TStringIndex)  );
					}
					finally
					{
						// Clean-up 
						gchandle.Free ();
					}

					return buf;
				}

			}//getdata-array item
		}

		/// <summary>
		/// A symbol block of 4 + 256 * 4 = 1028 bytes; StoreSymbols reads FilePos entries until the
		/// first one that is not positive, or all 256.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public struct TSymbolBlock
		{
			public int NextSymBlock;							// pointer The next symbol block in file
			[ MarshalAs( UnmanagedType.ByValArray, SizeConst=256) ]
			public Int32[]  FilePos;							// pointer The list of file positions of the symbols
		};

		/// <summary>
		/// Two 4-byte little-endian words; bytes 1 to 3 of each hold a signed 24-bit coordinate,
		/// and every encoder here carries byte 0 over unchanged from the coordinate it replaces.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public struct T_COORD 
		{
			[MarshalAs( UnmanagedType.ByValArray, SizeConst=4)]
			public byte[] x;
			[MarshalAs( UnmanagedType.ByValArray, SizeConst=4)]
			public byte[] y;
		};
		[StructLayout( LayoutKind.Sequential )]
		public struct T_GPSADJPOINT 
		{
			public T_COORD lpMap;
			public double Lat;
			public double Long;
			[MarshalAsAttribute(UnmanagedType.ByValTStr , SizeConst=16)] public String Name;  //TCHAR 16 bit. ASCIIZ
		};
		[StructLayout( LayoutKind.Sequential )]
		public struct T_ZOOMREC 
		{
			public double Zoom;
			public T_COORD Offset;
		};
		/// <summary>
		/// Element header that precedes nItem T_COORD values and the text; WriteElements reads Sym,
		/// nItem and nText and copies the header bytes unchanged.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		public struct TElement8
		{
			public System.Int16		Sym;				//symbol number	*10				(x10 compare to v8:s)
			public byte				Otp;				//object type: 1=point 2=line 3=area
			public byte				UniCode;			//1 if Unicode text
			public System.Int16		nItem;				//number of point coordinates (<= 32767)
			public System.Int16		nText;				//number of Text bytes, incl 0 in end  (<= 32767)
			public System.Int16		Ang;				//angle			*10				(x10 compare to v8:s)
			public System.Int16		Res1;				//reserved for internal usage
			public int 				ResHeight;			//Height at draft creation in 1/100 of a mm (4)
			[MarshalAsAttribute(UnmanagedType.ByValTStr , SizeConst=16)] 
			public String			ReasId;				//reserved for internal usage
		};

		/// <summary>
		/// 40-byte version 9 element header (the two doubles end at offset 40); as in version 8,
		/// only Sym, nItem and nText are read and the bytes are copied unchanged.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public struct TElement9
		{
			public int				Sym;				//Symbol number
			public byte				Otp;				//object type: 1=point 2=line 3=area; 0 = objektet är raderat (17)
			public byte				Res0;				//used internal by OCAD (18)
			public System.Int16 	Ang;				//angle 
			public int 				nItem;				//number of coordinate couples
			public System.Int16		nText;				//number of Text bytes, incl 0 in end
			public System.Int16		Res1;				//used internal by OCAD
			public int				Col;				//OBSOLETE: Color of object
			public System.Int16 	LineWidth;			//OBSOLETE: Line width of object in 1/100 mm
			public System.Int16 	DiamFlags;			//flag for object drawn with diameter or with main line width. It is set false if you change the line width, symbol number or other in an object. False is also default for new objects.
												//     please note: all lines with diameter > 0 is drawn with the diameter value, but the diameter flag is lost if you change the line. This is a bug. OcadSDK100 (20)
			public double 			Res2;
			public double 			Res3;
		};

		/// <summary>
		/// 24-byte index entry; WriteElements recalculates only LowerLeft and UpperRight, and
		/// ElementPos leads the reader to the element.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public struct TElementIndex8
		{
			public T_COORD	LowerLeft;
			public T_COORD  UpperRight;
			public int 		ElementPos;
			public System.UInt16 Len;
			public System.Int16 Sym;
		};

		/// <summary>
		/// 40-byte index entry; only Sym, ElementPos and the two corners are used.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public struct TElementIndex9
		{
			public T_COORD 	LowerLeft;
			public T_COORD 	UpperRight;
			public int 		ElementPos;
			public int 		Len;
			public int 		Sym;
			public byte 	ObjType;
			public byte 	Res1;
			public byte		Status;						// *** if = 0 then the object is deleted
			public byte 	ViewType;
			public System.Int16 		Color;
			public System.Int16 		Res2;
			public System.Int16 		ImpLayer;
			public System.Int16 		Res3;
			
		};

		/// <summary>
		/// Pos is the absolute offset of a parameter string record and Len its length in bytes;
		/// records of RecType 1039 are parsed and rewritten, all others are copied unchanged.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		public struct TStringIndex
		{
			public int		Pos;				// file pointer 
			public int		Len;				// block size incl
			public int		RecType;
			public int 		ObjIndex;			// -1 for global entries
		};

		// Projection parameters for the known coordinate systems
		public class ProjectionFiles
		{
			/// <summary>
			/// Each entry is one '/'-separated string whose first field is the system name; lookups
			/// compare names exactly and take the first match.
			/// </summary>
			private ArrayList ProjSystemsParam;
			private System.Globalization.NumberFormatInfo ni = null;
			private char splitChar = '/';

			public ProjectionFiles()
			{
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InstalledUICulture;
				// The clone is writable, so only the decimal separator is forced to "." while the
				// rest of the installed culture's format stays; parsing with it reads
				// "298.257222101" the same in any culture.
				ni = (System.Globalization.NumberFormatInfo)culture.NumberFormat.Clone();
				ni.NumberDecimalSeparator = ".";
				ProjSystemsParam = new ArrayList();
				AddDefaultParameters();
			}

			public void AddFromFile(string filePath)
			{
			}

			// Adds a system; a system with the same name is replaced
			public void AddOwnSystem(string projParameter)
			{
				// The name is the text before the first '/', so a name containing '/' could never
				// match.
				string[] newParts = projParameter.Split(splitChar);
				foreach(string s in ProjSystemsParam)
				{
					string[] parts = s.Split(splitChar);
					if(parts[0] == newParts[0])
					{
						ProjSystemsParam.Remove(s);
						// Breaking right after Remove keeps the foreach from continuing over the
						// changed list, which the ArrayList enumerator would reject with an
						// exception.
						break;
					}
				}
				// The new or replacing system goes at the end of the list.
				ProjSystemsParam.Add(projParameter);
			}

			// Name/semimajor axis/inverse flattening/central meridian/latitude origin/scale/false northing/false easting
			private void AddDefaultParameters()
			{
				// A name must equal the combo box item text exactly, since GetParameters compares
				// the whole first field with the selected text.
				ProjSystemsParam.AddRange(new object[] {
					"RT90 2.5 gon V 0:-15/6378137.0/298.257222101/15.8062845294444/0.0/1.00000561024/-667.711/1500064.274",
					"RT90 7.5 gon V 0:-15/6378137.0/298.257222101/11.3062500000000/0.0/1.00000600000/-667.282/1500025.141",
					"RT90 5 gon V 0:-15/6378137.0/298.257222101/13.5562666666667/0.0/1.00000580000/-667.130/1500044.695",
					"RT90 0 gon 0:-15/6378137.0/298.257222101/18.0563000000000/0.0/1.00000540000/-668.844/1500083.521",
					"RT90 2.5 gon O 0:-15/6378137.0/298.257222101/20.3063166666667/0.0/1.00000520000/-670.706/1500102.765",
					"RT90 5 gon O 0:-15/6378137.0/298.257222101/22.5563333333333/0.0/1.000004900000/-672.557/1500121.846",
					"SWEREF99 TM/6378137/298.257222101/15.0/0.0/0.9996/0.0/500000.0",
					"SWEREF99 12 00/6378137/298.257222101/12.0/0.0/1.0/0.0/150000.0",
					"SWEREF99 13 30/6378137/298.257222101/13.5/0.0/1.0/0.0/150000.0",
					"SWEREF99 15 00/6378137/298.257222101/15.0/0.0/1.0/0.0/150000.0",
					"SWEREF99 16 30/6378137/298.257222101/16.5/0.0/1.0/0.0/150000.0",
					"SWEREF99 18 00/6378137/298.257222101/18.0/0.0/1.0/0.0/150000.0",
					"SWEREF99 14 15/6378137/298.257222101/14.25/0.0/1.0/0.0/150000.0",
					"SWEREF99 15 45/6378137/298.257222101/15.75/0.0/1.0/0.0/150000.0",
					"SWEREF99 17 15/6378137/298.257222101/17.25/0.0/1.0/0.0/150000.0",
					"SWEREF99 18 45/6378137/298.257222101/18.75/0.0/1.0/0.0/150000.0",
					"SWEREF99 20 15/6378137/298.257222101/20.25/0.0/1.0/0.0/150000.0",
					"SWEREF99 21 45/6378137/298.257222101/21.75/0.0/1.0/0.0/150000.0",
					"SWEREF99 23 15/6378137/298.257222101/23.25/0.0/1.0/0.0/150000.0",
					"Google Maps/6378137/0/0.0/0.0/1.0/0.0/0.0",
					"Google Earth/6378137/0/0.0/0.0/1.0/0.0/0.0"});
			}

			/// <summary>
			/// Parses the eight fields of the named system; for "SWEREF99
			/// TM/6378137/298.257222101/15.0/0.0/0.9996/0.0/500000.0" it gives a = 6378137, f =
			/// 1/298.257222101, central meridian 15° = 0.2618 rad, scale 0.9996, false easting
			/// 500000.
			/// </summary>
			public TRANSF_PARAM GetParameters(string name)
			{
				TRANSF_PARAM param = new TRANSF_PARAM();
				bool found = false;
				foreach(string s in ProjSystemsParam)
				{
					string[] parts = s.Split(splitChar);
					if(parts[0] == name)
					{
						found = true;
						param.Ellipsoid_semimajor_axis = Double.Parse(parts[1], ni);
						// An inverse flattening of 0, as in the two web-map entries, gives
						// positive infinity under IEEE division; the web-map conversions never
						// read Flattening.
						param.Flattening = 1.0 / Double.Parse(parts[2], ni);
						param.Longitude_central_meridian = Double.Parse(parts[3], ni) * Math.PI / 180.0;
						param.Latitud_origin = Double.Parse(parts[4], ni) * Math.PI / 180.0;
						param.Scale_central_meridian = Double.Parse(parts[5], ni);
						param.False_northing = Double.Parse(parts[6], ni);
						param.False_easthing = Double.Parse(parts[7], ni);
						break;
					}
				}
				// An unknown name leaves every field 0, so callers detect it by a semimajor axis
				// that is not positive.
				if(!found && !name.Equals("SWEREF99 lat lon"))
				{
					MessageBox.Show("Fanns inga parametrar innlagda för ditt system");
				}
				return param;
			}
		}

		// Transformation
		public struct TRANSF_PARAM
		{
		/// <summary>
		/// Angles are stored in radians after GetParameters; false northing and easting are meters
		/// added after projecting.
		/// </summary>
		public double				Ellipsoid_semimajor_axis;
		public double				Flattening;
		public double				Longitude_central_meridian;
		public double				Latitud_origin;
		public double				Scale_central_meridian;
		public double				False_northing;
		public double				False_easthing;
		};
		
		/// <summary>
		/// One set per direction; B1 to B4 and A to D hold different series coefficients in the
		/// inverse and forward calculations.
		/// </summary>
		public struct PROJ_CONSTANTS
		{
			public double			ESQUARE;
			public double			N;
			public double			ATAK;
			public double			B1;
			public double			B2;
			public double			B3;
			public double			B4;
			public double			A;
			public double			B;
			public double			C;
			public double			D;
		};
		/// <summary>
		/// Both in radians; the conversion to degrees happens only in the "SWEREF99 lat lon" branch
		/// of cmbToSystem_SelectedIndexChanged.
		/// </summary>
		public struct GEODETIC_COORD
		{
			public double			Latitude;
			public double			Longitude;
		};
		/// <summary>
		/// X is easting and Y northing, matching how the projections add False_easthing to X and
		/// False_northing to Y.
		/// </summary>
		public struct PLANE_COORD
		{
			public double			X;
			public double			Y;
		};


		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			OwnProjParameters = new ProjParameters();
			AboutForm = new About();
			// DisableAllControls sets both combo boxes to index 0, which runs their handlers; with
			// no file open yet they only clear the output fields.
			DisableAllControls();
			// The transformation, interpolation and affine group boxes share one location in step
			// 2, so bringing one to the front chooses which settings panel shows.
			grbTransformation.BringToFront();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.butCancel = new System.Windows.Forms.Button();
			this.butConvert = new System.Windows.Forms.Button();
			this.txbMapScale = new System.Windows.Forms.TextBox();
			this.txbAngle = new System.Windows.Forms.TextBox();
			this.txbEasting = new System.Windows.Forms.TextBox();
			this.txbNorthing = new System.Windows.Forms.TextBox();
			this.butBrowse = new System.Windows.Forms.Button();
			this.butOpenOcadFile = new System.Windows.Forms.Button();
			this.cmbToSystem = new System.Windows.Forms.ComboBox();
			this.butOwnTransf = new System.Windows.Forms.Button();
			this.cmbTransfSystem = new System.Windows.Forms.ComboBox();
			this.butOpenAffineFile = new System.Windows.Forms.Button();
			this.txbSaveFilePath = new System.Windows.Forms.TextBox();
			this.rabDelaunay = new System.Windows.Forms.RadioButton();
			this.rabTransformation = new System.Windows.Forms.RadioButton();
			this.rabAffine = new System.Windows.Forms.RadioButton();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpContents = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.panAllControls = new System.Windows.Forms.Panel();
			this.grbStage3 = new System.Windows.Forms.GroupBox();
			this.grbLogg = new System.Windows.Forms.GroupBox();
			this.lblLogg = new System.Windows.Forms.Label();
			this.pgbConvert = new System.Windows.Forms.ProgressBar();
			this.grbStage2 = new System.Windows.Forms.GroupBox();
			this.grbTransformation = new System.Windows.Forms.GroupBox();
			this.lblToSystem = new System.Windows.Forms.Label();
			this.lblFromSystem = new System.Windows.Forms.Label();
			this.grbSettings = new System.Windows.Forms.GroupBox();
			this.lblMapScale = new System.Windows.Forms.Label();
			this.lblSaveAs = new System.Windows.Forms.Label();
			this.lblAngle = new System.Windows.Forms.Label();
			this.lblVertical = new System.Windows.Forms.Label();
			this.lblHoriz = new System.Windows.Forms.Label();
			this.grbDelaunay = new System.Windows.Forms.GroupBox();
			this.grbDelInfo = new System.Windows.Forms.GroupBox();
			this.lblInterp = new System.Windows.Forms.Label();
			this.txbErrorSymb = new System.Windows.Forms.TextBox();
			this.txbAreaSymb = new System.Windows.Forms.TextBox();
			this.lblErrorSymbol = new System.Windows.Forms.Label();
			this.lblAreaSymbol = new System.Windows.Forms.Label();
			this.butOpenDelFile = new System.Windows.Forms.Button();
			this.grbAffine = new System.Windows.Forms.GroupBox();
			this.grbInfo = new System.Windows.Forms.GroupBox();
			this.lblInpInfo = new System.Windows.Forms.Label();
			this.grbStage1 = new System.Windows.Forms.GroupBox();
			this.grbInformation = new System.Windows.Forms.GroupBox();
			this.lblOCADFileInfo = new System.Windows.Forms.Label();
			this.grbTypeTransf = new System.Windows.Forms.GroupBox();
			this.panAllControls.SuspendLayout();
			this.grbStage3.SuspendLayout();
			this.grbLogg.SuspendLayout();
			this.grbStage2.SuspendLayout();
			this.grbTransformation.SuspendLayout();
			this.grbSettings.SuspendLayout();
			this.grbDelaunay.SuspendLayout();
			this.grbDelInfo.SuspendLayout();
			this.grbAffine.SuspendLayout();
			this.grbInfo.SuspendLayout();
			this.grbStage1.SuspendLayout();
			this.grbInformation.SuspendLayout();
			this.grbTypeTransf.SuspendLayout();
			this.SuspendLayout();
			// 
			// butCancel
			// 
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butCancel.Location = new System.Drawing.Point(624, 264);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(72, 24);
			this.butCancel.TabIndex = 11;
			this.butCancel.Text = "Avsluta";
			this.toolTip1.SetToolTip(this.butCancel, "Avsluta och stäng programmet");
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// butConvert
			// 
			this.butConvert.Enabled = false;
			this.butConvert.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butConvert.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butConvert.Location = new System.Drawing.Point(8, 24);
			this.butConvert.Name = "butConvert";
			this.butConvert.Size = new System.Drawing.Size(168, 24);
			this.butConvert.TabIndex = 0;
			this.butConvert.Text = "Transformera OCAD-filen";
			this.toolTip1.SetToolTip(this.butConvert, "Starta konverteringen");
			this.butConvert.Click += new System.EventHandler(this.butConvert_Click);
			// 
			// txbMapScale
			// 
			this.txbMapScale.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txbMapScale.Location = new System.Drawing.Point(72, 16);
			this.txbMapScale.Name = "txbMapScale";
			this.txbMapScale.ReadOnly = true;
			this.txbMapScale.Size = new System.Drawing.Size(56, 20);
			this.txbMapScale.TabIndex = 16;
			this.txbMapScale.Text = "";
			this.toolTip1.SetToolTip(this.txbMapScale, "Ny kartskala = Gammla kartskalan");
			// 
			// txbAngle
			// 
			this.txbAngle.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txbAngle.Location = new System.Drawing.Point(72, 64);
			this.txbAngle.Name = "txbAngle";
			this.txbAngle.ReadOnly = true;
			this.txbAngle.Size = new System.Drawing.Size(56, 20);
			this.txbAngle.TabIndex = 10;
			this.txbAngle.Text = "";
			this.toolTip1.SetToolTip(this.txbAngle, "Ny vinkel, är alltid 0.00");
			// 
			// txbEasting
			// 
			this.txbEasting.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txbEasting.Location = new System.Drawing.Point(72, 40);
			this.txbEasting.Name = "txbEasting";
			this.txbEasting.ReadOnly = true;
			this.txbEasting.Size = new System.Drawing.Size(56, 20);
			this.txbEasting.TabIndex = 7;
			this.txbEasting.Text = "";
			this.toolTip1.SetToolTip(this.txbEasting, "Ny horizontell förskjutning");
			// 
			// txbNorthing
			// 
			this.txbNorthing.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txbNorthing.Location = new System.Drawing.Point(200, 40);
			this.txbNorthing.Name = "txbNorthing";
			this.txbNorthing.ReadOnly = true;
			this.txbNorthing.Size = new System.Drawing.Size(56, 20);
			this.txbNorthing.TabIndex = 6;
			this.txbNorthing.Text = "";
			this.toolTip1.SetToolTip(this.txbNorthing, "Ny vertikal förskjutning");
			// 
			// butBrowse
			// 
			this.butBrowse.BackColor = System.Drawing.SystemColors.Control;
			this.butBrowse.Enabled = false;
			this.butBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butBrowse.Location = new System.Drawing.Point(240, 88);
			this.butBrowse.Name = "butBrowse";
			this.butBrowse.Size = new System.Drawing.Size(24, 24);
			this.butBrowse.TabIndex = 13;
			this.butBrowse.Text = "...";
			this.toolTip1.SetToolTip(this.butBrowse, "Spara filen i annat namn eller plats");
			this.butBrowse.UseVisualStyleBackColor = false;
			this.butBrowse.Click += new System.EventHandler(this.butBrowse_Click);
			// 
			// butOpenOcadFile
			// 
			this.butOpenOcadFile.Enabled = false;
			this.butOpenOcadFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOpenOcadFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butOpenOcadFile.Location = new System.Drawing.Point(8, 104);
			this.butOpenOcadFile.Name = "butOpenOcadFile";
			this.butOpenOcadFile.Size = new System.Drawing.Size(184, 24);
			this.butOpenOcadFile.TabIndex = 22;
			this.butOpenOcadFile.Text = "Öppna OCAD-filen";
			this.toolTip1.SetToolTip(this.butOpenOcadFile, "Öppna en OCAD fil för behandling");
			this.butOpenOcadFile.Click += new System.EventHandler(this.butOpenOcadFile_Click);
			// 
			// cmbToSystem
			// 
			this.cmbToSystem.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.cmbToSystem.Enabled = false;
			this.cmbToSystem.Items.AddRange(new object[] {
				"-",
				"SWEREF99 TM",
				"SWEREF99 12 00",
				"SWEREF99 13 30",
				"SWEREF99 14 15",
				"SWEREF99 15 00",
				"SWEREF99 15 45",
				"SWEREF99 16 30",
				"SWEREF99 17 15",
				"SWEREF99 18 00",
				"SWEREF99 18 45",
				"SWEREF99 20 15",
				"SWEREF99 21 45",
				"SWEREF99 23 15",
				"--------------------",
				"RT90 2.5 gon V 0:-15",
				"--------------------",
				"Google Maps",
				"Google Earth",
				"--------------------",
				"Eget tillsystem"});
			this.cmbToSystem.Location = new System.Drawing.Point(40, 56);
			this.cmbToSystem.Name = "cmbToSystem";
			this.cmbToSystem.Size = new System.Drawing.Size(168, 21);
			this.cmbToSystem.TabIndex = 32;
			this.toolTip1.SetToolTip(this.cmbToSystem, "Vilket koordinatsytem ska filen få");
			this.cmbToSystem.SelectedIndexChanged += new System.EventHandler(this.cmbToSystem_SelectedIndexChanged);
			// 
			// butOwnTransf
			// 
			this.butOwnTransf.BackColor = System.Drawing.SystemColors.Control;
			this.butOwnTransf.Enabled = false;
			this.butOwnTransf.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOwnTransf.Location = new System.Drawing.Point(232, 32);
			this.butOwnTransf.Name = "butOwnTransf";
			this.butOwnTransf.Size = new System.Drawing.Size(24, 24);
			this.butOwnTransf.TabIndex = 30;
			this.butOwnTransf.Text = "...";
			this.toolTip1.SetToolTip(this.butOwnTransf, "Klicka om du vill definiera egna system");
			this.butOwnTransf.UseVisualStyleBackColor = false;
			this.butOwnTransf.Click += new System.EventHandler(this.butOwnTransf_Click);
			// 
			// cmbTransfSystem
			// 
			this.cmbTransfSystem.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.cmbTransfSystem.Enabled = false;
			this.cmbTransfSystem.Items.AddRange(new object[] {
				"-",
				"RT90 2.5 gon V 0:-15",
				"RT90 7.5 gon V 0:-15",
				"RT90 5 gon V 0:-15",
				"RT90 0 gon 0:-15",
				"RT90 2.5 gon O 0:-15",
				"RT90 5 gon O 0:-15",
				"---------------------",
				"SWEREF99 TM",
				"---------------------",
				"Eget frånsystem"});
			this.cmbTransfSystem.Location = new System.Drawing.Point(40, 24);
			this.cmbTransfSystem.Name = "cmbTransfSystem";
			this.cmbTransfSystem.Size = new System.Drawing.Size(168, 21);
			this.cmbTransfSystem.TabIndex = 26;
			this.toolTip1.SetToolTip(this.cmbTransfSystem, "Välj vilket koordinatsystem filen har");
			this.cmbTransfSystem.SelectedIndexChanged += new System.EventHandler(this.cmbTransfSystem_SelectedIndexChanged);
			// 
			// butOpenAffineFile
			// 
			this.butOpenAffineFile.Enabled = false;
			this.butOpenAffineFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOpenAffineFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butOpenAffineFile.Location = new System.Drawing.Point(8, 24);
			this.butOpenAffineFile.Name = "butOpenAffineFile";
			this.butOpenAffineFile.Size = new System.Drawing.Size(88, 64);
			this.butOpenAffineFile.TabIndex = 2;
			this.butOpenAffineFile.Text = "Öppna inpassningsfil";
			this.toolTip1.SetToolTip(this.butOpenAffineFile, "öppna fil med inpassningspunkter");
			// 
			// txbSaveFilePath
			// 
			this.txbSaveFilePath.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txbSaveFilePath.Location = new System.Drawing.Point(72, 88);
			this.txbSaveFilePath.Name = "txbSaveFilePath";
			this.txbSaveFilePath.ReadOnly = true;
			this.txbSaveFilePath.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.txbSaveFilePath.Size = new System.Drawing.Size(160, 20);
			this.txbSaveFilePath.TabIndex = 17;
			this.txbSaveFilePath.Text = "";
			this.toolTip1.SetToolTip(this.txbSaveFilePath, "Filen sparas enligt sökvägen");
			// 
			// rabDelaunay
			// 
			this.rabDelaunay.Location = new System.Drawing.Point(8, 48);
			this.rabDelaunay.Name = "rabDelaunay";
			this.rabDelaunay.Size = new System.Drawing.Size(136, 21);
			this.rabDelaunay.TabIndex = 11;
			this.rabDelaunay.Text = "Lokal inpassning";
			this.toolTip1.SetToolTip(this.rabDelaunay, "Lokal inpassning i Delaunay trianglar");
			this.rabDelaunay.Click += new System.EventHandler(this.rabDelaunay_Click);
			this.rabDelaunay.CheckedChanged += new System.EventHandler(this.rabDelaunay_CheckedChanged);
			// 
			// rabTransformation
			// 
			this.rabTransformation.Location = new System.Drawing.Point(8, 24);
			this.rabTransformation.Name = "rabTransformation";
			this.rabTransformation.Size = new System.Drawing.Size(144, 16);
			this.rabTransformation.TabIndex = 12;
			this.rabTransformation.Text = "System transformation";
			this.toolTip1.SetToolTip(this.rabTransformation, "Transformation mellan väldefinierade system");
			this.rabTransformation.Click += new System.EventHandler(this.rabTransformation_Click);
			this.rabTransformation.CheckedChanged += new System.EventHandler(this.rabTransformation_CheckedChanged);
			// 
			// rabAffine
			// 
			this.rabAffine.Enabled = false;
			this.rabAffine.Location = new System.Drawing.Point(16, 272);
			this.rabAffine.Name = "rabAffine";
			this.rabAffine.Size = new System.Drawing.Size(128, 16);
			this.rabAffine.TabIndex = 14;
			this.rabAffine.Text = "Affine inpassning";
			this.toolTip1.SetToolTip(this.rabAffine, "Affin transformation med hjälp av inpassningspunkter");
			this.rabAffine.Visible = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuHelp});
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 0;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuHelpContents,
																					  this.mnuAbout});
			this.mnuHelp.Text = "Hjälp";
			// 
			// mnuHelpContents
			// 
			this.mnuHelpContents.Index = 0;
			this.mnuHelpContents.Text = "OCAD-transformer hjälp";
			this.mnuHelpContents.Click += new System.EventHandler(this.mnuHelpContents_Click);
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 1;
			this.mnuAbout.Text = "Om OCAD-transformer";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// panAllControls
			// 
			this.panAllControls.BackColor = System.Drawing.SystemColors.Control;
			this.panAllControls.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.grbStage3,
																						 this.grbStage2,
																						 this.grbStage1});
			this.panAllControls.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panAllControls.Location = new System.Drawing.Point(0, 0);
			this.panAllControls.Name = "panAllControls";
			this.panAllControls.Size = new System.Drawing.Size(704, 264);
			this.panAllControls.TabIndex = 13;
			// 
			// grbStage3
			// 
			this.grbStage3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.grbLogg,
																					this.pgbConvert,
																					this.butConvert});
			this.grbStage3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbStage3.Location = new System.Drawing.Point(512, 8);
			this.grbStage3.Name = "grbStage3";
			this.grbStage3.Size = new System.Drawing.Size(184, 248);
			this.grbStage3.TabIndex = 12;
			this.grbStage3.TabStop = false;
			this.grbStage3.Text = "Steg 3";
			// 
			// grbLogg
			// 
			this.grbLogg.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.lblLogg});
			this.grbLogg.Location = new System.Drawing.Point(8, 80);
			this.grbLogg.Name = "grbLogg";
			this.grbLogg.Size = new System.Drawing.Size(168, 160);
			this.grbLogg.TabIndex = 2;
			this.grbLogg.TabStop = false;
			this.grbLogg.Text = "Logg";
			// 
			// lblLogg
			// 
			this.lblLogg.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.lblLogg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblLogg.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblLogg.Location = new System.Drawing.Point(8, 16);
			this.lblLogg.Name = "lblLogg";
			this.lblLogg.Size = new System.Drawing.Size(152, 136);
			this.lblLogg.TabIndex = 0;
			// 
			// pgbConvert
			// 
			this.pgbConvert.Location = new System.Drawing.Point(8, 56);
			this.pgbConvert.Name = "pgbConvert";
			this.pgbConvert.Size = new System.Drawing.Size(168, 16);
			this.pgbConvert.TabIndex = 1;
			// 
			// grbStage2
			// 
			this.grbStage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.grbTransformation,
																					this.grbSettings,
																					this.grbDelaunay,
																					this.grbAffine});
			this.grbStage2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbStage2.Location = new System.Drawing.Point(216, 8);
			this.grbStage2.Name = "grbStage2";
			this.grbStage2.Size = new System.Drawing.Size(288, 248);
			this.grbStage2.TabIndex = 11;
			this.grbStage2.TabStop = false;
			this.grbStage2.Text = "Steg 2";
			// 
			// grbTransformation
			// 
			this.grbTransformation.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.cmbToSystem,
																							this.lblToSystem,
																							this.butOwnTransf,
																							this.lblFromSystem,
																							this.cmbTransfSystem});
			this.grbTransformation.Location = new System.Drawing.Point(8, 16);
			this.grbTransformation.Name = "grbTransformation";
			this.grbTransformation.Size = new System.Drawing.Size(272, 104);
			this.grbTransformation.TabIndex = 39;
			this.grbTransformation.TabStop = false;
			this.grbTransformation.Text = "Inställningar transformation";
			// 
			// lblToSystem
			// 
			this.lblToSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblToSystem.Location = new System.Drawing.Point(8, 56);
			this.lblToSystem.Name = "lblToSystem";
			this.lblToSystem.Size = new System.Drawing.Size(24, 16);
			this.lblToSystem.TabIndex = 31;
			this.lblToSystem.Text = "Till:";
			// 
			// lblFromSystem
			// 
			this.lblFromSystem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblFromSystem.Location = new System.Drawing.Point(8, 24);
			this.lblFromSystem.Name = "lblFromSystem";
			this.lblFromSystem.Size = new System.Drawing.Size(32, 16);
			this.lblFromSystem.TabIndex = 27;
			this.lblFromSystem.Text = "Från:";
			// 
			// grbSettings
			// 
			this.grbSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.txbSaveFilePath,
																					  this.txbMapScale,
																					  this.lblMapScale,
																					  this.lblSaveAs,
																					  this.lblAngle,
																					  this.txbAngle,
																					  this.lblVertical,
																					  this.txbEasting,
																					  this.txbNorthing,
																					  this.lblHoriz,
																					  this.butBrowse});
			this.grbSettings.Location = new System.Drawing.Point(8, 120);
			this.grbSettings.Name = "grbSettings";
			this.grbSettings.Size = new System.Drawing.Size(272, 120);
			this.grbSettings.TabIndex = 12;
			this.grbSettings.TabStop = false;
			this.grbSettings.Text = "Inställningar";
			// 
			// lblMapScale
			// 
			this.lblMapScale.Location = new System.Drawing.Point(8, 16);
			this.lblMapScale.Name = "lblMapScale";
			this.lblMapScale.Size = new System.Drawing.Size(64, 16);
			this.lblMapScale.TabIndex = 15;
			this.lblMapScale.Text = "Kartskala:";
			// 
			// lblSaveAs
			// 
			this.lblSaveAs.Location = new System.Drawing.Point(8, 88);
			this.lblSaveAs.Name = "lblSaveAs";
			this.lblSaveAs.Size = new System.Drawing.Size(64, 16);
			this.lblSaveAs.TabIndex = 14;
			this.lblSaveAs.Text = "Spara som:";
			// 
			// lblAngle
			// 
			this.lblAngle.Location = new System.Drawing.Point(8, 64);
			this.lblAngle.Name = "lblAngle";
			this.lblAngle.Size = new System.Drawing.Size(56, 16);
			this.lblAngle.TabIndex = 11;
			this.lblAngle.Text = "Vinkel:";
			// 
			// lblVertical
			// 
			this.lblVertical.Location = new System.Drawing.Point(136, 40);
			this.lblVertical.Name = "lblVertical";
			this.lblVertical.Size = new System.Drawing.Size(64, 16);
			this.lblVertical.TabIndex = 9;
			this.lblVertical.Text = "Ver. förskj:";
			// 
			// lblHoriz
			// 
			this.lblHoriz.Location = new System.Drawing.Point(8, 40);
			this.lblHoriz.Name = "lblHoriz";
			this.lblHoriz.Size = new System.Drawing.Size(64, 16);
			this.lblHoriz.TabIndex = 8;
			this.lblHoriz.Text = "Hor. förskj:";
			// 
			// grbDelaunay
			// 
			this.grbDelaunay.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.grbDelInfo,
																					  this.txbErrorSymb,
																					  this.txbAreaSymb,
																					  this.lblErrorSymbol,
																					  this.lblAreaSymbol,
																					  this.butOpenDelFile});
			this.grbDelaunay.Location = new System.Drawing.Point(8, 16);
			this.grbDelaunay.Name = "grbDelaunay";
			this.grbDelaunay.Size = new System.Drawing.Size(272, 104);
			this.grbDelaunay.TabIndex = 34;
			this.grbDelaunay.TabStop = false;
			this.grbDelaunay.Text = "Inställningar inpassning";
			// 
			// grbDelInfo
			// 
			this.grbDelInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblInterp});
			this.grbDelInfo.Location = new System.Drawing.Point(128, 8);
			this.grbDelInfo.Name = "grbDelInfo";
			this.grbDelInfo.Size = new System.Drawing.Size(136, 88);
			this.grbDelInfo.TabIndex = 8;
			this.grbDelInfo.TabStop = false;
			this.grbDelInfo.Text = "Delaunay information";
			// 
			// lblInterp
			// 
			this.lblInterp.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.lblInterp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblInterp.Location = new System.Drawing.Point(8, 16);
			this.lblInterp.Name = "lblInterp";
			this.lblInterp.Size = new System.Drawing.Size(120, 64);
			this.lblInterp.TabIndex = 2;
			// 
			// txbErrorSymb
			// 
			this.txbErrorSymb.Location = new System.Drawing.Point(72, 40);
			this.txbErrorSymb.Name = "txbErrorSymb";
			this.txbErrorSymb.Size = new System.Drawing.Size(48, 20);
			this.txbErrorSymb.TabIndex = 7;
			this.txbErrorSymb.Text = "";
			// 
			// txbAreaSymb
			// 
			this.txbAreaSymb.Location = new System.Drawing.Point(72, 16);
			this.txbAreaSymb.Name = "txbAreaSymb";
			this.txbAreaSymb.Size = new System.Drawing.Size(48, 20);
			this.txbAreaSymb.TabIndex = 6;
			this.txbAreaSymb.Text = "";
			// 
			// lblErrorSymbol
			// 
			this.lblErrorSymbol.Location = new System.Drawing.Point(8, 40);
			this.lblErrorSymbol.Name = "lblErrorSymbol";
			this.lblErrorSymbol.Size = new System.Drawing.Size(72, 16);
			this.lblErrorSymbol.TabIndex = 5;
			this.lblErrorSymbol.Text = "Vektorsymb:";
			// 
			// lblAreaSymbol
			// 
			this.lblAreaSymbol.Location = new System.Drawing.Point(8, 16);
			this.lblAreaSymbol.Name = "lblAreaSymbol";
			this.lblAreaSymbol.Size = new System.Drawing.Size(72, 16);
			this.lblAreaSymbol.TabIndex = 4;
			this.lblAreaSymbol.Text = "Ytsymb:";
			// 
			// butOpenDelFile
			// 
			this.butOpenDelFile.Enabled = false;
			this.butOpenDelFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.butOpenDelFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butOpenDelFile.Location = new System.Drawing.Point(8, 72);
			this.butOpenDelFile.Name = "butOpenDelFile";
			this.butOpenDelFile.Size = new System.Drawing.Size(112, 24);
			this.butOpenDelFile.TabIndex = 2;
			this.butOpenDelFile.Text = "Beräkna";
			this.butOpenDelFile.Click += new System.EventHandler(this.butOpenDelFile_Click);
			// 
			// grbAffine
			// 
			this.grbAffine.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.grbInfo,
																					this.butOpenAffineFile});
			this.grbAffine.Location = new System.Drawing.Point(8, 16);
			this.grbAffine.Name = "grbAffine";
			this.grbAffine.Size = new System.Drawing.Size(272, 104);
			this.grbAffine.TabIndex = 40;
			this.grbAffine.TabStop = false;
			this.grbAffine.Text = "Inställningar Affine";
			// 
			// grbInfo
			// 
			this.grbInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.lblInpInfo});
			this.grbInfo.Location = new System.Drawing.Point(128, 8);
			this.grbInfo.Name = "grbInfo";
			this.grbInfo.Size = new System.Drawing.Size(136, 88);
			this.grbInfo.TabIndex = 3;
			this.grbInfo.TabStop = false;
			this.grbInfo.Text = "Information";
			// 
			// lblInpInfo
			// 
			this.lblInpInfo.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.lblInpInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblInpInfo.Location = new System.Drawing.Point(8, 16);
			this.lblInpInfo.Name = "lblInpInfo";
			this.lblInpInfo.Size = new System.Drawing.Size(120, 64);
			this.lblInpInfo.TabIndex = 0;
			// 
			// grbStage1
			// 
			this.grbStage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.grbInformation,
																					this.butOpenOcadFile,
																					this.grbTypeTransf});
			this.grbStage1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbStage1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.grbStage1.Location = new System.Drawing.Point(8, 8);
			this.grbStage1.Name = "grbStage1";
			this.grbStage1.Size = new System.Drawing.Size(200, 248);
			this.grbStage1.TabIndex = 10;
			this.grbStage1.TabStop = false;
			this.grbStage1.Text = "Steg 1";
			// 
			// grbInformation
			// 
			this.grbInformation.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.lblOCADFileInfo});
			this.grbInformation.Location = new System.Drawing.Point(8, 136);
			this.grbInformation.Name = "grbInformation";
			this.grbInformation.Size = new System.Drawing.Size(184, 104);
			this.grbInformation.TabIndex = 23;
			this.grbInformation.TabStop = false;
			this.grbInformation.Text = "Information om OCAD filen";
			// 
			// lblOCADFileInfo
			// 
			this.lblOCADFileInfo.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.lblOCADFileInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblOCADFileInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblOCADFileInfo.Location = new System.Drawing.Point(8, 24);
			this.lblOCADFileInfo.Name = "lblOCADFileInfo";
			this.lblOCADFileInfo.Size = new System.Drawing.Size(168, 72);
			this.lblOCADFileInfo.TabIndex = 3;
			// 
			// grbTypeTransf
			// 
			this.grbTypeTransf.Controls.AddRange(new System.Windows.Forms.Control[] {
																						rabDelaunay,rabTransformation});
			this.grbTypeTransf.Location = new System.Drawing.Point(8, 24);
			this.grbTypeTransf.Name = "grbTypeTransf";
			this.grbTypeTransf.Size = new System.Drawing.Size(184, 72);
			this.grbTypeTransf.TabIndex = 17;
			this.grbTypeTransf.TabStop = false;
			this.grbTypeTransf.Text = "Typ av transformation";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(702, 295);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rabAffine,
																		  this.panAllControls,
																		  this.butCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "OCAD-transformer";
			this.panAllControls.ResumeLayout(false);
			this.grbStage3.ResumeLayout(false);
			this.grbLogg.ResumeLayout(false);
			this.grbStage2.ResumeLayout(false);
			this.grbTransformation.ResumeLayout(false);
			this.grbSettings.ResumeLayout(false);
			this.grbSettings.PerformLayout();
			this.grbDelaunay.ResumeLayout(false);
			this.grbDelaunay.PerformLayout();
			this.grbDelInfo.ResumeLayout(false);
			this.grbAffine.ResumeLayout(false);
			this.grbInfo.ResumeLayout(false);
			this.grbStage1.ResumeLayout(false);
			this.grbInformation.ResumeLayout(false);
			this.grbTypeTransf.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		/// 
		[STAThread]
		static void Main() 
		{
			// Must run before any control is created for visual styles to apply to the form.
			Application.EnableVisualStyles();
			Application.DoEvents();
			// With ConditionalAttribute this call is compiled away unless the TRACE symbol is
			// defined, so without it no handler is installed.
			InitializeUnhandledExceptionHandler();
			Application.Run(new Form1());
		}

		//~Start ~Error handling for overall Application

		[Conditional("TRACE")]
		public static void InitializeUnhandledExceptionHandler()
		{
			AppDomain currentDomain = AppDomain.CurrentDomain;
			// Catches exceptions that no other handler takes, from any thread of the application
			// domain.
			currentDomain.UnhandledException += new UnhandledExceptionEventHandler( DbgExceptionHandler );
		}

		public static void DbgExceptionHandler(object sender, UnhandledExceptionEventArgs args)
		{
			Exception e = (Exception) args.ExceptionObject;

			// The stack trace goes only to trace listeners; the message box shows just the message
			// and type.
			Trace.WriteLine("Exception: " + e.Message + "\n" + e.GetType() + "\nStack Trace:\n" + e.StackTrace);

			MessageBox.Show("A fatal problem has occurred.\n"+e.Message+"\nin: "+e.GetType(),
				"Program Stopped",
				MessageBoxButtons.OK, 
				MessageBoxIcon.Error, 
				MessageBoxDefaultButton.Button1);
			
			// Closing flushes the listeners before the process is ended, since nothing runs after
			// Kill.
			Trace.Close();
			
			// Ends the process at once, so no finally blocks or Dispose calls run afterwards.
			Process.GetCurrentProcess().Kill();
		}
		//~End ~Error handling for overall Application


		// *** read .ocd file, place setup data in public variable and store reading values ***
		private void butOpenOcadFile_Click(object sender, System.EventArgs e)
		{
			// Every open starts from a cleared form, leaving only the open button usable if the
			// dialog is cancelled.
			DisableAllControls();
			butOpenOcadFile.Enabled = true;
			FileInfo myFileInfo;
			openFileDialog1.Filter = "OCAD-files|*.ocd";
		
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				strFilenamePathRead = openFileDialog1.FileName;
				myFileInfo = new FileInfo(strFilenamePathRead);
				// The file's own extension, whatever its case, gives way to "_transf.ocd", so the
				// default output name never equals the map that is read.
				strFilenamePathWrite = Path.ChangeExtension(strFilenamePathRead, null) + "_transf.ocd";
			
				// ***STEG_1: Läser de vanliga värdena från .ocd-filen
				FileStream stream = File.OpenRead(strFilenamePathRead);
				// The header pass; byteReaderPosition is reset for each of the three streams
				// because each starts at offset 0.
				BinaryReader reader = new BinaryReader(stream);
						byteReaderPosition = 0;
						mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TFileHeader)));

						// A file shorter than the header gets an empty header, which CheckOCADFile
						// refuses.
						mFileHeader = (TFileHeader)(RawDeserialize(mByteBuf, mFileHeader.GetType()) ?? new TFileHeader());
						
						// Shows its own message for a bad file, so this handler adds none.
						bool goodFile = CheckOCADFile(mFileHeader);
						if(goodFile)
						{
							// *** read some information from the orginal .ocd file
							lblOCADFileInfo.Text = "OCAD-fil: " + myFileInfo.Name +
								"\r\nVersion: " + mFileHeader.Version + "\r\n";
						}
					reader.Close();
					stream.Close();
				// A file that is not a map, or a course-setting file, is not read further.
				if(!goodFile)
					return;


				// ***STEG_2: Läser kartskala, transformationsvärden och symboler

				stream = File.OpenRead(strFilenamePathRead);
				// A new stream lets ReadRealWorldValues skip forward from offset 0 to the setup or
				// string blocks.
				reader = new BinaryReader(stream);
						byteReaderPosition = 0;
						ReadRealWorldValues(reader);

					reader.Close();
					stream.Close();

				// A third stream is needed because the setup pass may already have moved beyond
				// FirstSymBlk, and StoreSymbols normally only skips forward.
				stream = File.OpenRead(strFilenamePathRead);
				reader = new BinaryReader(stream);
		
						byteReaderPosition = 0;
						alSymbolInfo = StoreSymbols(reader, stream);
					reader.Close();
					stream.Close();

				// Appends scale, offsets and angle to the header line written above.
				lblOCADFileInfo.Text = lblOCADFileInfo.Text + "Kartskala: " + dMapScale + "\r\nH: " 
					+ dRealWorldOffsetX + " V: " + dRealWorldOffsetY + "\r\nVinkel: " + dRealWorldAngle;

				// In transformation mode the user now picks the source system; new offsets come
				// later from cmbToSystem.
				if(TransformationMethod==1)
				{
					cmbTransfSystem.Enabled = true;
					cmbTransfSystem.BackColor = SystemColors.Window;
					butOwnTransf.Enabled = true;
				}
				// Interpolation keeps the georeference: the new offsets equal the old, and only
				// the angle becomes 0.
				if(TransformationMethod==3)
				{
					txbAreaSymb.Enabled = true;
					txbErrorSymb.Enabled = true;
					butOpenDelFile.Enabled = true;

					// Här definieras om filens svenk och skala ska ändras

					txbMapScale.Text = dMapScale.ToString();
					txbEasting.Text = dRealWorldOffsetX.ToString();
					txbNorthing.Text = dRealWorldOffsetY.ToString();
					// Display text only; the angle actually written is dNewRealWorldAngle.
					txbAngle.Text = "0,00";
					txbSaveFilePath.Text = strFilenamePathWrite;
					butBrowse.Enabled = true;

					// Här definieras och sparas variablar som behövs för omvandlingen hela vägen
			
					dNewRealWorldAngle = 0.0;
					dNewRealWorldOffsetX = dRealWorldOffsetX;
					dNewRealWorldOffsetY = dRealWorldOffsetY;
				}
			}
		}
		private void cmbTransfSystem_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing outputs and disabling Convert here forces a fresh target selection after
			// every source change.
			txbMapScale.Text = "";
			txbEasting.Text = "";
			txbNorthing.Text = "";
			txbAngle.Text = "";
			butBrowse.Enabled = false;
			butConvert.Enabled = false;
			txbSaveFilePath.Text = "";
			// Setting index 0 runs cmbToSystem_SelectedIndexChanged if the index changes, which
			// clears the outputs again.
			cmbToSystem.SelectedIndex = 0;

			// Index 0 is the "-" placeholder, so nothing is calculated for it.
			if (strFilenamePathRead != "" && cmbTransfSystem.SelectedIndex != 0)
			{
				if(cmbTransfSystem.Text.Equals("SWEREF99 lat lon")==false)
				{
					//Från plana system till plana plana system - Transformation

					mPlaneToGeodTransfParam = myProjectionFiles.GetParameters(cmbTransfSystem.Text);
					// Separator lines such as "---------------------" are not stored systems, so
					// they come back all zero: GetParameters shows its message, then this check
					// shows a second one and resets the selection.
					if(mPlaneToGeodTransfParam.Ellipsoid_semimajor_axis > 0.0)
					{
						// The source constants are computed once here and reused by every
						// coordinate in WriteElements.
						CalculatePlaneToGeodConstants(mPlaneToGeodTransfParam, out mPlaneToGeodConstants);
						cmbToSystem.Enabled = true;
						cmbToSystem.BackColor = SystemColors.Window;
					}
					else
					{
						MessageBox.Show("Definiera dina egna parametrar ordentligt");
						// Re-enters this handler with index 0, which only clears the fields.
						cmbTransfSystem.SelectedIndex = 0;
					}
				}
			}
			else if(cmbTransfSystem.SelectedIndex != 0)
			{
				MessageBox.Show("Du måste öppna en OCAD-fil som du vill konvertera");
			}
		}
		private void cmbToSystem_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			txbMapScale.Text = "";
			txbEasting.Text = "";
			txbNorthing.Text = "";
			txbAngle.Text = "";
			butBrowse.Enabled = false;
			butConvert.Enabled = false;
			txbSaveFilePath.Text = "";

			// Index 0 is the placeholder and is ignored.
			if (strFilenamePathRead != "" && cmbToSystem.SelectedIndex != 0)
			{
				if(cmbToSystem.Text.Equals("SWEREF99 lat lon")==false)
				{
					// Från plant system till plant system utom SWEREF99 lat lon

					mGeodToPlaneTransfParam = myProjectionFiles.GetParameters(cmbToSystem.Text);
					// Only the old origin (the old offsets) is converted; every element coordinate
					// is later re-expressed relative to the resulting new origin.
					PLANE_COORD inPlaneCoord = new PLANE_COORD();
					GEODETIC_COORD geodeticCoord = new GEODETIC_COORD();
					PLANE_COORD outPlaneCoord = new PLANE_COORD();
					inPlaneCoord.X = dRealWorldOffsetX;
					inPlaneCoord.Y = dRealWorldOffsetY;
					
					try
					{
						if (cmbToSystem.Text.Equals("Google Maps"))
						{
							// The source side always uses the series inverse, so the source
							// handler must already have set mPlaneToGeodTransfParam and its
							// constants for the current selection.
							ProjPlaneToGeodetic(inPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out geodeticCoord);					
							GoogleMapsProjGeodeticToPlane(geodeticCoord, mGeodToPlaneTransfParam, out outPlaneCoord);
						}
						else if (cmbToSystem.Text.Equals("Google Earth"))
						{
							ProjPlaneToGeodetic(inPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out geodeticCoord);
							GoogleEarthProjGeodeticToPlane(geodeticCoord, mGeodToPlaneTransfParam, out outPlaneCoord);
						}
						else 
						{
							// Only the series projection needs target constants; the web-map
							// conversions use the ellipsoid radius directly.
							CalculateGeodToPlaneConstants( mGeodToPlaneTransfParam, out mGeodToPlaneConstants );
							ProjPlaneToGeodetic(inPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out geodeticCoord);
							ProjGeodeticToPlane(geodeticCoord, mGeodToPlaneTransfParam, mGeodToPlaneConstants, out outPlaneCoord);
						}

						txbMapScale.Text = dMapScale.ToString();
						txbEasting.Text = (Convert.ToInt32(outPlaneCoord.X)).ToString();
						txbNorthing.Text = (Convert.ToInt32(outPlaneCoord.Y)).ToString();
						txbAngle.Text = "0,00";
						dNewRealWorldAngle = 0.0;
						// Convert.ToInt32 rounds to the nearest integer and halves to even, so
						// 512345.5 becomes 512346 and 512344.5 becomes 512344; the offset is a
						// whole number of meters, and an out-of-range value throws into the catch
						// below.
						dNewRealWorldOffsetX = Convert.ToDouble(Convert.ToInt32(outPlaneCoord.X));
						dNewRealWorldOffsetY = Convert.ToDouble(Convert.ToInt32(outPlaneCoord.Y));
						txbSaveFilePath.Text = strFilenamePathWrite;
					}	
					catch (Exception ex)
					{
						// The error text is shown and Convert stays disabled, because this handler
						// already disabled it.
						MessageBox.Show("Error: " + ex.Message);
						// Without new offsets there is nothing to convert.
						return;
					}
				}
				else
				{
					// Från plant system till SWEREF99 lat lon

					try
					{
						// The source parameters are looked up again here, so this branch does not
						// depend on the constants from the source handler.
						mPlaneToGeodTransfParam = myProjectionFiles.GetParameters(cmbTransfSystem.Text);
						CalculatePlaneToGeodConstants(mPlaneToGeodTransfParam, out mPlaneToGeodConstants);
						PLANE_COORD inPlaneCoord = new PLANE_COORD();
						GEODETIC_COORD geodeticCoord = new GEODETIC_COORD();
						inPlaneCoord.X = dRealWorldOffsetX;
						inPlaneCoord.Y = dRealWorldOffsetY;
						ProjPlaneToGeodetic(inPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out geodeticCoord);
						// Radians from the inverse projection become degrees before being shown
						// and stored.
						geodeticCoord.Longitude = geodeticCoord.Longitude*180/Math.PI;
						geodeticCoord.Latitude = geodeticCoord.Latitude*180/Math.PI;
						txbMapScale.Text = dMapScale.ToString();
						txbEasting.Text = (Convert.ToInt32(geodeticCoord.Longitude)).ToString();
						txbNorthing.Text = (Convert.ToInt32(geodeticCoord.Latitude)).ToString();
						txbAngle.Text = "0,00";
						dNewRealWorldAngle = 0.0;
						dNewRealWorldOffsetX = Convert.ToDouble(Convert.ToInt32(geodeticCoord.Longitude));
						dNewRealWorldOffsetY = Convert.ToDouble(Convert.ToInt32(geodeticCoord.Latitude));
						txbSaveFilePath.Text = strFilenamePathWrite;
					}
					catch (Exception ex)
					{
						MessageBox.Show("Error: " + ex.Message);
						// Without new offsets there is nothing to convert.
						return;
					}
				}
					
				// Reached only when new offsets were calculated without an exception.
				butBrowse.Enabled = true;
				butConvert.Enabled = true;
			}
			else if(cmbToSystem.SelectedIndex != 0)
			{
				MessageBox.Show("Du måste öppna en OCAD-fil som du vill konvertera");
			}
		}
		// *** convert plane map coordinates to another system ... ***
		void butConvert_Click(object sender, System.EventArgs e)
		{
			// Converts in one forward pass for version 8 and in two passes through a temporary
			// file for version 9, then logs counts and resets the selections.
			lblLogg.Text = "";
			lNumberOfElements = 0;
			lNumberOfCoordinates = 0;
			lNumberOfInterpolatedElements = 0;
			lNumberOfInterpolatedCoordinates = 0;

			// Used only for the output file name in the log.
			FileInfo myFileInfo = new FileInfo(strFilenamePathWrite);

			// Version 8 keeps its setup in one fixed record, so setup and elements are rewritten
			// in a single forward pass.
			if(mFileHeader.Version == 8)
			{
				// ***STEG_3: Skriver alla värde till outputfilen med det nya setupet och beräknar och ändra alla koordinater i elementen
				FileStream streamWrite = File.Open(strFilenamePathWrite, FileMode.Create, FileAccess.Write);
				BinaryWriter writer = new BinaryWriter(streamWrite);
						byteWriterPosition = 0;

				FileStream streamRead = File.OpenRead(strFilenamePathRead);
				BinaryReader reader = new BinaryReader(streamRead);
								byteReaderPosition = 0;
								// WriteElements sets the progress value to the reader position, so
								// the maximum must be the input length.
								int maxFileLength = (int) streamRead.Length;
								pgbConvert.Maximum = maxFileLength;
								pgbConvert.Minimum = 0;
								
								// Copies the bytes before the setup and rewrites it; the setup
								// must lie before the first index block, since both calls only
								// move forward.
								WriteRealWorldValues(writer, reader);
					
							
								WriteElements(writer, reader);

								// Copies everything after the last element unchanged so the output
								// matches the input length.
								if(byteReaderPosition < streamRead.Length)
								{
									mByteBuf = ReadByte(reader, (int) streamRead.Length - byteReaderPosition);
									WriteByte(writer, mByteBuf);
								}

								reader.Close();
							streamRead.Close();
						writer.Close();
					streamWrite.Close();
			}
			// Version 9 keeps its georeference in parameter string records that may sit anywhere
			// relative to the index blocks, so each kind gets its own forward pass.
			if(mFileHeader.Version == 9)
			{
				//1 First steg: update file setup and wirte to ocad temp file
				string temporaryFilePath = Path.GetTempFileName();

				// The first pass writes to a temporary file; rewritten string records keep their
				// lengths, so every offset in it equals the original and the second pass can use
				// mFileHeader's pointers unchanged.
				FileStream streamWrite = File.Open(temporaryFilePath, FileMode.Create, FileAccess.Write);
				BinaryWriter writer = new BinaryWriter(streamWrite);
						byteWriterPosition = 0;

				FileStream streamRead = File.OpenRead(strFilenamePathRead);
				BinaryReader reader = new BinaryReader(streamRead);
								byteReaderPosition = 0;

								WriteRealWorldValues(writer, reader);

								// The rest of the file is copied so the temporary file is complete
								// for the second pass.
								if(byteReaderPosition < streamRead.Length)
								{
									mByteBuf = ReadByte(reader, (int) streamRead.Length - byteReaderPosition);
									WriteByte(writer, mByteBuf);
								}

								reader.Close();
							streamRead.Close();
						writer.Close();
					streamWrite.Close();

				//2 Second steg: convert ocad objects to new coordinate system and write to normal file
				streamWrite = File.Open(strFilenamePathWrite, FileMode.Create, FileAccess.Write);
				writer = new BinaryWriter(streamWrite);
						byteWriterPosition = 0;

				// The second pass reads the temporary file, which already carries the new setup
				// strings.
				streamRead = File.OpenRead(temporaryFilePath);
				reader = new BinaryReader(streamRead);
								byteReaderPosition = 0;
								int maxFileLength = (int) streamRead.Length;
								pgbConvert.Maximum = maxFileLength;
								pgbConvert.Minimum = 0;

								WriteElements(writer, reader);

								if(byteReaderPosition < streamRead.Length)
								{
									mByteBuf = ReadByte(reader, (int) streamRead.Length - byteReaderPosition);
									WriteByte(writer, mByteBuf);
								}

								reader.Close();
							streamRead.Close();
						writer.Close();
					streamWrite.Close();
				// The temporary file is removed once the final file is written.
				File.Delete(temporaryFilePath);
			}
			// Setting both combo boxes back to 0 runs their handlers, which disable Convert, so
			// another run needs new selections.
			if(TransformationMethod == 1)
			{
				lblLogg.Text = lblLogg.Text + "OCAD-fil: " + myFileInfo.Name + "\r\nF.system: " +
					cmbTransfSystem.Text + "\r\nT.system: " + cmbToSystem.Text + "\r\n-----------------------------------------------" +
					"\r\nAntal transf. objekt: " + lNumberOfElements + "\r\nAntal transf. koord: " + lNumberOfCoordinates + "\r\n";

				cmbTransfSystem.SelectedIndex = 0;
				cmbToSystem.SelectedIndex = 0;
				cmbToSystem.Enabled = false;
			}
			if(TransformationMethod == 3)
			{
				// The interpolation count comes from the TriangularInterpolation created in
				// WriteElements for this run.
				lblLogg.Text = lblLogg.Text + "OCAD-fil: " + myFileInfo.Name + 
					"\r\n-----------------------------------------------" + 
					"\r\nAntal interp. koord: " + mTriInterpolation.getNumberOfInterpolatedCoord();
			}

			pgbConvert.Value = 0;
		}

		// *** Save as ***
		private void butBrowse_Click(object sender, System.EventArgs e)
		{
			// Only the output path changes; offsets and selections are kept.
			saveFileDialog1.Filter = "OCAD-files|*.ocd";
			saveFileDialog1.RestoreDirectory = true;

			if( saveFileDialog1.ShowDialog() == DialogResult.OK )
			{
				strFilenamePathWrite = saveFileDialog1.FileName;
				txbSaveFilePath.Text = strFilenamePathWrite;
			}
		}

		// *** plane to geodetic constants, only need to calculate these once per coordinate system
		public static void CalculatePlaneToGeodConstants(TRANSF_PARAM transfparam, out PROJ_CONSTANTS planeToGeodConst)
		{
			// calculation of parameters
			planeToGeodConst.ESQUARE = transfparam.Flattening * (2 - transfparam.Flattening);
			// ESQUARE is the squared eccentricity e² = f(2 − f) and N the third flattening n =
			// f/(2 − f); for f = 1/298.257222101 these are about 0.00669438 and 0.00167922.
			planeToGeodConst.N = transfparam.Flattening / (2 - transfparam.Flattening);        
			// ATAK is the rectifying radius a/(1 + n)·(1 + n²/4 + n⁴/64), about 6367449.146 m for
			// the ellipsoid above.
			planeToGeodConst.ATAK = (transfparam.Ellipsoid_semimajor_axis / (1 + planeToGeodConst.N)) * (1 + (Math.Pow(planeToGeodConst.N,2)/4) + Math.Pow(planeToGeodConst.N,4) / 64);
			// B1 to B4 are the inverse transverse Mercator series coefficients in powers of n that
			// ProjPlaneToGeodetic subtracts.
			planeToGeodConst.B1 = planeToGeodConst.N / 2 - (2 * Math.Pow(planeToGeodConst.N,2) / 3) + (37 * Math.Pow(planeToGeodConst.N,3) / 96) - (Math.Pow(planeToGeodConst.N,4) / 360);
			planeToGeodConst.B2 = (Math.Pow(planeToGeodConst.N,2) / 48) + (Math.Pow(planeToGeodConst.N,3) / 15) - (437 * Math.Pow(planeToGeodConst.N,4) / 1440);
			planeToGeodConst.B3 = (17 * Math.Pow(planeToGeodConst.N,3) / 480) - (37 * Math.Pow(planeToGeodConst.N,4) / 840);
			planeToGeodConst.B4 = 4397 * Math.Pow(planeToGeodConst.N,4) / 161280;
			// A to D turn the conformal latitude back into geodetic latitude as a series in e²;
			// all of these depend only on the ellipsoid, so they are computed once per system.
			planeToGeodConst.A = (planeToGeodConst.ESQUARE + Math.Pow(planeToGeodConst.ESQUARE,2) 
								+ Math.Pow(planeToGeodConst.ESQUARE,3) + Math.Pow(planeToGeodConst.ESQUARE,4));
			planeToGeodConst.B = -(7 * Math.Pow(planeToGeodConst.ESQUARE,2) + 17 * Math.Pow(planeToGeodConst.ESQUARE,3) + 30 * Math.Pow(planeToGeodConst.ESQUARE,4)) / 6;
			planeToGeodConst.C = (224 * Math.Pow(planeToGeodConst.ESQUARE,3) + 889 * Math.Pow(planeToGeodConst.ESQUARE,4)) / 120;
			planeToGeodConst.D = -(4279 * Math.Pow(planeToGeodConst.ESQUARE,4)) / 1260;

		}

		// *** geodetic to planetomgraphic constants, only need to calculate these once per coordinate system

		public static void CalculateGeodToPlaneConstants(TRANSF_PARAM transfparam,  out PROJ_CONSTANTS geodToPlaneConst)
		{
			// calculation of parameters
			geodToPlaneConst.ESQUARE = transfparam.Flattening * (2 - transfparam.Flattening);
			// The same e², n and rectifying radius as the inverse, needed again for the forward
			// direction.
			geodToPlaneConst.N = transfparam.Flattening / (2 - transfparam.Flattening);        
			geodToPlaneConst.ATAK = (transfparam.Ellipsoid_semimajor_axis / (1 + geodToPlaneConst.N)) * (1 + (Math.Pow(geodToPlaneConst.N,2)/4) + Math.Pow(geodToPlaneConst.N,4) / 64);
			// B1 to B4 here are the forward series coefficients that ProjGeodeticToPlane adds.
			geodToPlaneConst.B1 = geodToPlaneConst.N / 2 - ((2 * Math.Pow(geodToPlaneConst.N,2)) / 3) + ((5 * Math.Pow(geodToPlaneConst.N,3)) / 16) + ((41 * Math.Pow(geodToPlaneConst.N,4)) / 180);
			geodToPlaneConst.B2 = ((13 * Math.Pow(geodToPlaneConst.N,2)) / 48) - ((3 * Math.Pow(geodToPlaneConst.N,3)) / 5) + ((557 * Math.Pow(geodToPlaneConst.N,4)) / 1440);
			geodToPlaneConst.B3 = ((61 * Math.Pow(geodToPlaneConst.N,3)) / 240) - ((103 *Math.Pow(geodToPlaneConst.N,4)) / 140);
			geodToPlaneConst.B4 = (49561 * Math.Pow(geodToPlaneConst.N,4))/ 161280;
			// A to D give the conformal latitude from geodetic latitude for ProjGeodeticToPlane.
			geodToPlaneConst.A = geodToPlaneConst.ESQUARE;
			geodToPlaneConst.B = (5 * Math.Pow(geodToPlaneConst.ESQUARE,2) - Math.Pow(geodToPlaneConst.ESQUARE,3))/ 6;
			geodToPlaneConst.C = ((104 * Math.Pow(geodToPlaneConst.ESQUARE,3)) - (45 * Math.Pow(geodToPlaneConst.ESQUARE,4))) / 120;
			geodToPlaneConst.D = (1237 * Math.Pow(geodToPlaneConst.ESQUARE,4)) / 1260;
		}


		// *** Real world values ... ***
		public static void CalculateOCADRealWorldCoord(T_COORD coord_arraybyte, double xOffset, double yOffset, double mapScale, double angle, out PLANE_COORD utCoord)
		{
			// Decodes both 24-bit map coordinates, then scales by mapScale/100000 and adds the
			// offsets, rotating first when the angle is not zero.
			int x;
			int y;

			byte[] xCoordByte = new byte[4];
			// Bytes 1 to 3 become the low three bytes of an int; byte 0 is left out of the value.
			xCoordByte[0] = coord_arraybyte.x[1];
			xCoordByte[1] = coord_arraybyte.x[2];
			xCoordByte[2] = coord_arraybyte.x[3];
			// The value is negative when the top bit of byte 3 is set, and is then extended with
			// 0xff.
			if ((xCoordByte[2] & 0x80) != 0)
				xCoordByte[3] = 0xff;
			else
				xCoordByte[3] = 0x00;
			byte[] yCoordByte = new byte[4];
			yCoordByte[0] = coord_arraybyte.y[1];
			yCoordByte[1] = coord_arraybyte.y[2];
			yCoordByte[2] = coord_arraybyte.y[3];
			if ((yCoordByte[2] & 0x80) != 0)
				yCoordByte[3] = 0xff;
			else
				yCoordByte[3] = 0x00;
			// On a little-endian machine, bytes 10 27 00 00 give 10000 and F0 D8 FF FF give
			// −10000.
			x = System.BitConverter.ToInt32(xCoordByte, 0);
			y = System.BitConverter.ToInt32(yCoordByte, 0);
			// *** Calculate real coordinates from x and y map coordinates

			if (angle != 0.0)
			{
				// The angle is stored in degrees and converted to radians here.
				angle = ((angle * Math.PI) / 180.0);

				double xs;
				double ys;

				// At 90° xs is about 0 and ys equals mapScale/100000, so X = xOffset + ys·y and Y
				// = yOffset − ys·x.
				xs = ((mapScale/100000.0) * Math.Cos(angle));
				ys = ((mapScale/100000.0) * Math.Sin(angle));

				utCoord.X = xOffset + ys * y + xs * x;
				utCoord.Y = yOffset + xs * y - ys * x;
			}
			else
			{
				// At scale 15000 a map value of 10000 becomes 10000 · 15000 / 100000 = 1500 m from
				// the offset.
				utCoord.X = xOffset + x*mapScale/100000.0;
				utCoord.Y = yOffset + y*mapScale/100000.0;
			}
		}//~End of CalculateOCADRealWorldCoord

		// This function is used by CalculateOCADMapCoord to convert between Plane Coordinates and Ocad internal
		public static void CalculateOCADInternalMapCoord(PLANE_COORD internalCoord, T_COORD oldOcadMapCoord, out T_COORD ocadMapCoord)
		{
			// Rounds internal coordinates and writes them back without scaling; only the low 24
			// bits are stored, so values must stay within ±8388607.
			int x = Convert.ToInt32(internalCoord.X);
			int y = Convert.ToInt32(internalCoord.Y);
			byte[] xCoordByte = new byte[4];
			byte[] yCoordByte = new byte[4];

			xCoordByte[0] = oldOcadMapCoord.x[0];
			// −10000 is stored as F0 D8 FF in bytes 1 to 3, after the kept byte 0.
			xCoordByte[1] = (byte)(x);
			xCoordByte[2] = (byte)(x>>8);
			xCoordByte[3] = (byte)(x>>16);
			yCoordByte[0] = oldOcadMapCoord.y[0];
			yCoordByte[1] = (byte)(y);
			yCoordByte[2] = (byte)(y>>8);
			yCoordByte[3] = (byte)(y>>16);

			ocadMapCoord.x = xCoordByte;
			ocadMapCoord.y = yCoordByte;
		}
		// This function is used by CalculateOCADMapCoord to convert between Plane Coordinates and 
		//  Ocad internal. This makes easier calculations and conversion
		public static void CalculateOCADInternalCoord(T_COORD coord_arraybyte, out PLANE_COORD utCoord)
		{
			// Same 24-bit sign-extended decode as CalculateOCADRealWorldCoord, but without offset
			// or scale, giving raw map units.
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
			utCoord.X = BitConverter.ToInt32(xCoordByte, 0);
			utCoord.Y = BitConverter.ToInt32(yCoordByte, 0);
		}
		

		//Plane Coordinates to Ocad internal
		public static void CalculateOCADMapCoord(PLANE_COORD realWorldCoord, double xOffset, double yOffset, double mapScale, T_COORD oldOcadMapCoord, out T_COORD ocadMapCoord)
		{
			// *** Calculate x and y map coordinates from real coordinates
			int x = Convert.ToInt32((realWorldCoord.X-xOffset)*100000.0/mapScale);
			// Inverse of the unrotated case: 1500 m from the offset at scale 15000 gives 1500 ·
			// 100000 / 15000 = 10000; any angle is left out, matching the new angle of 0.
			int y = Convert.ToInt32((realWorldCoord.Y-yOffset)*100000.0/mapScale);
			byte[] xCoordByte = new byte[4];
			byte[] yCoordByte = new byte[4];

			// Byte 0 of the coordinate being replaced is kept, so only the position changes.
			xCoordByte[0] = oldOcadMapCoord.x[0];
			xCoordByte[1] = (byte)(x);
			xCoordByte[2] = (byte)(x>>8);
			xCoordByte[3] = (byte)(x>>16);
			yCoordByte[0] = oldOcadMapCoord.y[0];
			yCoordByte[1] = (byte)(y);
			yCoordByte[2] = (byte)(y>>8);
			yCoordByte[3] = (byte)(y>>16);

			ocadMapCoord.x = xCoordByte;
			ocadMapCoord.y = yCoordByte;
		}

		//Geodetic Coordinates to Ocad internal
		public static void CalculateOCADMapCoord(GEODETIC_COORD realWorldCoord, double xOffset, double yOffset, double mapScale, T_COORD oldOcadMapCoord, out T_COORD ocadMapCoord)
		{
			// *** Calculate x and y map coordinates from real coordinates
			int x = Convert.ToInt32((realWorldCoord.Longitude-xOffset)*100000.0/mapScale);
			// Subtracts the offsets from longitude and latitude directly, with no projection, then
			// encodes the same way as the plane variant.
			int y = Convert.ToInt32((realWorldCoord.Latitude-yOffset)*100000.0/mapScale);
			byte[] xCoordByte = new byte[4];
			byte[] yCoordByte = new byte[4];

			xCoordByte[0] = oldOcadMapCoord.x[0];
			xCoordByte[1] = (byte)(x);
			xCoordByte[2] = (byte)(x>>8);
			xCoordByte[3] = (byte)(x>>16);
			yCoordByte[0] = oldOcadMapCoord.y[0];
			yCoordByte[1] = (byte)(y);
			yCoordByte[2] = (byte)(y>>8);
			yCoordByte[3] = (byte)(y>>16);

			ocadMapCoord.x = xCoordByte;
			ocadMapCoord.y = yCoordByte;
		}

		// *** PlaneToGeodetic ... ***
		public static void ProjPlaneToGeodetic(PLANE_COORD planeCoord, TRANSF_PARAM transfparam, PROJ_CONSTANTS planeToGeodConst, out GEODETIC_COORD geodeticCoord)
		{
			// Inverse transverse Mercator by series: it normalises northing and easting, removes
			// the series terms, and finds longitude and conformal latitude, which A to D turn into
			// geodetic latitude.
			double xsi;
			double et;
			double BXSI;
			double BET;
			double TATE;
			double TALA;

			// principal calculations on projection file parameters

			xsi = (planeCoord.Y - transfparam.False_northing) / (transfparam.Scale_central_meridian * planeToGeodConst.ATAK);
			// Both are divided by scale times rectifying radius; xsi comes from northing (Y) and
			// et from easting (X).
			et = (planeCoord.X - transfparam.False_easthing) / (transfparam.Scale_central_meridian * planeToGeodConst.ATAK);
			// BXSI and BET are the normalised values with the four series terms removed.
			BXSI = xsi - planeToGeodConst.B1 * Math.Sin(2 * xsi) * Math.Cosh(2 * et) - 
				planeToGeodConst.B2 * Math.Sin(4 * xsi) * Math.Cosh(4 * et) - 
				planeToGeodConst.B3 * Math.Sin(6 * xsi) * Math.Cosh(6 * et) - 
				planeToGeodConst.B4 * Math.Sin(8 * xsi) * Math.Cosh(8 * et);
			BET = et - planeToGeodConst.B1 * Math.Cos(2 * xsi) * Math.Sinh(2 * et) - 
				planeToGeodConst.B2 * Math.Cos(4 * xsi) * Math.Sinh(4 * et) - 
				planeToGeodConst.B3 * Math.Cos(6 * xsi) * Math.Sinh(6 * et) - 
				planeToGeodConst.B4 * Math.Cos(8 * xsi) * Math.Sinh(8 * et);
			// TALA is the longitude difference from the central meridian and TATE the conformal
			// latitude.
			TALA = Math.Atan(Math.Sinh(BET) / Math.Cos(BXSI));
			TATE = Math.Asin(Math.Sin(BXSI) / Math.Cosh(BET));

			// from planecoords to geodcoords

			geodeticCoord.Longitude = transfparam.Longitude_central_meridian + TALA;
			// Geodetic latitude from the conformal latitude, using the A to D series.
			geodeticCoord.Latitude = TATE + Math.Sin(TATE) * Math.Cos(TATE) * ( planeToGeodConst.A + 
				 planeToGeodConst.B * Math.Pow(Math.Sin(TATE),2) + planeToGeodConst.C * Math.Pow(Math.Sin(TATE),4) +
				 planeToGeodConst.D * Math.Pow(Math.Sin(TATE),6));
		}

		// *** GeodeticToPlane ... ***
		public static void ProjGeodeticToPlane( GEODETIC_COORD geodCoord, TRANSF_PARAM transfparam, PROJ_CONSTANTS geodToPlaneConst, out PLANE_COORD planeCoord)
		{
			// Forward transverse Mercator by series, the counterpart of ProjPlaneToGeodetic.
			double LA2;
			double fi;
			double shi;
			double freiIn;

			// calculations on projectionfile parameters
			
			LA2 = geodCoord.Longitude - transfparam.Longitude_central_meridian;
			// fi is the conformal latitude, found from geodetic latitude with A to D.
			fi = geodCoord.Latitude - Math.Sin(geodCoord.Latitude) * Math.Cos( geodCoord.Latitude) * ( geodToPlaneConst.A + 
				geodToPlaneConst.B * Math.Pow(Math.Sin(geodCoord.Latitude),2) + geodToPlaneConst.C * Math.Pow(Math.Sin(geodCoord.Latitude),4) +
				geodToPlaneConst.D * Math.Pow(Math.Sin(geodCoord.Latitude),6));
			
			// from geodetic coordinats to planecoords 
			shi = Math.Atan(Math.Tan(fi) / Math.Cos(LA2));
			// freiIn equals atanh(cos fi · sin LA2), and shi is the normalised northing before the
			// series terms.
			freiIn = 0.5*(Math.Log( (1 + Math.Cos(fi)*Math.Sin(LA2)) / (1 - Math.Cos(fi)*Math.Sin(LA2))));
		    
			// Y (northing) is the scaled series plus false northing.
			planeCoord.Y = transfparam.Scale_central_meridian * geodToPlaneConst.ATAK * ( shi + geodToPlaneConst.B1 * Math.Sin(2 * shi) *
				Math.Cosh(2 * freiIn) + geodToPlaneConst.B2 * Math.Sin(4 * shi) *
				Math.Cosh(4 * freiIn)+ geodToPlaneConst.B3 * Math.Sin(6 * shi) *
				Math.Cosh(6 * freiIn) + geodToPlaneConst.B4 * Math.Sin(8 * shi) * 
				Math.Cosh(8 * freiIn)) + transfparam.False_northing;
			// X (easting) is the scaled series plus false easting.
			planeCoord.X = transfparam.Scale_central_meridian * geodToPlaneConst.ATAK * ( freiIn + geodToPlaneConst.B1 * Math.Cos(2 * shi)* 
				Math.Sinh(2 * freiIn) + geodToPlaneConst.B2 * Math.Cos(4 * shi)* 
				Math.Sinh(4 * freiIn) + geodToPlaneConst.B3 * Math.Cos(6 * shi)* 
				Math.Sinh(6 * freiIn) + geodToPlaneConst.B4 * Math.Cos(8 * shi)* 
				Math.Sinh(8 * freiIn)) + transfparam.False_easthing;
		}


		public static void GoogleMapsProjPlaneToGeodetic(PLANE_COORD planeCoord, TRANSF_PARAM transfparam, out GEODETIC_COORD geodeticCoord)
		{
			// Inverse spherical Mercator on radius a; it does not divide by cos(Latitud_origin) as
			// the forward form multiplies, which matches exactly when the latitude origin is 0, as
			// in both web-map entries.
			geodeticCoord.Latitude = (Math.PI / 2) - 2 * Math.Atan(Math.Pow(Math.E, -planeCoord.Y / transfparam.Ellipsoid_semimajor_axis));
			geodeticCoord.Longitude = planeCoord.X / transfparam.Ellipsoid_semimajor_axis + transfparam.Longitude_central_meridian;
		}

		public static void GoogleMapsProjGeodeticToPlane( GEODETIC_COORD geodCoord, TRANSF_PARAM transfparam, out PLANE_COORD planeCoord)
		{
			// Forward spherical Mercator: latitude 0 gives Y = 0, and the cosine factor is 1 for a
			// latitude origin of 0.
			planeCoord.Y = transfparam.Ellipsoid_semimajor_axis * Math.Cos(transfparam.Latitud_origin) * Math.Log(Math.Tan((geodCoord.Latitude / 2) + (Math.PI / 4 )));
			planeCoord.X = transfparam.Ellipsoid_semimajor_axis * Math.Cos(transfparam.Latitud_origin) * (geodCoord.Longitude - transfparam.Longitude_central_meridian);
		}

		public static void GoogleEarthProjPlaneToGeodetic(PLANE_COORD planeCoord, TRANSF_PARAM transfparam, out GEODETIC_COORD geodeticCoord)
		{
			// Inverse equirectangular form: angles are plane distances divided by a, with no
			// central meridian.
			geodeticCoord.Latitude = planeCoord.Y / transfparam.Ellipsoid_semimajor_axis;
			geodeticCoord.Longitude = planeCoord.X / transfparam.Ellipsoid_semimajor_axis;
		}

		public static void GoogleEarthProjGeodeticToPlane( GEODETIC_COORD geodCoord, TRANSF_PARAM transfparam, out PLANE_COORD planeCoord)
		{
			// With a = 6378137, longitude 15° (0.261799 rad) gives X ≈ 1669792 m.
			planeCoord.Y = transfparam.Ellipsoid_semimajor_axis * geodCoord.Latitude;
			planeCoord.X = transfparam.Ellipsoid_semimajor_axis * geodCoord.Longitude;
		}

		//EoF Transformations

		public static short SearchSymbolExtent8(ArrayList symbolExtentList, short keySymbol)
		{
			// Binary search over alSymbolInfo, which must be sorted ascending by Sym; an empty
			// list skips the loop and returns 0.
			TSymbol8 ts8= new TSymbol8();
			ts8.Extent = 0;
			int first = 0;
			int last = symbolExtentList.Count - 1;
			// With first at 0 this equals (first + last) / 2.
			int mid = (last - first) / 2;
			int index = -1;

			while( index == -1 && first <= last ) 
			{
				ts8= (TSymbol8)(symbolExtentList[mid]);
				if(keySymbol < ts8.Sym)
					last = mid - 1;
				else if (keySymbol > ts8.Sym)
					first = mid + 1;

				// For syms 10, 20, 30 and key 25: mid 1 (20) sets first 2, mid 2 (30) sets last 1,
				// the bounds cross and 0 is returned; key 20 matches at once and returns that
				// record's extent.
				mid = (first + last) / 2;
				// first and last move past mid, so the loop ends on a match or when the bounds
				// cross. A symbol that is not in the list has no extent.
				if ( keySymbol == ts8.Sym )
					index = last;
			}
			// index only marks that a match was found; the extent comes from the record last
			// compared, which is the match.
			return index == -1 ? (short)0 : ts8.Extent;
		}
		/// <summary>
		/// Same search as SearchSymbolExtent8 for version 9 records with int extents.
		/// </summary>
		public static int SearchSymbolExtent9(ArrayList symbolExtentList, int keySymbol)
		{
			TSymbol9 ts9= new TSymbol9();
			ts9.Extent = 0;
			int first = 0;
			int last = symbolExtentList.Count - 1;
			int mid = (last - first) / 2;
			int index = -1;

			while( index == -1 && first <= last ) 
			{
				ts9= (TSymbol9)(symbolExtentList[mid]);
				if(keySymbol < ts9.Sym)
					last = mid - 1;
				else if (keySymbol > ts9.Sym)
					first = mid + 1;

				mid = (first + last) / 2;
				if ( keySymbol == ts9.Sym )
					index = last;
			}
			return index == -1 ? 0 : ts9.Extent;
		}//~EOF Symbol extent size from symbol number

		private void butOwnTransf_Click(object sender, System.EventArgs e)
		{
			// The handler is taken off first, so it runs once per update however often the button
			// is clicked.
			OwnProjParameters.ValueUpdated -= new ValueUpdatedEventHandler(OwnProjParameters_ValueUpdated);
			// Adding after removing keeps one subscription, so each update is handled once however
			// often the button is pressed.
			OwnProjParameters.ValueUpdated += new ValueUpdatedEventHandler(OwnProjParameters_ValueUpdated);
			OwnProjParameters.Visible = true;
		}

		/// <summary>
		/// Stores both systems and selects the last item of each list; the source comes first
		/// because its selection handler resets the target combo box.
		/// </summary>
		private void OwnProjParameters_ValueUpdated(object sender, ValueUpdatedEventArgs e)
		{
			// Lägger data i projlistan
			myProjectionFiles.AddOwnSystem(e.NewValue1);
			// Sätter rätta projektionssystemet till vald
			cmbTransfSystem.SelectedIndex = cmbTransfSystem.Items.Count - 1;
			// Each selection handler looks up parameters by item text, so the system is stored
			// before its index is set.
			myProjectionFiles.AddOwnSystem(e.NewValue2);
			cmbToSystem.SelectedIndex = cmbToSystem.Items.Count - 1;
		}

		//Private functions

		private bool CheckOCADFile(TFileHeader fileHead)
		{
			bool goodFile = true;
			// The header mark must be 3245; a mismatch stops with one message.
			if(fileHead.OCADMark != 3245)
			{
				MessageBox.Show("Inkorrekt OCAD fil");
				goodFile = false;
				return goodFile;
			}
			// Course-setting files are refused: file type 3 in version 8 and type 1 in version 9.
			if(fileHead.Version == 8)
			{
				if(fileHead.FileType == 3)
				{
					MessageBox.Show("Banläggningsfiler kan inte konverteras");
					goodFile = false;
					return goodFile;
				}
			}
			if(fileHead.Version == 9)
			{
				if(fileHead.FileType == 1)
				{
					MessageBox.Show("Banläggningsfiler kan inte konverteras");
					goodFile = false;
					return goodFile;
				}
			}
			return goodFile;
		}

		/// <summary>
		/// Walks the element index block chain forward; for each block it copies the gap before it,
		/// writes the index entries with new bounding boxes, and buffers the elements so the
		/// entries can be written first and the element bytes appended after in read order.
		/// </summary>
		private void WriteElements(BinaryWriter writer, BinaryReader reader)
		{
			ArrayList elementList = new ArrayList();
			ArrayList xcoord = new ArrayList();
			ArrayList ycoord = new ArrayList();
			T_COORD mapCoord = new T_COORD();
			int x = 0;
			int y = 0;
			int X = 0;
			int Y = 0;

			lNumberOfElements = 0;
			lNumberOfCoordinates = 0;

			// Created in both modes from mDelauneys but used only in interpolation mode.
			mTriInterpolation = new TriangularInterpolation(mDelauneys);

			if(mFileHeader.Version == 8)
			{
				TElementBlock8 tElementBlock8 = new TElementBlock8();
				TElementIndex8 tElementIndex8 = new TElementIndex8();
				TElement8 tElement8 = new TElement8();

				// The chain starts at the header's first index block.
				tElementBlock8.NextBlock = mFileHeader.FirstIdxBlk;

				while(tElementBlock8.NextBlock > 0)
				{
					elementList.Clear();
					// Progress follows the reader position, bounded by the maximum the caller set
					// to the file length.
					pgbConvert.Value = byteReaderPosition;
					//data from original file until next block to convert
					//must be copied to writer before use
					if(tElementBlock8.NextBlock > byteReaderPosition)
					{
						// Bytes between the current position and the block are copied unchanged.
						mByteBuf = ReadByte(reader, tElementBlock8.NextBlock - byteReaderPosition);
						WriteByte(writer, mByteBuf);
					}
					else if(tElementBlock8.NextBlock < byteReaderPosition)
					{
						// A block behind the reader cannot be reached by forward reads, so the
						// walk stops and the caller copies the rest unchanged.
						MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
						break;
					}
					// Reads the whole 6148-byte block; writing the 4-byte pointer now and the 256
					// entries next gives the output block the same layout.
					mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TElementBlock8)));
					tElementBlock8 = (TElementBlock8)RawDeserialize(mByteBuf, tElementBlock8.GetType());
					WriteByte(writer, BitConverter.GetBytes(tElementBlock8.NextBlock));

					for(int i = 0; i < ElementIndexArrayList8.MAXIMUM_NUMBER_INDEX; i++)
					{
						if(tElementBlock8.IndexArray[i].Sym != 0 
							&& tElementBlock8.IndexArray[i].Len > 0)
						{
							//OCAD 8: Obs; Not used if object are deleted and Lenght is 
							//shorter than 36=(24 index + 12 element)

							lNumberOfElements++;
							// A copy, because the indexer builds a fresh struct on every access.
							tElementIndex8 = tElementBlock8.IndexArray[i];

							// ~Write Zero Element

							if(tElementIndex8.ElementPos > byteReaderPosition)
							{
								// The gap before the element is buffered, not written, since the
								// index block must come out first.
								mByteBuf = ReadByte(reader, tElementIndex8.ElementPos - byteReaderPosition);
								elementList.Add(mByteBuf);
							}
							else if(tElementIndex8.ElementPos < byteReaderPosition)
							{
								MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
								break;
							}

							// The element header is buffered unchanged; only the coordinates after
							// it are recalculated.
							mByteBuf = ReadByte(reader, Marshal.SizeOf(tElement8));
							tElement8 = (TElement8)RawDeserialize(mByteBuf, tElement8.GetType());
							elementList.Add(mByteBuf);
							
							//~ Write Coordinates

							int[] xcoordArray = new int[tElement8.nItem];
							int[] ycoordArray = new int[tElement8.nItem];

							for(int j = 0; j < tElement8.nItem; j++)
							{
								// Each coordinate is 8 bytes: an x word and a y word.
								mByteBuf = ReadByte(reader, Marshal.SizeOf(mapCoord));
								mapCoord = (T_COORD)RawDeserialize(mByteBuf, mapCoord.GetType());
							
								// ***STEG_4: Calculates new values based on new transformation settings
								if(TransformationMethod == 1) // transformation
								{
									// The target is chosen per coordinate from the target combo
									// text, matching the choice made when the new offsets were
									// computed.
									if(cmbToSystem.Text.Equals("Google Maps"))
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										GoogleMapsProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									else if (cmbToSystem.Text.Equals("Google Earth"))
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										GoogleEarthProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									else
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										ProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, mGeodToPlaneConstants, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									// Used for calculation of extent and protection brake
									x = Convert.ToInt32((mOutPlaneCoord.X-dNewRealWorldOffsetX)*100000.0/dMapScale);
									// Repeats the rounding of CalculateOCADMapCoord so the
									// bounding box matches the stored coordinates exactly.
									y = Convert.ToInt32((mOutPlaneCoord.Y-dNewRealWorldOffsetY)*100000.0/dMapScale);
								}
								if(TransformationMethod == 3) // interpolation
								{
									// ***STEG_4.1: Map coordinates to internal plane coordinates
									CalculateOCADInternalCoord(mapCoord, out mInPlaneCoord);

									// Elements of the area symbol, the error symbol and protected
									// symbols keep their coordinates.
									if(tElement8.Sym != areasymbol && tElement8.Sym != errorsymbol && 
										!IsSymbolNumberInArray(tElement8.Sym, alSymbolProtected))
									{
											mOutPlaneCoord = mTriInterpolation.interpolate(mInPlaneCoord);
									}
									else
									{
										mOutPlaneCoord = mInPlaneCoord;
									}
	
									// Rounded values are written back into bytes 1 to 3 with byte
									// 0 kept.
									CalculateOCADInternalMapCoord(mOutPlaneCoord, mapCoord, out mapCoord);
									// Used for calculation of extent and protection brake
									x = Convert.ToInt32(mOutPlaneCoord.X);
									y = Convert.ToInt32(mOutPlaneCoord.Y);
								}

								// Writes uncompressed coordinates value to a file
								mByteBuf = RawSerialize(mapCoord);
								// The re-encoded coordinate is buffered in the slot the original
								// occupied.
								lNumberOfCoordinates++;
								elementList.Add(mByteBuf);
								xcoordArray[j] = x;
								ycoordArray[j] = y;
							}

							//Calculates extent and writes to file
							if(tElement8.nText > 0)
							{
								// The text after the coordinates is copied unchanged, 8 bytes for
								// each unit of nText.
								mByteBuf = ReadByte(reader, 8 * tElement8.nText);
								elementList.Add(mByteBuf);
							}
							
							// Sorting gives the minimum and maximum: x values 300, 100, 500 give
							// 100 and 500.
							Array.Sort(xcoordArray);
							Array.Sort(ycoordArray);

							int xLower = xcoordArray[0];
							int yLower = ycoordArray[0];
							int xUpper= xcoordArray[xcoordArray.Length - 1];
							int yUpper = ycoordArray[ycoordArray.Length - 1];
							// The symbol's extent widens the box on every side: with extent 50, x
							// from 100 to 500 becomes 50 to 550.
							Int16 Extent = SearchSymbolExtent8(alSymbolInfo, tElementIndex8.Sym);

							X = xLower - Extent;
							Y = yLower - Extent;
							x = xUpper + Extent;
							y = yUpper + Extent;

							// Corners are written into bytes 1 to 3, leaving byte 0 as read.
							tElementIndex8.LowerLeft.x[1] = (byte) X;
							tElementIndex8.LowerLeft.x[2] = (byte) (X >>8);
							tElementIndex8.LowerLeft.x[3] = (byte) (X >>16);		// sign extension: set, if value negative
							tElementIndex8.LowerLeft.y[1] = (byte) Y;
							tElementIndex8.LowerLeft.y[2] = (byte) (Y >>8);
							tElementIndex8.LowerLeft.y[3] = (byte) (Y >>16);		// sign extension: set, if value negative;
							tElementIndex8.UpperRight.x[1] = (byte) x;
							tElementIndex8.UpperRight.x[2] = (byte) (x >>8);
							tElementIndex8.UpperRight.x[3] = (byte) (x >>16);		// sign extension: set, if value negative
							tElementIndex8.UpperRight.y[1] = (byte) y;
							tElementIndex8.UpperRight.y[2] = (byte) (y >>8);
							tElementIndex8.UpperRight.y[3] = (byte) (y >>16);		// sign extension: set, if value negative

							//Writes to file

							mByteBuf = RawSerialize(tElementIndex8);
							// The entry is written back in its own 24-byte slot, so later offsets
							// stay valid.
							WriteByte(writer, mByteBuf);
						}
						else
						{
							// Entries without a symbol or length are copied as read.
							tElementIndex8 = tElementBlock8.IndexArray[i];
							mByteBuf = RawSerialize(tElementIndex8);
							WriteByte(writer, mByteBuf);
						}
					}//eof for...

					//writes the orginal element positions to file
					foreach(byte[] element in elementList)
					{
						// The buffered gap, header, coordinate and text bytes follow the block in
						// read order, so the file keeps its length.
						WriteByte(writer, element);
					}
				}
			}//eof theElementLoop

			// Version 9 follows the same walk with 40-byte entries and accepts every entry whose
			// Sym is not 0.
			if(mFileHeader.Version == 9)
			{
				TElementBlock9 tElementBlock9 = new TElementBlock9();
				TElementIndex9 tElementIndex9 = new TElementIndex9();
				TElement9 tElement9 = new TElement9();

				tElementBlock9.NextBlock = mFileHeader.FirstIdxBlk;

				while(tElementBlock9.NextBlock > 0)
				{
					elementList.Clear();
					pgbConvert.Value = byteReaderPosition;
					if(tElementBlock9.NextBlock > byteReaderPosition)
					{
						mByteBuf = ReadByte(reader, tElementBlock9.NextBlock - byteReaderPosition);
						WriteByte(writer, mByteBuf);
					}
					else if(tElementBlock9.NextBlock < byteReaderPosition)
					{
						MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
						break;
					}
					mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TElementBlock9)));
					tElementBlock9 = (TElementBlock9)RawDeserialize(mByteBuf, tElementBlock9.GetType());
					WriteByte(writer, BitConverter.GetBytes(tElementBlock9.NextBlock));

					for(int i = 0; i < ElementIndexArrayList9.MAXIMUM_NUMBER_INDEX; i++)
					{
						// The lists are cleared per entry so a box never includes the previous
						// element's points.
						xcoord.Clear();
						ycoord.Clear();

						if(tElementBlock9.IndexArray[i].Sym != 0)
						{
							lNumberOfElements++;
							tElementIndex9 = tElementBlock9.IndexArray[i];

							// ~Write Zero Element

							if(tElementIndex9.ElementPos > byteReaderPosition)
							{
								mByteBuf = ReadByte(reader, tElementIndex9.ElementPos - byteReaderPosition);
								elementList.Add(mByteBuf);
							}
							else if(tElementIndex9.ElementPos < byteReaderPosition)
							{
								MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
								break;
							}

							// Version 9 element header, 40 bytes, buffered unchanged.
							mByteBuf = ReadByte(reader, Marshal.SizeOf(tElement9));
							tElement9 = (TElement9)RawDeserialize(mByteBuf, tElement9.GetType());
							elementList.Add(mByteBuf);

							//~ Write Coordinates

							for(int j = 0; j < tElement9.nItem; j++)
							{
								mByteBuf = ReadByte(reader, Marshal.SizeOf(mapCoord));
								mapCoord = (T_COORD)RawDeserialize(mByteBuf, mapCoord.GetType());
							
								// ***STEG_4: Calculates new values based on new transformation settings
								if(TransformationMethod == 1) // transformation
								{
									if(cmbToSystem.Text.Equals("Google Maps"))
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										GoogleMapsProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									else if (cmbToSystem.Text.Equals("Google Earth"))
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										GoogleEarthProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									else
									{
										// ***STEG_4.1: Map coordinates to real coordinates
										CalculateOCADRealWorldCoord(mapCoord, dRealWorldOffsetX, dRealWorldOffsetY, dMapScale, dRealWorldAngle, out mInPlaneCoord);
										// ***STEG_4.2: Calculate planecoordinats to geodcoordinates || out parameter
										ProjPlaneToGeodetic(mInPlaneCoord, mPlaneToGeodTransfParam, mPlaneToGeodConstants, out mGeodeticCoord);
										// ***STEG_4.3: Calculate geodcoordinates to planecoordinats || out parameter
										ProjGeodeticToPlane(mGeodeticCoord, mGeodToPlaneTransfParam, mGeodToPlaneConstants, out mOutPlaneCoord);
										// ***STEG_4.4: Calculate planecoordinats to map coordinats
										CalculateOCADMapCoord(mOutPlaneCoord, dNewRealWorldOffsetX, dNewRealWorldOffsetY, dMapScale, mapCoord, out mapCoord);
									}
									// Used for calculation of extent and protection brake
									x = Convert.ToInt32((mOutPlaneCoord.X-dNewRealWorldOffsetX)*100000.0/dMapScale);
									// Same rounding as CalculateOCADMapCoord, as in the version 8
									// branch.
									y = Convert.ToInt32((mOutPlaneCoord.Y-dNewRealWorldOffsetY)*100000.0/dMapScale);
								}
								if(TransformationMethod == 3) // interpolation
								{
									// ***STEG_4.1: Map coordinates to internal plane coordinates
									CalculateOCADInternalCoord(mapCoord, out mInPlaneCoord);

									// The same exclusions as version 8: area, error and protected
									// symbols keep their coordinates.
									if(tElement9.Sym != areasymbol && tElement9.Sym != errorsymbol && 
										!IsSymbolNumberInArray(tElement9.Sym, alSymbolProtected))
									{
										mOutPlaneCoord = mTriInterpolation.interpolate(mInPlaneCoord);
									}
									else
									{
										mOutPlaneCoord = mInPlaneCoord;
									}

	
									CalculateOCADInternalMapCoord(mOutPlaneCoord, mapCoord, out mapCoord);
									// Used for calculation of extent and protection brake
									x = Convert.ToInt32(mOutPlaneCoord.X);
									y = Convert.ToInt32(mOutPlaneCoord.Y);
								}

								// Writes uncompressed coordinates value to a file
								mByteBuf = RawSerialize(mapCoord);
								lNumberOfCoordinates++;
								elementList.Add(mByteBuf);
								xcoord.Add(x);
								ycoord.Add(y);
							}
							if(tElement9.nText > 0)
							{
								mByteBuf = ReadByte(reader, 8 * tElement9.nText);
								elementList.Add(mByteBuf);
							}

							// Sorting the boxed ints yields minimum and maximum at the two ends.
							xcoord.Sort();
							ycoord.Sort();

							int xLower = (int)xcoord[0];
							int yLower = (int)ycoord[0];
							int xUpper = (int)xcoord[xcoord.Count-1];
							int yUpper = (int)ycoord[ycoord.Count-1];

							// Missing symbols give 0, so the box is then just the points' extent.
							Int32 Extent = SearchSymbolExtent9(alSymbolInfo, tElementIndex9.Sym);
							
							X = xLower - Extent;
							Y = yLower - Extent;
							x = xUpper + Extent;
							y = yUpper + Extent;

							tElementIndex9.LowerLeft.x[1] = (byte) X;
							tElementIndex9.LowerLeft.x[2] = (byte) (X >>8);
							tElementIndex9.LowerLeft.x[3] = (byte) (X >>16);		// sign extension: set, if value negative
							tElementIndex9.LowerLeft.y[1] = (byte) Y;
							tElementIndex9.LowerLeft.y[2] = (byte) (Y >>8);
							tElementIndex9.LowerLeft.y[3] = (byte) (Y >>16);		// sign extension: set, if value negative;
							tElementIndex9.UpperRight.x[1] = (byte) x;
							tElementIndex9.UpperRight.x[2] = (byte) (x >>8);
							tElementIndex9.UpperRight.x[3] = (byte) (x >>16);		// sign extension: set, if value negative
							tElementIndex9.UpperRight.y[1] = (byte) y;
							tElementIndex9.UpperRight.y[2] = (byte) (y >>8);
							tElementIndex9.UpperRight.y[3] = (byte) (y >>16);		// sign extension: set, if value negative

							//Writes to file

							mByteBuf = RawSerialize(tElementIndex9);
							// Written in its own 40-byte slot, preserving every later offset.
							WriteByte(writer, mByteBuf);
						}
						else
						{
							tElementIndex9 = tElementBlock9.IndexArray[i];
							mByteBuf = RawSerialize(tElementIndex9);
							WriteByte(writer, mByteBuf);
						}
					}//eof for
					
					foreach(byte[] element in elementList)
					{
						// Buffered element bytes follow the block in read order.
						WriteByte(writer, element);
					}
				}//eof while
			}//eof elementloop
		}//eof void

		/// <summary>
		/// Copies the file forward up to the georeference data and rewrites it with the new values;
		/// the reader must be at offset 0 when this starts.
		/// </summary>
		private void WriteRealWorldValues(BinaryWriter writer, BinaryReader reader)
		{
			// *** Write the setup in version 8 ***
			if(mFileHeader.Version == 8)
			{
				// Reading SetupPos bytes lands on the setup only because the reader starts at 0.
				mByteBuf = ReadByte(reader, mFileHeader.SetupPos);
				WriteByte(writer, mByteBuf);

				// The record is read at its marshaled size and written back at that same size.
				mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TSetup)));
				mSetup = (TSetup)RawDeserialize(mByteBuf, mSetup.GetType());
							
				// Only the georeference changes; scale and all other setup fields are written as
				// read.
				mSetup.RealWorldAngle = dNewRealWorldAngle;
				mSetup.RealWorldOfsX = dNewRealWorldOffsetX;
				mSetup.RealWorldOfsY = dNewRealWorldOffsetY;

				mByteBuf = RawSerialize(mSetup);
				WriteByte(writer, mByteBuf);
			}

			// *** Write the setup in version 9 ***

			if(mFileHeader.Version == 9)
			{
				// Version 9 keeps the georeference in string records reached through the string
				// index blocks.
				mParameterStringBlock.NextBlockPos = mFileHeader.FirstStIndexBlk;
				while(mParameterStringBlock.NextBlockPos > 0)
				{
					if(mParameterStringBlock.NextBlockPos > byteReaderPosition)
					{
						mByteBuf = ReadByte(reader, mParameterStringBlock.NextBlockPos - byteReaderPosition);
						WriteByte(writer, mByteBuf);
					}
					else if(mParameterStringBlock.NextBlockPos < byteReaderPosition)
					{
						MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
						break;
					}

					mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TParameterStringBlock)));
					mParameterStringBlock = (TParameterStringBlock)RawDeserialize(mByteBuf, mParameterStringBlock.GetType());
					// The index block itself is copied unchanged; only record contents may change.
					WriteByte(writer, mByteBuf);

					for(int i = 0; i < ParameterStringArrayList.MAXIMUM_NUMBER_PAR_STRING_INDEX; i++)
					{
						// * There are lot of filepointers, but < byteReaderPosition, when changing some
						// * information in a Setup Options. A reason to this is for example that the
						// * LowerLeft is repeatedly changing the pointer.

						if (mParameterStringBlock.ParameterStringArray[i].Pos > byteReaderPosition && 
							mParameterStringBlock.ParameterStringArray[i].Pos != 0)
						{
							// Bytes between records are copied unchanged.
							mByteBuf = ReadByte(reader, mParameterStringBlock.ParameterStringArray[i].Pos - byteReaderPosition);
							WriteByte(writer, mByteBuf);
						}
						else if (mParameterStringBlock.ParameterStringArray[i].Pos < byteReaderPosition && 
								 mParameterStringBlock.ParameterStringArray[i].Pos != 0)
						{
							MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
							break;
						}
						// For entries with Pos 0 this reads from wherever the reader already is.
						mByteBuf = ReadByte(reader, mParameterStringBlock.ParameterStringArray[i].Len);

	
						// Nu ska vi hantera dessa parameterStringar engång för oss
						if(mParameterStringBlock.ParameterStringArray[i].RecType == 1039)
						{
							ASCIIEncoding asciiEnc = new ASCIIEncoding();
							string strData = asciiEnc.GetString(mByteBuf);
							// The old length is kept so the rebuilt string can be padded to it.
							int length = strData.Length;
							// The last character is kept aside and put back at the end.
							string tabbChar = strData.Substring(strData.Length-1, 1);
							strData = strData.Substring(0, strData.Length-1);
							// Tab-separated fields; each after the first starts with a one-letter
							// code.
							string[] words = strData.Split('\t');
							string newString = "";
							string strValue;
							int j = 0;
							foreach (string s in words)
							{
								j += 1;
								// The first field is copied as it is.
								if(j == 1)
								{
									newString = s + '\t';
								}
								else
								{
									// Empty fields between consecutive tabs are not carried over.
									if(s != "")
									{
										string prefix = s.Substring(0, 1);
										switch(prefix)
										{
											case "a":
												// Six decimals: an angle of 0 gives "0.000000"; the
												// replace turns a culture comma into a point.
												strValue = String.Format("{0:0.000000}", dNewRealWorldAngle);
												strValue = strValue.Replace(",",".");
												newString = newString + prefix + strValue + '\t';
												break;
											case "m":
												// Written without decimals: 15000 gives "15000".
												strValue = String.Format("{0:00}", dMapScale);
												strValue = strValue.Replace(",",".");
												newString = newString + prefix + strValue + '\t';
												break;
											case "x":
												strValue = s.Substring(1);
												// The old field's style is kept: "x123.45" becomes,
												// for a new offset of 1500064, "x1500064.00", while
												// "x123" becomes "x1500064".
												int xPoint = strValue.IndexOf(".");
												if(xPoint!=-1)
												{
													strValue = String.Format("{0:00.00}", dNewRealWorldOffsetX);
													strValue = strValue.Replace(",",".");
												}
												else
													strValue = String.Format("{0:00}", dNewRealWorldOffsetX);
												
												newString = newString + prefix + strValue + '\t';
												break;
											case "y":
												strValue = s.Substring(1);
												int yPoint = strValue.IndexOf(".");
												if(yPoint!=-1)
												{
													strValue = String.Format("{0:00.00}", dNewRealWorldOffsetY);
													strValue = strValue.Replace(",",".");
												}
												else
													strValue = String.Format("{0:00}", dNewRealWorldOffsetY);

												newString = newString + prefix + strValue + '\t';
												break;
											default:
												// Other fields are copied unchanged with their
												// letter.
												strValue = s.Substring(1);
												newString = newString + prefix + strValue + '\t';
												break;
										}
									}
								}
							}
							// remove '\t' on the endstring and add the TabbChar (pos marker)
							newString = newString.Remove(newString.Length-1, 1);
							// NUL padding copied from the old string is dropped here and put back
							// below, so it can give room to a longer value.
							newString = newString.TrimEnd('\0');
							newString = newString + tabbChar;
							// Compleat the string with empt string if its to short
							int newLength = newString.Length;
							// The new string is padded with NUL characters before its marker up to
							// the old length, so the record size and the following offsets do not
							// change. For example, a 40-character string rebuilt as 37 gets 3
							// NULs. A longer result does not fit the record: the old string is
							// written as it was, and the user is told.
							if(newLength < length)
							{
								// Padding goes before the kept last character, so the marker stays
								// at the end.
								string padding = new string('\0', length - newLength);
								newString = newString.Insert(newString.Length-1, padding);
							}
							if(newLength <= length)
								mByteBuf = asciiEnc.GetBytes(newString);
							else
								MessageBox.Show("Den nya georeferensen får inte plats i filen. Ändra den i OCAD!");
							WriteByte(writer, mByteBuf);
						}
						else
						{
							// Records of other types are copied unchanged.
							WriteByte(writer, mByteBuf);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads scale, offsets and angle from the version 8 setup record or from the version 9
		/// string records; the reader must be at offset 0.
		/// </summary>
		private void ReadRealWorldValues(BinaryReader reader)
		{
			// *** Read the setup in version 8 ***
			if(mFileHeader.Version == 8)
			{
				// Skips to the setup; a setup behind the reader only produces a message.
				if(mFileHeader.SetupPos > byteReaderPosition)
				{
					ReadSlask(reader, mFileHeader.SetupPos - byteReaderPosition);
				}
				else if(mFileHeader.SetupPos < byteReaderPosition)
				{
					MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
				}

				// Reads SetupSize bytes, and RawDeserialize needs at least the marshaled size of
				// TSetup.
				mByteBuf = ReadByte(reader, mFileHeader.SetupSize);
				mSetup = (TSetup)RawDeserialize(mByteBuf, mSetup.GetType());
							
				dMapScale = mSetup.MapScale;
				dRealWorldOffsetX = mSetup.RealWorldOfsX;
				dRealWorldOffsetY = mSetup.RealWorldOfsY;
				dRealWorldAngle = mSetup.RealWorldAngle;
			}
			
			// *** Read the setup in version 9 ***
			if(mFileHeader.Version == 9)
			{
				// Skips to the first string index block.
				if(mFileHeader.FirstStIndexBlk > byteReaderPosition)
				{
					ReadSlask(reader, mFileHeader.FirstStIndexBlk - byteReaderPosition);
				}
				else if(mFileHeader.FirstStIndexBlk < byteReaderPosition)
				{
					MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
				}

				mParameterStringBlock.NextBlockPos = mFileHeader.FirstStIndexBlk;

				while(mParameterStringBlock.NextBlockPos > 0)
				{
					if(mParameterStringBlock.NextBlockPos > byteReaderPosition)
					{
						ReadSlask(reader, mParameterStringBlock.NextBlockPos - byteReaderPosition);
					}
					else if(mParameterStringBlock.NextBlockPos < byteReaderPosition)
					{
						MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
						break;
					}
					// Each block is read whole, 4100 bytes, before its entries are visited.
					mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TParameterStringBlock)));
					mParameterStringBlock = (TParameterStringBlock)RawDeserialize(mByteBuf, mParameterStringBlock.GetType());

					for(int i = 0; i < ParameterStringArrayList.MAXIMUM_NUMBER_PAR_STRING_INDEX; i++)
					{
						// * There are lot of filepointers, but < byteReaderPosition, when changing some
						// * information in a Setup Options. A reason to this is for example that the
						// * LowerLeft is repeatedly changing the pointer.

						if (mParameterStringBlock.ParameterStringArray[i].Pos > byteReaderPosition && 
							mParameterStringBlock.ParameterStringArray[i].Pos != 0)
						{
							ReadSlask(reader, mParameterStringBlock.ParameterStringArray[i].Pos - byteReaderPosition);
						}
						else if (mParameterStringBlock.ParameterStringArray[i].Pos < byteReaderPosition && 
									mParameterStringBlock.ParameterStringArray[i].Pos != 0)
						{
							MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
							break;
						}

						// Only records of type 1039 are read; the others stay unread, and the gap
						// skip for the next entry passes over them.
						if(mParameterStringBlock.ParameterStringArray[i].RecType == 1039)
						{
							mByteBuf = ReadByte(reader, mParameterStringBlock.ParameterStringArray[i].Len);
		
							ASCIIEncoding asciiEnc = new ASCIIEncoding();
							string strData = asciiEnc.GetString(mByteBuf);
							// The last character is dropped before splitting, as
							// WriteRealWorldValues also does.
							strData = strData.Substring(0, strData.Length-1);
							string[] words = strData.Split('\t');

							foreach (string s in words)
							{
								if(s != "")
								{
									string prefix = s.Substring(0, 1);
									switch(prefix)
									{
										case "a":
											string angle = s.Substring(1);
											// Points are turned into the current culture's
											// decimal separator before parsing with that
											// culture, so the field reads alike in every culture.
											angle = angle.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
											// If a letter appears twice, the later field wins.
											dRealWorldAngle = Convert.ToDouble(angle);
											break;
										case "m":
											string mapscale = s.Substring(1);
											mapscale = mapscale.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
											// Parsed with the current culture after the same point
											// replacement as the angle.
											dMapScale = Double.Parse(mapscale);
											break;
										case "x":
											string realWorldOfsX = s.Substring(1);
											realWorldOfsX = realWorldOfsX.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
											dRealWorldOffsetX = Convert.ToDouble(realWorldOfsX);
											break;
										case "y":
											string realWorldOfsY = s.Substring(1);
											realWorldOfsY = realWorldOfsY.Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
											dRealWorldOffsetY = Convert.ToDouble(realWorldOfsY);
											break;
										default:
											break;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects every symbol record reachable from the symbol block chain and returns them
		/// sorted by Sym for SearchSymbolExtent8/9, filling alSymbolProtected along the way in
		/// interpolation mode.
		/// </summary>
		private ArrayList StoreSymbols(BinaryReader reader, FileStream stream)
		{
			// A fresh list per load, so protected symbols from an earlier file are dropped.
			alSymbolProtected = new ArrayList();
			ArrayList symbolList = new ArrayList();
			
			
			// ***STEG_2.2 Sparar ner symbolnumret och symbolextent för alla symboler i en lista

			//Read symbols and symbol extents to the symbol data structure.
			//Reading is from disk at the moment.

			if(mFileHeader.FirstSymBlk > byteReaderPosition)
			{
				// Skips forward to the first symbol block.
				ReadSlask(reader, mFileHeader.FirstSymBlk - byteReaderPosition);
			}

			if(mFileHeader.FirstSymBlk < byteReaderPosition)
			{
				MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
			}

			// The chain starts at the header's first symbol block; a pointer of 0 or less ends it.
			mSymbolBlock.NextSymBlock = mFileHeader.FirstSymBlk;
			while(mSymbolBlock.NextSymBlock > 0)
			{
				if(mSymbolBlock.NextSymBlock > byteReaderPosition)
				{
					ReadSlask(reader, mSymbolBlock.NextSymBlock - byteReaderPosition);
				}

				if(mSymbolBlock.NextSymBlock < byteReaderPosition)
				{
					MessageBox.Show("Felaktiga objekt i filen. Reparera i OCAD!");
					break;
				}

				// Reads the whole 1028-byte block of symbol pointers.
				mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TSymbolBlock)));
				mSymbolBlock = (TSymbolBlock)RawDeserialize(mByteBuf, mSymbolBlock.GetType());

				int i = 0;
				// Up to 256 pointers per block, stopping at the first one that is not positive.
				while(i < 256 && mSymbolBlock.FilePos[i] > 0)
				{
					// Read file position of one symbol
					
					if (mSymbolBlock.FilePos[i] < byteReaderPosition)
					{
						// In some OCAD files is the first file pointer wrong
						stream.Seek(0, SeekOrigin.Begin);
						// The counter is reset together with the seek so it stays equal to the
						// stream position; skipping from 0 then reaches a pointer behind the
						// current one.
						byteReaderPosition = 0;
						ReadSlask(reader, mSymbolBlock.FilePos[i] - byteReaderPosition);
					}
					else if (mSymbolBlock.FilePos[i] > byteReaderPosition)
					{
						ReadSlask(reader, mSymbolBlock.FilePos[i] - byteReaderPosition);
					}
					
					// Reads the 12-byte version 8 symbol prefix; the rest of the record is skipped
					// by the next pointer's gap.
					if(mFileHeader.Version == 8)
					{
						TSymbol8 ts8 = new TSymbol8();
						mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TSymbol8)));
						ts8 = (TSymbol8)RawDeserialize(mByteBuf, ts8.GetType());
						symbolList.Add(ts8);
						i+=1;

						// Status 1 marks symbols whose elements keep their coordinates in
						// interpolation mode.
						if(TransformationMethod == 3)
						{
							if(ts8.Status == 1)
							{
								StoreSymbolsProtected(ts8.Sym);
							}
						}
					}
					if(mFileHeader.Version == 9)
					{
						TSymbol9 ts9 = new TSymbol9();
						// Reads the 20-byte version 9 symbol prefix.
						mByteBuf = ReadByte(reader, Marshal.SizeOf(typeof(TSymbol9)));
						ts9 = (TSymbol9)RawDeserialize(mByteBuf, ts9.GetType());
						symbolList.Add(ts9);
						i+=1;

						if(TransformationMethod == 3)
						{
							if(ts9.Status == 1)
							{
								StoreSymbolsProtected(ts9.Sym);
							}
						}
					}

				}//Read file positions where 0 is and end-of-symblock marker;
			}//Read symbols in current symbol block;

			// Sorting is required for the binary searches in SearchSymbolExtent8/9.
			if (mFileHeader.Version == 8)
			{
				//Call array.Sort with a customer Icomparer for the data structure
				symbolList.Sort(TSymbol8.SymbolComparer());
			}
			if (mFileHeader.Version == 9)
			{
				//Call array.Sort with a customer Icomparer for the data structure
				symbolList.Sort(TSymbol9.SymbolComparer());
			}

			return symbolList;
		}

		private void StoreSymbolsProtected(int symbolNumber)
		{
			// Each number is stored once.
			if(!IsSymbolNumberInArray(symbolNumber, alSymbolProtected))
			{
				alSymbolProtected.Add(symbolNumber);
			}
		}

		private bool IsSymbolNumberInArray(int number, ArrayList list)
		{
			bool found = false;
			// A linear scan; each element is unboxed to int, so the list must hold ints only.
			foreach(int i in list)
			{
				if(i == number)
				{
					found = true;
					break;
				}
			}
			return found;
		}

		private void ReadSlask(BinaryReader reader, int size)
		{
			byte[] byteBuf = reader.ReadBytes(size);
			// Advances by the bytes actually read, which may be fewer than size at the end of the
			// stream.
			byteReaderPosition += byteBuf.Length;
		}
		private byte[] ReadByte(BinaryReader reader, int size)
		{
			byte[] byteBuf = reader.ReadBytes(size);
			// The counter grows by the returned length, so a short read at the end of the file
			// keeps it equal to the stream position.
			byteReaderPosition += byteBuf.Length;
			return byteBuf;
		}
		private byte[] Read(BinaryReader reader, int index, int size)
		{
			byte[] byteBuf = new byte[size];
			reader.Read(byteBuf, index, size);
			byteReaderPosition += byteBuf.Length;
			return byteBuf;
		}
		private void WriteByte(BinaryWriter writer, byte[] writeBuf)
		{
			writer.Write(writeBuf);
			// Keeps byteWriterPosition in step with the bytes written.
			byteWriterPosition += writeBuf.Length;
		}

		public static byte[] RawSerialize(object anything)
		{
			// The size comes from the marshaled layout, so ByValArray and ByValTStr fields count
			// at their fixed sizes.
			int rawsize = Marshal.SizeOf(anything);
			IntPtr buffer = Marshal.AllocHGlobal(rawsize);
			// fDeleteOld is false because the block is newly allocated and holds nothing to free.
			Marshal.StructureToPtr(anything,buffer, false);
			byte[] rawdatas = new byte[rawsize];
			Marshal.Copy(buffer,rawdatas,0,rawsize);
			Marshal.FreeHGlobal(buffer);
			return rawdatas;
		}

		/// <summary>
		/// Returns null when the buffer is shorter than the type, as a 10-byte buffer would be for
		/// the 48-byte header; extra bytes beyond the size are ignored.
		/// </summary>
		public static object RawDeserialize(byte[] rawdatas, Type anytype)
		{
			int rawsize = Marshal.SizeOf(anytype);
			if(rawsize > rawdatas.Length)
				return null;

			IntPtr buffer = Marshal.AllocHGlobal(rawsize);
			Marshal.Copy(rawdatas,0,buffer,rawsize);
			object o = Marshal.PtrToStructure(buffer, anytype);
			Marshal.FreeHGlobal(buffer);
			return o;
		}

		// *** Buttons ...

		private void butCancel_Click(object sender, System.EventArgs e)
		{
			// Closes the main form, which ends Application.Run.
			Close();
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm.Show();
		}

		private void mnuHelpContents_Click(object sender, System.EventArgs e)
		{
			// The help file name is relative.
			Help.ShowHelp(this, "OCADtransformer.chm");
		}

		private void butOpenDelFile_Click(object sender, System.EventArgs e)
		{
			// Points are removed before the integer check, so "101.1" is tested as "1011".
			if(isNumeric(txbAreaSymb.Text.Replace(".",""),System.Globalization.NumberStyles.Integer) && 
				isNumeric(txbErrorSymb.Text.Replace(".",""),System.Globalization.NumberStyles.Integer))
			{
				if(mFileHeader.Version == 8)
				{
					// Version 8 symbol numbers are the entered number without its point: "101.1"
					// becomes 1011.
					areasymbol = Convert.ToInt32(txbAreaSymb.Text.Replace(".",""));
					errorsymbol = Convert.ToInt32(txbErrorSymb.Text.Replace(".",""));
				}
				if(mFileHeader.Version == 9)
				{
					// *** Hämta ut huvudsymbolnummrt som ska läsas ut ** //
					// Område och precisionsymbol
					int symIndex_area = txbAreaSymb.Text.IndexOf(".");
					// A point is required after at least one digit, with an integer after it:
					// "101" gives −1 and ".5" gives 0, and both are rejected.
					if(symIndex_area < 1 || !isNumeric(txbAreaSymb.Text.Substring(symIndex_area + 1),System.Globalization.NumberStyles.Integer))
					{
						MessageBox.Show("Fel inmatade symbolnummer");
						return;
					}
					// "101.1" gives 101 · 1000 + 1 = 101001, and "101.12" gives 101012.
					int areaBase = 1000 * Convert.ToInt32(txbAreaSymb.Text.Substring(0, symIndex_area));
					int areaTD = Convert.ToInt32(txbAreaSymb.Text.Substring(symIndex_area + 1));
					int symIndex_error = txbErrorSymb.Text.IndexOf(".");
					if(symIndex_error < 1 || !isNumeric(txbErrorSymb.Text.Substring(symIndex_error + 1),System.Globalization.NumberStyles.Integer))
					{
						MessageBox.Show("Fel inmatade symbolnummer");
						return;
					}
					int errorBase = 1000 * Convert.ToInt32(txbErrorSymb.Text.Substring(0, symIndex_error));
					int errorTD = Convert.ToInt32(txbErrorSymb.Text.Substring(symIndex_error + 1));
					// Tilldelar endel till inpassningssymbolerna
					areasymbol = areaBase + areaTD;
					errorsymbol = errorBase + errorTD;
				}
				// *** EoF Hämta symbolnr.

				mDelauneys = new Delauneys();
				// Reads the input file again by path, separately from the earlier passes.
				mDelauneys.readOCADfile(strFilenamePathRead, areasymbol, errorsymbol);
				// Every triangulation is built before any is printed.
				foreach(Delauney delauney in mDelauneys.delauneyList)
				{
					delauney.createTriangles();
				}
				foreach(Delauney delauney in mDelauneys.delauneyList)
				{
					delauney.printTriangleVertexes();
				}
				lblInterp.Text = "Antal ytor: " + 
					Convert.ToString(mDelauneys.areaCount) + 
					"\r\nAntal vektorer: " + 
					Convert.ToString(mDelauneys.errVectorCount) + 
					"\r\nAntal passpunkter: " + 
					Convert.ToString(mDelauneys.vertexCount) +
					"\r\nAntal trianglar: " +
					Convert.ToString(mDelauneys.getTriangleCount());

				// Convert needs at least one triangle.
				if(mDelauneys.getTriangleCount() > 0 )
					butConvert.Enabled = true;
				else
				{
					butConvert.Enabled = false;
					MessageBox.Show("Fel i ytbegränsningen eller bland felvektorerna");
				}
			}
			else
			{
				MessageBox.Show("Fel inmatade symbolnummer");
			}
		}
		private void rabTransformation_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void rabAffine_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void rabDelaunay_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void rabTransformation_Click(object sender, System.EventArgs e)
		{
			// Switching mode clears the form and requires reopening the file, because opening
			// enables mode-specific controls and loads protected symbols only in interpolation
			// mode.
			TransformationMethod = 1;
			grbTransformation.BringToFront();
			butConvert.Text = "Transformera OCAD-filen";
			DisableAllControls();
			butOpenOcadFile.Enabled = true;

		}
		private void rabAffine_Click(object sender, System.EventArgs e)
		{
			TransformationMethod = 2;
			MessageBox.Show("Inte implementerat ännu ;-)");
			grbAffine.BringToFront();
			butConvert.Text = "Inpassa OCAD-filen";
			DisableAllControls();
		}

		private void rabDelaunay_Click(object sender, System.EventArgs e)
		{
			// Same reset as the transformation choice, with the interpolation panel in front.
			TransformationMethod = 3;
			grbDelaunay.BringToFront();
			butConvert.Text = "Interpolera OCAD-filen";
			DisableAllControls();
			butOpenOcadFile.Enabled = true;
		}
		/// <summary>
		/// DisableAllControls resets every step's controls to their empty, disabled state. Setting
		/// SelectedIndex to 0 also fires the combo box handlers.
		/// </summary>
		private void DisableAllControls()
		{
			butBrowse.Enabled = false;
			butConvert.Enabled = false;
			butOpenAffineFile.Enabled = false;
			butOpenDelFile.Enabled = false;
			butOpenOcadFile.Enabled = false;
			butOwnTransf.Enabled = false;
			// The source combo box is reset first; its handler also resets the target, and the
			// explicit target reset below covers the case where the source was already at 0.
			cmbTransfSystem.SelectedIndex = 0;
			cmbToSystem.BackColor = SystemColors.InactiveBorder;
			cmbToSystem.SelectedIndex = 0;
			cmbToSystem.Enabled = false;
			cmbTransfSystem.Enabled = false;
			txbAreaSymb.Text = "";
			txbErrorSymb.Text = "";
			txbAreaSymb.Enabled = false;
			txbErrorSymb.Enabled = false;
			lblOCADFileInfo.Text = "";
			lblLogg.Text = "";
			lblInpInfo.Text = "";
			lblInterp.Text = "";
			txbAngle.Text = "";
			txbEasting.Text = "";
			txbMapScale.Text = "";
			txbNorthing.Text = "";
			txbSaveFilePath.Text = "";

		}

		public bool isNumeric(string val, System.Globalization.NumberStyles NumberStyle)
		{
			
			Double result;
			// TryParse with the given style and the current culture; an empty string or "12a"
			// fails, and with Integer style a leading sign and surrounding spaces are accepted.
			return Double.TryParse(val, NumberStyle,System.Globalization.CultureInfo.CurrentCulture, out result);
			
	    }
    
	}
}
