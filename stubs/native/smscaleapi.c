/* Stand-in for SMScaleAPI.dll (Teraoka SM label scales), built as libSMScaleAPI.so beside
 * NorlaDor.exe. Only the entry points the program calls (DllCall.cs): ConnectScale,
 * SendLPlu and CloseConnect. No scale is contacted: each connection and each PLU record is
 * written to the scale log (stub_log.h). An address in SCALE_STUB_REFUSE gets connection
 * refused (-1); otherwise ConnectScale returns a handle > 0 and SendLPlu returns 6, the
 * success codes SysGoodsScale.SendToScales_SG expects. */
#include <stdint.h>
#include "stub_log.h"

/* Record layout as marshalled from BinaryStructures.cs (PluFIle, 5284 bytes). */
typedef struct { char ItemCode[10]; int32_t BarCodeType, BarRightData; } SM_EANData;
typedef struct { int32_t TwsFontSize; char TxtValue[100]; } SM_ASCII_TXT;
typedef struct { int32_t MutilBarFunc; char MutilBarData[49]; int32_t MutilBarType; } MutilBarcode;
typedef struct { int32_t StartDate, EndDate, StartTime, EndTime, DisType, MarkDown,
                 FirstLIM, SecondLIM, Within1stLIM, Within2ndLIM; } SMDiscount;
typedef struct {
    int32_t PLUNo, WeightUnit, UPriceOverride, UPrice, LabelFormat1, LabelFormat2, BarFormat, EANFlags;
    SM_EANData EAN_Data;
    int32_t MG, SBDate, UBDate, Cost, Tare, QTY, TaxNo, Traceability, TraceabilityL;
    MutilBarcode MBarcode1;
    SMDiscount Discount;
    SM_ASCII_TXT Commodity[4], Ingredient[15], SPMessage[30];
} LabelPLU;

static int32_t next_sock = 100;

int32_t ConnectScale(const char *ip, int32_t port)
{
    if (stub_refused(ip ? ip : "")) {
        stub_log("SM ConnectScale %s:%d refused", ip, port);
        return -1;
    }
    stub_log("SM ConnectScale %s:%d sock=%d", ip, port, next_sock);
    return next_sock++;
}

int32_t SendLPlu(int32_t sock, const LabelPLU *p)
{
    stub_log("SM SendLPlu sock=%d PLUNo=%d UPrice=%d WeightUnit=%d BarFormat=%d EANFlags=%d ItemCode=%.10s"
             " UBDate=%d MG=%d Name=%.100s", sock, p->PLUNo, p->UPrice, p->WeightUnit, p->BarFormat,
             p->EANFlags, p->EAN_Data.ItemCode, p->UBDate, p->MG, p->Commodity[0].TxtValue);
    return 6;
}

int32_t CloseConnect(int32_t sock)
{
    stub_log("SM CloseConnect sock=%d", sock);
    return 1;
}
