/*
 * Declares the managed entry points into the native SMScaleAPI.dll scale library, with one static
 * extern method per exported function, all using the stdcall convention and returning an Int32.
 * Connect takes the scale's address as an ANSI string plus a port number. Every other method takes
 * an Int32 sock as its first argument, Disconnect included. Record-oriented reads and deletes also
 * take a RecordNo. The send and read calls pass a struct by ref, so the native side reads from or
 * writes into the caller's own variable rather than a separate copy.
 */
using System;
using System.Runtime.InteropServices;

namespace NorlaDor
{
    /// <summary>
    /// The C# method names differ from the exported names given in EntryPoint: Connect binds
    /// ConnectScale, DelAllPlus binds DelPluFile, and SendLabelPLU binds SendLPlu. Renaming a C#
    /// method therefore leaves the binding untouched. Changing an EntryPoint string, however, makes
    /// the call fail when it is first made, because the runtime resolves the export lazily. Each
    /// ref struct is marshaled according to its own field order and MarshalAs sizes, so that layout
    /// has to match the library's. The Int32 results are returned unchanged, and nothing here
    /// interprets them.
    /// </summary>
    public class DllCall
    {
        //1、连接
        [DllImport("SMScaleAPI.dll", EntryPoint = "ConnectScale", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 Connect([MarshalAs(UnmanagedType.LPStr)]string IPAddr, Int32 Port);
        //2、关闭
        [DllImport("SMScaleAPI.dll", EntryPoint = "CloseConnect", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 Disconnect(Int32 sock);
        //3、删除秤中所有的商品资料
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelPluFile", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelAllPlus(Int32 sock);
        //4、上传商品数据
        [DllImport("SMScaleAPI.dll", EntryPoint = "SendLPlu", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SendLabelPLU(Int32 sock, ref PluFIle PLUData);
        //5、上传商品大类
        [DllImport("SMScaleAPI.dll", EntryPoint = "SendMainGroup", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SendMainGroup(Int32 sock, ref MGFile MGData);
        //6、删除商品大类
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelMGFile", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelAllMGs(Int32 sock);
        //7、上传部类
        [DllImport("SMScaleAPI.dll", EntryPoint = "SendDepartment", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SendDepartment(Int32 sock, ref DeptFile DeptData);
        //8、删除部类
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelDeptFile", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelAllDepts(Int32 sock);
        //9、反馈信息每一笔销售的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "ReadPLUTTLTrans", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadPLUTTLTrans(Int32 sock, Int32 RecordNo, ref PLUTotalTranFile plutransitem);
        //10、删除每一笔销售的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelPLUTTLTrans", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelPLUTTLTrans(Int32 sock, Int32 RecordNo);
        //11、反馈信息每一笔小票的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "ReadReceiptTotal", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadReceiptTotal(Int32 sock, Int32 RecordNo, ref ReceiptTotal receiptTotal);
        //12、反馈信息每一笔小票的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "ReadReceiptDetail", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadReceiptDetail(Int32 sock, Int32 RecordNo, ref ReceiptDetail receiptDetail);
        //13、删除每一笔小票的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelReceiptDetailRD", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelReceiptDetailRD(Int32 sock, Int32 RecordNo);
        //14、删除每一笔小票汇总的记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelReceiptTotalRD", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelReceiptTotalRD(Int32 sock, Int32 RecordNo);
        //15、反馈信息每一笔进出明细记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "ReadStock", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ReadStock(Int32 sock, Int32 RecordNo, ref StockOperation stockdata);
        //16、删除每一笔进出明细记录
        [DllImport("SMScaleAPI.dll", EntryPoint = "DelStockRD", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelStockRD(Int32 sock, Int32 RecordNo);
        //17、同步称的时间
        [DllImport("SMScaleAPI.dll", EntryPoint = "SyncDateTime", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SyncDateTime(Int32 sock);
        //18、上传杂类码
        [DllImport("SMScaleAPI.dll", EntryPoint = "SendFlexiBarcode", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SendFlexiBarcode(Int32 sock, ref FlexiBarcode barcodedata);
        //19、上传快捷键
         [DllImport("SMScaleAPI.dll", EntryPoint = "SendPresetKey", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 SendPresetKey(Int32 sock, ref PresetKey pskdata);
        //20、删除快捷键
         [DllImport("SMScaleAPI.dll", EntryPoint = "DelPSKFile", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 DelPSKFile(Int32 sock);
         //21、读取硬件状态
         [DllImport("SMScaleAPI.dll", EntryPoint = "ReadScaleData", CallingConvention = CallingConvention.StdCall)]
         public static extern Int32 ReadScaleData(Int32 sock, Int32 RecordNo, ref ScaleDataFile scaleDatafile);

    }
}
