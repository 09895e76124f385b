-- ===================== configuration / bookkeeping =====================
CREATE TABLE t_SystemPara (            -- exactly 1 row; UPDATEs have no WHERE (SysClass.cs:172, PDE4:52)
  FDownBaseTime    INTEGER DEFAULT 5,  -- minutes; ConvertToInt*60 SysClass.cs:50; Int32 PDE4:62
  FUpPosDataTime   INTEGER DEFAULT 5,  -- SysClass.cs:51; Int32 PDE4:63
  FUpDepositTime   INTEGER DEFAULT 5,  -- SysClass.cs:52; Int32 PDE4:64
  FDownFileTime    INTEGER DEFAULT 60, -- SysClass.cs:53; Int32 PDE4:65
  FCheckDate       VARCHAR(30) DEFAULT '', -- ConvertToString SysClass.cs:54 (keep TEXT)
  FMallShopType    INTEGER DEFAULT 0,  -- ConvertToInt SysClass.cs:55
  FSynGoodsImgFlag INTEGER DEFAULT 0,  -- ConvertToInt SysClass.cs:56
  FAI_Type         INTEGER DEFAULT 0,  -- ConvertToInt SysClass.cs:57
  FPosVerUpgrade   INTEGER DEFAULT 0,  -- Int64 SysClass.cs:178; DownFile.cs:45
  FHostDate        VARCHAR(30) DEFAULT ''  -- String PDE4:66
);
CREATE TABLE handlers (
  haID      INTEGER PRIMARY KEY,       -- Int64(ConvertToInt) ← FItemID PDE:329; read ConvertToInt64 SysClass.cs:68
  hazdm     VARCHAR(50),               -- String ← FNumber PDE:330
  hamc      VARCHAR(100),              -- String ← FName PDE:331
  password  VARCHAR(100),              -- String ← FPassword PDE:332; read SysClass.cs:70
  FCorpID   INTEGER,                   -- Int64 ← FCorpID PDE:335; read ConvertToInt SysClass.cs:69 (=iCorpID)
  uses_name VARCHAR(100)               -- String ← FUses_name PDE:336
);
CREATE TABLE Parameter (               -- row 0 read, no check (SysClass.cs:94)
  mFMemberNetType INTEGER DEFAULT 0,   -- ConvertToInt SysClass.cs:95 (=sMemberPoolType; 1 enables PDE5:269)
  mFHostID        INTEGER DEFAULT 0,   -- SysClass.cs:96; sent as FHostID PDE4:315
  DefaultStBm     INTEGER DEFAULT 0,   -- SysClass.cs:97 (=iStockID; should equal Storage.stid)
  BalanceInfo     VARCHAR(10) DEFAULT '', -- ConvertToString SysClass.cs:98, SysGoodsScale.cs:130
  BalanceMode     INTEGER DEFAULT 0,   -- SysClass.cs:99, SysGoodsScale.cs:131
  mFSysStyle      INTEGER DEFAULT 0,   -- SysClass.cs:100
  mFIsMain        INTEGER DEFAULT 0,   -- SysClass.cs:101
  mFHostNumber    VARCHAR(50) DEFAULT ''  -- ConvertToString SysClass.cs:102
);
CREATE TABLE t_SystemUrl (
  FDataType INTEGER PRIMARY KEY,       -- 2 main WS, 8 member WS, 7 image server (SysClass.cs:18,31; frmMain.cs:778; PDE3:30)
  FUrl      VARCHAR(255) DEFAULT ''    -- ConvertToString SysClass.cs:23,36; PDE3:34; frmMain.cs:783
);
CREATE TABLE t_DataExchange (
  FItemID    INTEGER PRIMARY KEY,      -- = hDataType; Int64 SysDataService.cs:35
  FTableName VARCHAR(50) DEFAULT '',   -- looked up: 'ProductLb' SysAutoUpdate.cs:84; 'GoodLocaImg' CommonFun.cs:95, PDE5:112
  FLastID    INTEGER DEFAULT 0,        -- Int64 SysDataService.cs:36; ConvertToInt PDE4:640, PDE5:43
  FLastTime  INTEGER DEFAULT 0,        -- Int64 SysDataService.cs:37; ConvertToInt PDE5:44
  FDownTime  DATETIME                  -- DateTime SysDataService.cs:38
);
CREATE TABLE AutoItemID (
  FName   VARCHAR(50) PRIMARY KEY,     -- SysAutoUpdate.cs:44-47
  FLastID INTEGER DEFAULT 0
);
CREATE TABLE t_WebServiceLog (
  FDateTime VARCHAR(30)                -- text compare with 'yyyy-MM-dd' frmMain.cs:502-505
);
CREATE TABLE t_BS_ScaleInfo (          -- SysGoodsScale.cs:120-145
  FItemID       INTEGER PRIMARY KEY,   -- ConvertToInt :145; UPDATE key :653, :803
  FNumber       VARCHAR(50),           -- scale IP, ConvertToString :139
  FTypeID       INTEGER DEFAULT 0,     -- 4 Dahua, 5 Teraoka, 6 Aclas, 7 none, 8 Dahua V6 (:154-169)
  FAutoDownFlag INTEGER DEFAULT 0,     -- =1 filter :120
  FLastTime     INTEGER DEFAULT 0,     -- ConvertToInt64 :142; compared with product FLastTime
  FUnitID       INTEGER DEFAULT 4      -- ConvertToInt :143
);
-- ===================== master data (downloaded) =====================
CREATE TABLE ProductK (                -- values from SysGoodsService.cs:529-562 unless noted
  FItemID       INTEGER PRIMARY KEY,   -- Int64 ← FItemID
  Przdm         INTEGER,               -- Int64 ← FSubItemID
  ItemBZ        INTEGER,               -- Int16 ← FItemFlag
  FNumber       VARCHAR(50),           -- String ← FNumber
  prtm          VARCHAR(50),           -- String ← FCode (barcode)
  prpym         VARCHAR(50),           -- String ← FSpelling
  prmc          VARCHAR(100),          -- String ← FName
  ggxh          VARCHAR(100),          -- String ← FSpec
  UnitName      VARCHAR(20),           -- String ← FUnitName
  UnitXS        DECIMAL(18,4),         -- Decimal ← FConvert
  jhj           DECIMAL(18,4),         -- Decimal ← FPurPrice
  lsj           DECIMAL(18,4),         -- Decimal ← FPosPrice
  pfj           DECIMAL(18,4),         -- Decimal ← FSelPrice
  pfj1 DECIMAL(18,4), pfj2 DECIMAL(18,4), pfj3 DECIMAL(18,4), pfj4 DECIMAL(18,4), -- literal 0
  grading       VARCHAR(50),           -- String ← FAttribute
  prcd          VARCHAR(100),          -- String ← FMadeIn
  vipdj         DECIMAL(18,4),         -- Decimal ← FVipPrice
  vipdj1 DECIMAL(18,4), vipdj2 DECIMAL(18,4), vipdj3 DECIMAL(18,4), vipdj4 DECIMAL(18,4), -- literal 0
  maxjhj        DECIMAL(18,4),         -- literal 0
  prlbID        INTEGER,               -- Int64 ← FClassID; joins ProductLb.LB_ID (PDE:19, SysGoodsScale.cs:31)
  Fcompagesflag INTEGER,               -- Int16 ← FPackFlag
  integral      DECIMAL(18,4),         -- Decimal ← FPoint
  isuse         INTEGER,               -- Int64 ← FDeleted; set -1 PDE:180, PDE3:122,138
  Update_time   DATETIME,              -- DateTime = Now
  minpfj        DECIMAL(18,4),         -- Decimal ← FLowestDis
  Int_other2    INTEGER,               -- Int32 ← FPointType
  mPrB_ID       INTEGER,               -- Int64 ← FBrandID
  FPriceMode    INTEGER,               -- Int64 ← FPriceType
  SaveCyc       INTEGER,               -- Int32 ← FLife
  mPrA_ID       INTEGER,               -- Int64 = 0
  FTopClassID   INTEGER,               -- Int64 ← FTopClassID
  FCorpID       INTEGER,               -- Int64 = SysVar.iCorpID
  FProImage     VARCHAR(200),          -- String ← FGoodImg
  FSourceCorpID INTEGER,               -- Int32 ← FCorpID
  FModifyTime   INTEGER DEFAULT 0,     -- Int64 ← Tables[1].FLastTime
  FTimeStamp    INTEGER DEFAULT 0,     -- PDE4:644 (=0), PDE4:723, PDE5:75/96 Int64
  FGoodsImg     VARCHAR(200) DEFAULT ''  -- [UPGRADE] String SysGoodsService.cs:470; PDE5:75
);
CREATE TABLE ProductLb (               -- PDE:263-273
  LB_ID         INTEGER PRIMARY KEY,   -- Int64 ← FItemID
  lb_zdm        VARCHAR(50),           -- String ← FNumber
  lb_mc         VARCHAR(100),          -- String ← FName
  ParentID      INTEGER,               -- Int64 ← FParentID
  lb_jb         INTEGER,               -- literal 1
  FDeleted      INTEGER DEFAULT 0,     -- Int32 ← FDeleted; set -1 PDE:241, PDE3:122
  FCorpID       INTEGER,               -- Int64 = iCorpID
  FSourceCorpID INTEGER,               -- Int16 ← FCorpID
  FFreshType    SMALLINT DEFAULT 0,    -- [UPGRADE] Int16 ← FFreshType
  FModifyTime   BIGINT DEFAULT 0       -- [UPGRADE] Int64 ← FModifyTime
);
CREATE TABLE ProductBrand (            -- PDE2:458-462
  FBrandID INTEGER PRIMARY KEY,        -- Int64 ← FItemID
  FNumber  VARCHAR(50),                -- String
  FName    VARCHAR(100),               -- String
  FCorpID  INTEGER,                    -- Int64 = iCorpID
  FDeleted INTEGER DEFAULT 0           -- Int16
);
CREATE TABLE Storage (                 -- PDE:482-490
  stid        INTEGER PRIMARY KEY,     -- Int64 ← FItemID; join PDE4:319
  stbm        VARCHAR(50),             -- String ← FNumber
  stmc        VARCHAR(100),            -- String ← FName
  FCorpID     INTEGER,                 -- Int64 = iCorpID
  FAdvUrl     VARCHAR(255) DEFAULT '', -- String
  FAdvUrlFlag INTEGER DEFAULT 0,       -- Int16
  FAdvUrlShop VARCHAR(255) DEFAULT '', -- String
  FMallShopID INTEGER DEFAULT 0        -- Int16; read .ToString()=="1" frmMain.cs:792; sent PDE4:315
);
CREATE TABLE Employee (                -- PDE2:42-50
  EmID      INTEGER PRIMARY KEY,       -- Int64 ← FItemID
  emzdm     VARCHAR(50),               -- String ← FNumber
  emmc      VARCHAR(100),              -- String ← FName
  FCorpID   INTEGER,                   -- Int64 = iCorpID
  FDeleted  INTEGER DEFAULT 0,         -- Int16
  emtelepho VARCHAR(50),               -- String ← FTelephone
  FState    INTEGER DEFAULT 0          -- Int16
);
CREATE TABLE ha_RestrictPos (          -- PDE:394-428; BIT = DbType.Boolean (stored 0/1)
  MPos_haID     INTEGER PRIMARY KEY,   -- Int64 ← FUserID
  FItemID       INTEGER,               -- Int64 ← FUserID
  mChanegelsj BIT, mClearMoney BIT, mReturnPrs BIT, mOpenMoneyBox BIT, mOnePr_Agio BIT,
  mCancelOrder BIT, mPrinBjMore BIT, mSystemSetup BIT, mDeleteARow BIT, mHanguppOrder BIT,
  mPreferential BIT, mOrderAgio BIT, mPr_Largess BIT, mChangeDjBz BIT, mPrinDataBz BIT,
  mUserKey_Bz BIT, mPosOrderBz BIT, mField_01 BIT, mField_02 BIT, mField_03 BIT, mField_04 BIT,
  mField_05 BIT, mField_06 BIT, mField_07 BIT, mField_08 BIT,
  mMaxPr_Agio   DECIMAL(18,4),         -- Decimal
  mMaxOrderJe   DECIMAL(18,4),         -- Decimal
  mPurAmount BIT, mDepositRet BIT, mFSeeStc BIT, mDepositeTime BIT
);
CREATE TABLE y_AdjPriceDetail (        -- PDE2:177-189; read SysGoodsScale.cs:32-34
  MEntryID  INTEGER PRIMARY KEY,       -- Int64
  FStockID  INTEGER,                   -- Int64 = iStockID
  MInterID  INTEGER,                   -- Int64
  FGoodID   INTEGER,                   -- Int64(ConvertToInt)
  FPrice    DECIMAL(18,4),             -- Decimal
  FStarTime DATETIME,                  -- DateTime; compared with datetime('now','localtime')
  FEndTime  DATETIME,                  -- DateTime
  FState    INTEGER,                   -- Int64; =1 filter
  FDataType INTEGER,                   -- Int64; =13 filter (written FDatatype)
  FCorpID   INTEGER                    -- Int64 = iCorpID
);
CREATE TABLE y_AdjPointDetail (        -- PDE2:566-578
  MEntryID  INTEGER PRIMARY KEY,       -- Int64
  FStockID  INTEGER,                   -- Int64 = iStockID
  MInterID  INTEGER,                   -- Int64
  FGoodID   INTEGER,                   -- Int64
  FPrice    DECIMAL(18,4),             -- Decimal
  FStarTime DATETIME,                  -- DateTime
  FEndTime  DATETIME,                  -- DateTime
  FState    INTEGER,                   -- Int64
  FDataType INTEGER,                   -- Int64
  FCorpID   INTEGER,                   -- Int64 = iCorpID
  FRangeID  INTEGER                    -- Int32
);
CREATE TABLE t_SalesPromotion (        -- PDE2:365-399
  FItemID    INTEGER PRIMARY KEY,      -- Int64
  FStockID   INTEGER,                  -- Int64 = iStockID
  FSchemeID  INTEGER,                  -- Int64
  FRangeID   INTEGER,                  -- Int64
  FJudgeID   INTEGER,                  -- Int64
  FMin       DECIMAL(18,4),            -- Decimal
  FMax       DECIMAL(18,4),            -- Decimal
  FTypeID    INTEGER,                  -- Int64
  FValue     DECIMAL(18,4),            -- Decimal
  FNumber    VARCHAR(50),              -- String
  FName      VARCHAR(100),             -- String
  FStartDate DATETIME, FEndDate DATETIME, FStartTime DATETIME, FEndTime DATETIME, -- DateTime
  FMonday INTEGER, FTuesday INTEGER, FWednesday INTEGER, FThursday INTEGER,
  FFriday INTEGER, FSaturday INTEGER, FSunday INTEGER,                          -- Int32
  FState     INTEGER,                  -- Int32
  FCorpID    INTEGER,                  -- Int64 = iCorpID
  FBuyerID   INTEGER,                  -- Int32
  FRangeExt  INTEGER,                  -- Int32
  FObjectID  INTEGER,                  -- Int64
  FCouponID  INTEGER,                  -- Int64
  FSendCouponQty INTEGER DEFAULT 1,    -- [UPGRADE] Int32
  FDateDays  VARCHAR(100)              -- [UPGRADE] String
);
CREATE TABLE t_MemberDepositGive (     -- PDE2:252-262
  FItemID     INTEGER PRIMARY KEY,     -- Int64
  FCorpID     INTEGER,                 -- Int64 = iCorpID
  FClassID    INTEGER,                 -- Int64
  FDataType   INTEGER,                 -- Int64
  FAmount     DECIMAL(18,4),           -- Decimal
  FGiveAmt    DECIMAL(18,4),           -- Decimal
  FBeginTime  DATETIME,                -- DateTime
  FEndTime    DATETIME,                -- DateTime
  FState      INTEGER,                 -- Int64
  FAddingFlag INTEGER,                 -- Int16
  FDeleted    INTEGER DEFAULT 0        -- Int16
);
CREATE TABLE t_MemberTime (            -- PDE3:315-336
  FItemID     INTEGER PRIMARY KEY,     -- Int64
  FCorpID     INTEGER,                 -- Int32 ← server FCorpID
  FClassID    INTEGER,                 -- Int64
  FNumber     VARCHAR(50),             -- String
  FName       VARCHAR(100),            -- String
  FCardType   INTEGER,                 -- Int32
  FStockID    INTEGER,                 -- Int64
  FAmount     DECIMAL(18,4),           -- Decimal
  FTime       INTEGER,                 -- Int32
  FEffectDays INTEGER,                 -- Int32
  FStartDate  VARCHAR(30),             -- bound as String, not DateTime
  FEndDate    VARCHAR(30),             -- bound as String
  FState      INTEGER,                 -- Int32
  FDeleted    INTEGER DEFAULT 0,       -- Int32
  FModifyTime INTEGER DEFAULT 0,       -- Int64
  FRemark     VARCHAR(255),            -- String
  FType       INTEGER,                 -- Int32
  FGoodCount  INTEGER,                 -- Int32
  FGoodSend   INTEGER,                 -- Int32
  FSendType   INTEGER,                 -- Int32
  FIntegral   DECIMAL(18,4),           -- Decimal
  FIntType    INTEGER                  -- Int32
);
CREATE TABLE t_MemberTimeGive (        -- PDE3:218-225
  FEntryID      INTEGER PRIMARY KEY,   -- Int64
  FMemberTimeID INTEGER,               -- Int64
  FPosAmtMin    DECIMAL(18,4),         -- Decimal
  FPosAmtMax    DECIMAL(18,4),         -- Decimal
  FGiveAmount   DECIMAL(18,4),         -- Decimal
  FDeleted      INTEGER DEFAULT 0,     -- Int16 (forced 0 when FState=1)
  FCorpID       INTEGER,               -- Int64 = iCorpID
  FSourceCorpID INTEGER                -- Int16 ← FCorpID
);
CREATE TABLE t_MemberTimeGoods (       -- PDE3:394-402
  FItemID      INTEGER PRIMARY KEY,    -- Int64
  FCorpID      INTEGER,                -- Int32
  FTimeClassID INTEGER,                -- Int64
  FGoodsID     INTEGER,                -- Int64
  FCount       INTEGER,                -- Int64
  FType        INTEGER,                -- Int32
  FModifyTime  INTEGER DEFAULT 0,      -- Int64
  FSendFlag    INTEGER,                -- Int32
  FDeleted     INTEGER DEFAULT 0       -- Int32
);
CREATE TABLE t_MemberTimeTotal (       -- PDE3:472-530, PDE4:516-532, PDE5:155, frmMain.cs:982-998
  FEntryID      INTEGER PRIMARY KEY AUTOINCREMENT, -- omitted by INSERT PDE3:483; Int64 :495
  FCorpID       INTEGER,               -- Int64
  FStockID      INTEGER,               -- Int64
  FGoodsID      INTEGER,               -- Int64
  FMemberID     INTEGER,               -- Int64
  FMemberTimeID INTEGER,               -- Int64
  FDetailID     INTEGER DEFAULT 0,     -- Int64; =0 means "no server detail yet" PDE4:516
  FStartDate    DATETIME,              -- DateTime
  FEndDate      DATETIME,              -- DateTime
  FQty          DECIMAL(18,4),         -- Decimal
  FPrice        DECIMAL(18,4),         -- Decimal
  FHeaQ_EntryID INTEGER DEFAULT 0      -- Int64 ← server FEntryID
);
CREATE TABLE VIP_UserInfo (            -- PDE:128; PDE3:105; PDE4:318
  VIP_InterID   INTEGER PRIMARY KEY,   -- join Pr_PosK.mVIP_ID
  Email         VARCHAR(100),          -- sent as FMemberNumber
  FCorpID       INTEGER,
  FSourceCorpID INTEGER,
  FAmount       DECIMAL(18,2) DEFAULT 0, -- member balance (id 29)
  FPoint        DECIMAL(18,2) DEFAULT 0  -- member points (id 29)
);
CREATE TABLE VIP_Group (               -- PDE3:105; SysAutoUpdate.cs:128-131
  FItemID       INTEGER PRIMARY KEY,   -- placeholder key, not referenced
  FSourceCorpID INTEGER,
  FConsumeRatio DECIMAL(12, 2)         -- [UPGRADE]
);
CREATE TABLE y_Mall_Master (           -- only SysAutoUpdate.cs:63-71
  FItemID    INTEGER PRIMARY KEY,      -- placeholder key, not referenced
  FCheckFlag SMALLINT DEFAULT 0        -- [UPGRADE]
);
-- ============ POS transactions (written by the VelleRa front end, uploaded here) ============
-- Only the columns this program references. The POS program probably needs more.
CREATE TABLE Pr_PosClass (             -- SysDataService.cs:67-92; PDE4:246-387
  KInterID          INTEGER PRIMARY KEY,
  ClassBillNo       VARCHAR(50),
  CLczyID           INTEGER,
  FStockID          INTEGER,
  BeginTime         DATETIME,
  ClassDate         DATETIME,
  FBoxBeginAmount   DECIMAL(18,4),
  FCorpID           INTEGER,
  K_UpBz            INTEGER DEFAULT 0, -- 0 pending, 1 uploaded (also spelled k_Upbz)
  FHeaQ_InterID     INTEGER DEFAULT 0, -- server id (ConvertToInt SysDataService.cs:101)
  FVIPSpareAmount   DECIMAL(18,4),
  FDepositFlag      INTEGER DEFAULT 0,
  EndTime           DATETIME,
  FBoxEndAmount     DECIMAL(18,4),
  FOffWorkFlag      INTEGER DEFAULT 0,
  FHeaQ_OffWorkFlag INTEGER DEFAULT 0
);
CREATE TABLE Pr_PosK (                 -- PDE4:165-328
  KInterID      INTEGER PRIMARY KEY,   -- Convert.ToInt32 PDE4:259
  PBillNo       VARCHAR(50),
  PPOSTime      DATETIME,
  mClassID      INTEGER,               -- → Pr_PosClass.KInterID
  mczyID        INTEGER,
  FCorpID       INTEGER,
  PStID         INTEGER,               -- → Storage.stid
  mVIP_ID       INTEGER,               -- → VIP_UserInfo.VIP_InterID
  FQty          DECIMAL(18,4),
  PAmount       DECIMAL(18,4),
  PRealAmount   DECIMAL(18,4),
  VIP_Integral  DECIMAL(18,4),
  mywyID        INTEGER,
  FTimeStamp    INTEGER DEFAULT 0,
  FUpLoadFlag   INTEGER DEFAULT 0,
  K_UpBz        INTEGER DEFAULT 0,
  FHeaQ_InterID INTEGER DEFAULT 0
);
CREATE TABLE Pr_PosMx (                -- PDE3:154 (as pr_PosMx); PDE4:296-303
  MEntryID       INTEGER PRIMARY KEY,
  MInterID       INTEGER,              -- → Pr_PosK.KInterID
  mFItemID       INTEGER,              -- → ProductK.FItemID
  mFQty          DECIMAL(18,4),
  mFPrice        DECIMAL(18,4),
  mFActualPrice  DECIMAL(18,4),
  mFAmount       DECIMAL(18,4),
  mFActualAmount DECIMAL(18,4),
  mFDataType     INTEGER,
  mFUnitXS       DECIMAL(18,4),
  mF_Przdm       INTEGER,
  mFEmItemID     INTEGER,
  mFRemark       VARCHAR(255)
);
CREATE TABLE Pr_PosPay (               -- PDE4:323-328; no key referenced (rowid)
  MInterID         INTEGER,
  POS_PayID        INTEGER,
  POS_PayJe        DECIMAL(18,4),
  FPayAmount       DECIMAL(18,4),
  FMemberDepositID INTEGER,
  FCouSendID       INTEGER,
  FIntegralConvert DECIMAL(18,4),
  mFBillOrderNo    VARCHAR(50)         -- [UPGRADE]
);
CREATE TABLE VIP_SpareJe (             -- Member.cs:19-51; PDE4:439-453; frmMain.cs:837-906
  KInterID        INTEGER PRIMARY KEY, -- ConvertToInt64 Member.cs:26
  FEntryID        INTEGER,
  FBillNo         VARCHAR(50),
  FBillOrderID    INTEGER,             -- Int64 Member.cs:19; ConvertToInt PDE4:447
  mVIPID          INTEGER,
  mHandlersID     INTEGER,
  FStockID        INTEGER,
  FPayTypeID      INTEGER,
  mActualAmount   DECIMAL(18,4),
  mVIPSpareJe     DECIMAL(18,4),
  mSpace          VARCHAR(255),
  mDataType       INTEGER,             -- 1 WeChat, 3 Alipay (Member.cs:23-24; also spelled mDatatype)
  mDate           DATETIME,            -- text compare frmMain.cs:875
  FStatus         INTEGER DEFAULT 0,   -- 82/92 paid, 90 pending undo, 98/99 final
  FCurrentStateID INTEGER DEFAULT 0,   -- -5 with FStatus 90 means "undo" (PDE4:439)
  FSourceInterID  INTEGER DEFAULT 0
);
CREATE TABLE t_MemberDepositOrder (    -- PDE3:438; PDE5:151-216
  FEntryID      INTEGER PRIMARY KEY,
  FPosOrderNo   VARCHAR(50),           -- UPDATE key (text) PDE5:216
  FCorpID       INTEGER,
  FStockID      INTEGER,
  FUserID       INTEGER,
  FMemberID     INTEGER,
  FPayItemID    INTEGER,
  FTimeID       INTEGER,
  FGoodID       INTEGER,
  FAmount       DECIMAL(18,4),
  FGiveAmt      DECIMAL(18,4),
  FQty          DECIMAL(18,4),
  FGiveQty      DECIMAL(18,4),
  FRemark       VARCHAR(255),
  FDataType     INTEGER,               -- ±1 deposit, ±3 time card
  FEmplID       INTEGER,
  FClassID      INTEGER,
  FIsReturn     INTEGER DEFAULT 0,
  FBillOrderID  INTEGER,
  FStatus       INTEGER DEFAULT 0,
  FCreateTime   DATETIME,
  KInterID      INTEGER,
  FUploadFlag   INTEGER DEFAULT 0,     -- also spelled FUpLoadFlag
  FStEntryID    INTEGER DEFAULT 0,     -- → t_MemberTimeTotal.FEntryID
  FHeaQ_OrderID INTEGER DEFAULT 0      -- 0 = not acknowledged (PDE5:189)
);

