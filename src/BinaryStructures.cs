/*
 * Declares fixed-layout records, such as PLU, department, group, total and receipt records, that
 * are marshaled to and from native memory. Sequential layout makes field order plus natural 4-byte
 * alignment fix every byte offset, and each ByValArray becomes an inline byte run of SizeConst
 * length. A default struct leaves those arrays null, so each record that has arrays offers an
 * Initialize method that allocates every array at its declared length. PluFIle's Initialize also
 * prepares its nested structs and all its text-line elements.
 */
using System.Runtime.InteropServices;

namespace NorlaDor
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct SM_EANData
	{
		/// <summary>
		/// Ten inline bytes, so in the marshaled layout BarCodeType follows after two padding
		/// bytes, at offset 12.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public byte[] ItemCode;
		[MarshalAs(UnmanagedType.I4)] 
		public int BarCodeType;
		[MarshalAs(UnmanagedType.I4)] 
		public int BarRightData;

		public void Initialize()
		{
			// an uninitialized array always copies by reference  统一数组总是引用的
			// where most people expect a copy, so make explicit  大部分人期望都是一个可以复制的,让人理解

			this.ItemCode = new byte[10];   //10 
		}
	}


	/// <summary>
	/// One text line: a 4-byte font size followed by 100 inline bytes, 104 bytes in all with no
	/// padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct SM_ASCII_TXT
	{
		[MarshalAs(UnmanagedType.I4)] 
		public int TwsFontSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] 
		public byte[] TxtValue;   
		public void Initialize()
		{
				
			this.TxtValue = new byte[100];
		}
	}

	/// <summary>
	/// The 49-byte data run spans offsets 4 to 53, so three padding bytes put MutilBarType at
	/// offset 56.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MutilBarcode
	{
		[MarshalAs(UnmanagedType.I4)] 
		public int MutilBarFunc;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 49)] 
		public byte[] MutilBarData;
		[MarshalAs(UnmanagedType.I4)] 
		public int MutilBarType;
		
		public void Initialize()
		{
			
			this.MutilBarData = new byte[49];
		}
	}

	/// <summary>
	/// Markdown discount of a PLU: dates as yymmdd, times as hhmm.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SMDiscount
	{
		/// <summary>
		/// Plain ints marshal as 4-byte integers without MarshalAs, so these ten fields take 40
		/// bytes. The I4 attributes on the other structs state the same default.
		/// </summary>
		public int StartDate;
		public int EndDate;
		public int StartTime;
		public int EndTime;
		public int DisType;
		public int MarkDown;
		public int FirstLIM;
		public int SecondLIM;
		public int Within1stLIM;
		public int Within2ndLIM;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct PluFIle
	{
		[MarshalAs(UnmanagedType.I4)] 
		public int PLUNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int WeightUnit;
		[MarshalAs(UnmanagedType.I4)] 
		public int UPriceOverride;
		[MarshalAs(UnmanagedType.I4)] 
		public int UPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int LabelFormat1;
		[MarshalAs(UnmanagedType.I4)] 
		public int LabelFormat2;
		[MarshalAs(UnmanagedType.I4)] 
		public int BarFormat;
		[MarshalAs(UnmanagedType.I4)] 
		public int EANFlags;

		/// <summary>
		/// Embedded inline as a nested struct at offset 32, right after the eight leading ints.
		/// </summary>
		[MarshalAs(UnmanagedType.Struct, SizeConst = 22)] 
		public SM_EANData EAN_Data;

		[MarshalAs(UnmanagedType.I4)] 
		public int MG;
		[MarshalAs(UnmanagedType.I4)] 
		public int SBDate;
		[MarshalAs(UnmanagedType.I4)] 
		public int UBDate;
		[MarshalAs(UnmanagedType.I4)] 
		public int Cost;
		[MarshalAs(UnmanagedType.I4)] 
		public int Tare;
		[MarshalAs(UnmanagedType.I4)] 
		public int QTY;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Traceability;
		[MarshalAs(UnmanagedType.I4)] 
		public int TraceabilityL;
		[MarshalAs(UnmanagedType.Struct, SizeConst = 58)] 
		public MutilBarcode MBarcode1;

		[MarshalAs(UnmanagedType.Struct, SizeConst = 32)] 
		public SMDiscount Discount;

		/// <summary>
		/// Inline arrays of whole SM_ASCII_TXT records holding 4, 15 and 30 lines. At 104 bytes
		/// each that is 416, 1560 and 3120 bytes, and every element needs its own TxtValue array.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] 
		public SM_ASCII_TXT[] Commodity;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)] 
		public SM_ASCII_TXT[] Ingredient;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)] 
		public SM_ASCII_TXT[] SPMessage;
		

		public void Initialize()
		{
			// Initialize is called on the field itself, not on a copy, so the new 10-byte array
			// stays inside this record; MBarcode1 works the same way.
			this.EAN_Data = new SM_EANData();
			this.EAN_Data.Initialize();
			this.MBarcode1 = new MutilBarcode();
			this.MBarcode1.Initialize();
			// Resets all ten discount ints to zero.
			this.Discount = new SMDiscount();
			this.Commodity = new SM_ASCII_TXT[4];
			int i;
			for (i = 0; i<this.Commodity.Length; i++)
			{
				// Array elements are variables, so Initialize on Commodity[i] changes the stored
				// element in place. The assignment before it stores the default value the element
				// already had.
				this.Commodity[i] = new SM_ASCII_TXT() ;
				this.Commodity[i].Initialize();
			}
			this.Ingredient = new SM_ASCII_TXT[15];
			for (i = 0; i<this.Ingredient.Length; i++)
			{
				this.Ingredient[i] = new SM_ASCII_TXT() ;
				this.Ingredient[i].Initialize();
			}
			this.SPMessage= new SM_ASCII_TXT[30];
			for( i = 0; i< this.SPMessage.Length ; i++)
			{
				this.SPMessage[i] = new SM_ASCII_TXT() ;
				this.SPMessage[i].Initialize();
			}
		}
	}


	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct MGFile
	{
		/// <summary>
		/// Three ints, a 16-byte name and a tax-rate int make 32 bytes, and the 16-byte run keeps
		/// TaxRateNo 4-aligned at offset 28.
		/// </summary>
		[MarshalAs(UnmanagedType.I4)] 
		public int RecordNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int RecSize;
		[MarshalAs(UnmanagedType.I4)] 
		public int LnDeptNo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] 
		public byte[] Name;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxRateNo;
		

		public void Initialize()
		{
			this.Name = new byte[16];
		}
	}


	// 部门结构 *结构体中存在2 字节的对齐
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct DeptFile
	{
		/// <summary>
		/// Under sequential layout Name starts at offset 8 and CodeType at offset 24, giving 28
		/// bytes in all.
		/// </summary>
		[MarshalAs(UnmanagedType.I4)] 
		public int RecordNo;//部门号		
		[MarshalAs(UnmanagedType.I4)] 
		public int RecSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public byte[] Name;//部门名称
		[MarshalAs(UnmanagedType.I4)] 
		public int CodeType;//条码

		public void Initialize()
		{
		  this.Name = new byte[16];
		}

	}



	// PLU or item total record
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct PLUTotalTranFile
	{
		[MarshalAs(UnmanagedType.I4)] 
		public int RecordNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int PLUNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int UPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int Weight;
		[MarshalAs(UnmanagedType.I4)] 
		public int QTY;
		[MarshalAs(UnmanagedType.I4)] 
		public int TPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int Date;
		[MarshalAs(UnmanagedType.I4)] 
		public int Time;
		/// <summary>
		/// Nine bytes spanning offsets 32 to 41, so three padding bytes put Reserve at offset 44.
		/// ItemName ends the record at 124 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)] 
		public byte[] TraceCode;
		[MarshalAs(UnmanagedType.I4)] 
		public int Reserve;
		[MarshalAs(UnmanagedType.I4)] 
		public int ScaleNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int BPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int APrice;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] 
		public byte[] ItemCode;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)] 
		public byte[] ItemName;
		

		public void Initialize()
		{
			// an uninitialized array always copies by reference  
			// where most people expect a copy, so make explicit  
			this.TraceCode = new byte[9];
			this.ItemCode =  new byte[14];
			this.ItemName =  new byte[50];
		}


	}


	// Receipt / item status 结构体中存在2 字节的对齐
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct ReceiptDetail
	{

		[MarshalAs(UnmanagedType.I4)] 
		public int RecordNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int RecordSize;
		[MarshalAs(UnmanagedType.I4)] 
		public int ItemStatus;
		[MarshalAs(UnmanagedType.I4)] 
		public int PluNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int MG;
		[MarshalAs(UnmanagedType.I4)] 
		public int QTY;
		[MarshalAs(UnmanagedType.I4)] 
		public int Weight;
		[MarshalAs(UnmanagedType.I4)] 
		public int Uprice;
		[MarshalAs(UnmanagedType.I4)] 
		public int UpriceAfDisc;
		[MarshalAs(UnmanagedType.I4)] 
		public int UPDiscAmt;
		[MarshalAs(UnmanagedType.I4)] 
		public int NPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int ActPrice;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceAfDiscTax;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceAfSTTLDisc;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceAfUPOV;
		[MarshalAs(UnmanagedType.I4)] 
		public int TTLPriceDiscAmt;
		[MarshalAs(UnmanagedType.I4)] 
		public int ItPriceAFTTLRD;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxRtNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Dummy1;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxRt;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxVal;
		[MarshalAs(UnmanagedType.I4)] 
		public int TaxValAfSTTLDisc;
		[MarshalAs(UnmanagedType.I4)] 
		public int SPPriceNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Dummy2;
		[MarshalAs(UnmanagedType.I4)] 
		public int ScaleNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Dummy3;
		[MarshalAs(UnmanagedType.I4)] 
		public int ValOfPoint1;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceOfPoint1;
		[MarshalAs(UnmanagedType.I4)] 
		public int ValOfPoint2;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceOfPoint2;
		[MarshalAs(UnmanagedType.I4)] 
		public int TareVal;
		[MarshalAs(UnmanagedType.I4)] 
		public int StPointDiscStat;
		[MarshalAs(UnmanagedType.I4)] 
		public int MarkdStat;
		[MarshalAs(UnmanagedType.I4)] 
		public int SaleDate;
		[MarshalAs(UnmanagedType.I4)] 
		public int SaleTime;
		[MarshalAs(UnmanagedType.I4)] 
		public int PublicFreeWT;
		[MarshalAs(UnmanagedType.I4)] 
		public int PublicBonus;
		[MarshalAs(UnmanagedType.I4)] 
		public int PublicFreeQTY;
		[MarshalAs(UnmanagedType.I4)] 
		public int BornCountry;
		[MarshalAs(UnmanagedType.I4)] 
		public int FatCountry;
		[MarshalAs(UnmanagedType.I4)] 
		public int SlaugHouse;
		[MarshalAs(UnmanagedType.I4)] 
		public int SlaugCountry;
		[MarshalAs(UnmanagedType.I4)] 
		public int CutHall;
		[MarshalAs(UnmanagedType.I4)] 
		public int CutCountry;
		[MarshalAs(UnmanagedType.I4)] 
		public int ReferDate;
		[MarshalAs(UnmanagedType.I4)] 
		public int OriginCountry;
		/// <summary>
		/// The 46 ints before this field put ReferCode at offset 184, filling up to 204, so
		/// ReferType follows at 204 with no gap.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] 
		public byte[] ReferCode;

		[MarshalAs(UnmanagedType.I4)] 
		public int ReferType;
		[MarshalAs(UnmanagedType.I4)] 
		public int ReferSet;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayTTLNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Dummy4;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayNo1;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayQTY1;
		/// <summary>
		/// The three payment groups of five ints each sit back to back from offset 220 to 280, 20
		/// bytes per group.
		/// </summary>
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAmt1;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAMtEuro1;
		[MarshalAs(UnmanagedType.I4)] 
		public int Reserve1;

		[MarshalAs(UnmanagedType.I4)] 
		public int PayNo2;

		[MarshalAs(UnmanagedType.I4)] 
		public int PayQTY2;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAmt2;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAMtEuro2;

		[MarshalAs(UnmanagedType.I4)] 
		public int Reserve2;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayNo3;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayQTY3;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAmt3;
		[MarshalAs(UnmanagedType.I4)] 
		public int PayAMtEuro3;
		[MarshalAs(UnmanagedType.I4)] 
		public int Reserve3;
		/// <summary>
		/// Starts at offset 280 and ends at 294, so two padding bytes put Kind at 296.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] 
		public byte[] Gtin;
		[MarshalAs(UnmanagedType.I4)] 
		public int Kind;
		[MarshalAs(UnmanagedType.I4)] 
		public int Category;
		[MarshalAs(UnmanagedType.I4)] 
		public int Breed;
		/// <summary>
		/// LotNo (30 bytes) and ContactRef (10 bytes) together run from 308 to 348, which is
		/// already 4-aligned, so EatDate follows with no gap.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)] 
		public byte[] LotNo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] 
		public byte[] ContactRef;
		[MarshalAs(UnmanagedType.I4)] 
		public int EatDate;
		[MarshalAs(UnmanagedType.I4)] 
		public int TraceWT;
		[MarshalAs(UnmanagedType.I4)] 
		public int TraceID;
		[MarshalAs(UnmanagedType.I4)] 
		public int PriceBfDisc;
		/// <summary>
		/// ItemCode (364 to 378), ItemName (384 to 434) and PluEan (440 to 454) each leave two
		/// padding bytes before the int that follows.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] 
		public byte[] ItemCode;
		[MarshalAs(UnmanagedType.I4)] 
		public int IPAddrTail;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)] 
		public byte[] ItemName;
		[MarshalAs(UnmanagedType.I4)] 
		public int SellDate;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] 
		public byte[] PluEan;
		[MarshalAs(UnmanagedType.I4)] 
		public int ScalePtNo;
		[MarshalAs(UnmanagedType.I4)] 
		public int Dummy5;
		/// <summary>
		/// ClerkNo at offset 464 ends the 468-byte record.
		/// </summary>
		[MarshalAs(UnmanagedType.I4)] 
		public int ClerkNo;


		public void Initialize()
		{
			// an uninitialized array always copies by reference  
			// where most people expect a copy, so make explicit  
			this.ReferCode = new byte[20];
			this.Gtin = new byte[ 14];
			this.LotNo = new byte[ 30];
			this.ContactRef = new byte[ 10];
			this.ItemCode = new byte[ 14];
			this.ItemName = new byte[ 50];
			this.PluEan = new byte[ 14];
		}

	}




	// Records of SMScaleAPI calls that nothing calls; their layouts are not used.
	public struct ReceiptTotal { }
	public struct StockOperation { }
	public struct FlexiBarcode { }
	public struct PresetKey { }

}//namespace
