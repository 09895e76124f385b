/*
 * Defines the record passed by ref to DllCall.ReadScaleData, a flat sequence of 4-byte integers
 * and fixed-length byte buffers. As a struct with no StructLayout attribute, it uses sequential
 * layout, so the numbered comments give each field's position. Reordering, inserting or resizing
 * any field shifts every field after it. Each byte array is marshaled inline as a block of its
 * SizeConst length, and a default value has all of them null until Initialize runs.
 */
using System.Runtime.InteropServices;

namespace NorlaDor
{
    public struct ScaleDataFile
    {
        // 0
        [MarshalAs(UnmanagedType.I4)]
        public int RecordNo;
        //1
        [MarshalAs(UnmanagedType.I4)]
        public int RecSize;
        //2
        [MarshalAs(UnmanagedType.I4)]
        public int Dept;
        //3
        [MarshalAs(UnmanagedType.I4)]
        public int Rct_Shop;
        //4
        [MarshalAs(UnmanagedType.I4)]
        public int Lbl_Shop;
        //5
        [MarshalAs(UnmanagedType.I4)]
        public int Preset_Key;
        //6
        [MarshalAs(UnmanagedType.I4)]
        public int Scale_Code;
        //7
        [MarshalAs(UnmanagedType.I4)]
        public int I_Lbl_Format;
        //8
        [MarshalAs(UnmanagedType.I4)]
        public int T_Lbl_Format;
        //9
        [MarshalAs(UnmanagedType.I4)]
        public int I_Bar_Barcode;
        //10
        [MarshalAs(UnmanagedType.I4)]
        public int I_Bar_R_Data;
        //11
        [MarshalAs(UnmanagedType.I4)]
        public int I_Bar_R_Price_Data;
        //12
        [MarshalAs(UnmanagedType.I4)]
        public int I_Bar_Flag;
        //13
        [MarshalAs(UnmanagedType.I4)]
        public int T_Barcode;
        //14
        [MarshalAs(UnmanagedType.I4)]
        public int T_Bar_L_Data;
        //15
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] T_Bar_Fix_L_Data;
        //16
        [MarshalAs(UnmanagedType.I4)]
        public int T_Bar_Flag;
        //17
        [MarshalAs(UnmanagedType.I4)]
        public int T_Bar_R_Data;
        //18
        [MarshalAs(UnmanagedType.I4)]
        public int T_Bar_Prt_Rct;
        //19
        [MarshalAs(UnmanagedType.I4)]
        public int Prt_Bar_F1;
        //20
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Last_Act_Date;
        //21
        [MarshalAs(UnmanagedType.I4)]
        public int Plu_Call_Low;
        //22
        [MarshalAs(UnmanagedType.I4)]
        public int Plu_Call_Upper;
        //23
        [MarshalAs(UnmanagedType.I4)]
        public int Apc_Date;
        //24
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] Ethernet_Addr;
        //25
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] Ip_Addr;
        //26
        [MarshalAs(UnmanagedType.I4)]
        public int Thermal_Hd_Usage_Ctr;
        //27
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Version_Num_Main;
        //28
        [MarshalAs(UnmanagedType.I4)]
        public int Number_Plu;
        //29
        [MarshalAs(UnmanagedType.I4)]
        public int Ram_Size;
        //30
        [MarshalAs(UnmanagedType.I4)]
        public int Preset_Group;
        //31
        [MarshalAs(UnmanagedType.I4)]
        public int Rct_Sp;
        //32
        [MarshalAs(UnmanagedType.I4)]
        public int Program_Update_Chk;
        //33
        [MarshalAs(UnmanagedType.I4)]
        public int Mainboard_Type;
        //34
        [MarshalAs(UnmanagedType.I4)]
        public int Plu_Remain;
        //35
        [MarshalAs(UnmanagedType.I4)]
        public int Data_Update_Date;
        //36
        [MarshalAs(UnmanagedType.I4)]
        public int Data_Update_Time;

        /// <summary>
        /// Allocates each inline buffer at exactly its SizeConst length: 10, 16, 12, 12 and 4
        /// bytes. Because the struct is a value type, call this on the variable that is later
        /// passed by ref, not on a copy. Keep these sizes in step with the MarshalAs attributes.
        /// </summary>
        public void Initialize()
        {
            // The arrays are recreated on every call, discarding anything read into them earlier.
            T_Bar_Fix_L_Data = new byte[10];
            Last_Act_Date = new byte[16];
            Ethernet_Addr = new byte[12];
            Ip_Addr = new byte[12];
            Version_Num_Main = new byte[4];
        }
    }
}