-- ===================== seed =====================
INSERT INTO t_SystemPara (FDownBaseTime,FUpPosDataTime,FUpDepositTime,FDownFileTime,FCheckDate,
  FMallShopType,FSynGoodsImgFlag,FAI_Type,FPosVerUpgrade,FHostDate)
  VALUES (5,5,5,60,'',0,0,0,0,'');
INSERT INTO handlers (haID,hazdm,hamc,password,FCorpID,uses_name) VALUES (1,'0001','admin','123456',1,'admin');
INSERT INTO Parameter (mFMemberNetType,mFHostID,DefaultStBm,BalanceInfo,BalanceMode,mFSysStyle,mFIsMain,mFHostNumber)
  VALUES (0,1,1,'21',0,0,1,'01');
INSERT INTO t_SystemUrl (FDataType,FUrl) VALUES
  (2,'http://127.0.0.1:8080/'),
  (8,'http://127.0.0.1:8080/interfaces/POSWebServiceVip.asmx'),
  (7,'http://127.0.0.1:8080/files/');
INSERT INTO Storage (stid,stbm,stmc,FCorpID,FAdvUrl,FAdvUrlFlag,FAdvUrlShop,FMallShopID) VALUES (1,'001','Store 1',1,'',0,'',0);
INSERT INTO AutoItemID (FName,FLastID) VALUES ('DownTimeStamp',0);
INSERT INTO t_DataExchange (FItemID,FTableName,FLastID,FLastTime) VALUES
  (1,'ProductK',0,0),(2,'ProductLb',0,0),(3,'handlers',0,0),(4,'ha_RestrictPos',0,0),(5,'Storage',0,0),
  (6,'Employee',0,0),(7,'y_AdjPriceDetail',0,0),(8,'y_AdjPointDetail',0,0),(9,'t_SalesPromotion',0,0),
  (10,'t_MemberDepositGive',0,0),(11,'ProductBrand',0,0),(12,'BaseShare',0,0),(13,'t_MemberTimeGive',0,0),
  (14,'t_MemberTime',0,0),(15,'t_MemberTimeGoods',0,0),(16,'GoodsGroup',0,0),(17,'MemberGroup',0,0),
  (18,'GoodsImg',0,0),(19,'t_SystemPara',0,0),(24,'t_RemoteDispose',0,0),(26,'t_MemberTimeTotal',0,0),
  (29,'MemberAmt',0,0),(99,'GoodLocaImg',0,0);
