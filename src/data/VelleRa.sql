-- ===================== configuration / bookkeeping =====================
CREATE TABLE t_SystemPara (            -- exactly 1 row; UPDATEs have no WHERE
  FDownBaseTime    INTEGER DEFAULT 5,  -- minutes
  FUpPosDataTime   INTEGER DEFAULT 5,
  FUpDepositTime   INTEGER DEFAULT 5,
  FDownFileTime    INTEGER DEFAULT 60,
  FCheckDate       VARCHAR(30) DEFAULT '', -- kept as text
  FMallShopType    INTEGER DEFAULT 0,
  FSynGoodsImgFlag INTEGER DEFAULT 0,
  FAI_Type         INTEGER DEFAULT 0,
  FPosVerUpgrade   INTEGER DEFAULT 0,
  FHostDate        VARCHAR(30) DEFAULT ''
);
CREATE TABLE handlers (
  haID      INTEGER PRIMARY KEY,       -- Int64(ConvertToInt) ← FItemID
  hazdm     VARCHAR(50),               -- String ← FNumber
  hamc      VARCHAR(100),              -- String ← FName
  password  VARCHAR(100),              -- String ← FPassword
  FCorpID   INTEGER,                   -- Int64 ← FCorpID (= iCorpID)
  uses_name VARCHAR(100)               -- String ← FUses_name
);
CREATE TABLE Parameter (               -- row 0 read, no check
  mFMemberNetType INTEGER DEFAULT 0,   -- = sMemberPoolType; 1 enables the member amount sync
  mFHostID        INTEGER DEFAULT 0,   -- sent as FHostID
  DefaultStBm     INTEGER DEFAULT 0,   -- = iStockID; should equal Storage.stid
  BalanceInfo     VARCHAR(10) DEFAULT '',
  BalanceMode     INTEGER DEFAULT 0,
  mFSysStyle      INTEGER DEFAULT 0,
  mFIsMain        INTEGER DEFAULT 0,
  mFHostNumber    VARCHAR(50) DEFAULT ''
);
CREATE TABLE t_SystemUrl (
  FDataType INTEGER PRIMARY KEY,       -- 2 main WS, 8 member WS, 7 image server
  FUrl      VARCHAR(255) DEFAULT ''
);
CREATE TABLE t_DataExchange (
  FItemID    INTEGER PRIMARY KEY,      -- = hDataType
  FTableName VARCHAR(50) DEFAULT '',   -- looked up: 'ProductLb', 'GoodLocaImg'
  FLastID    INTEGER DEFAULT 0,
  FLastTime  INTEGER DEFAULT 0,
  FDownTime  DATETIME
);
CREATE TABLE AutoItemID (
  FName   VARCHAR(50) PRIMARY KEY,
  FLastID INTEGER DEFAULT 0
);
CREATE TABLE t_WebServiceLog (
  FDateTime VARCHAR(30)
);
CREATE TABLE t_BS_ScaleInfo (
  FItemID       INTEGER PRIMARY KEY,
  FNumber       VARCHAR(50),           -- scale IP
  FTypeID       INTEGER DEFAULT 0,     -- 4 Dahua, 5 Teraoka, 6 Aclas, 7 none, 8 Dahua V6
  FAutoDownFlag INTEGER DEFAULT 0,     -- =1 filter
  FLastTime     INTEGER DEFAULT 0,     -- compared with product FLastTime
  FUnitID       INTEGER DEFAULT 4
);
-- ===================== master data (downloaded) =====================
CREATE TABLE ProductK (                -- values from the goods download unless noted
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
  prlbID        INTEGER,               -- Int64 ← FClassID; joins ProductLb.LB_ID
  Fcompagesflag INTEGER,               -- Int16 ← FPackFlag
  integral      DECIMAL(18,4),         -- Decimal ← FPoint
  isuse         INTEGER,               -- Int64 ← FDeleted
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
  FTimeStamp    INTEGER DEFAULT 0,     -- Int64
  FGoodsImg     VARCHAR(200) DEFAULT ''  -- [UPGRADE]
);
CREATE TABLE ProductLb (
  LB_ID         INTEGER PRIMARY KEY,   -- Int64 ← FItemID
  lb_zdm        VARCHAR(50),           -- String ← FNumber
  lb_mc         VARCHAR(100),          -- String ← FName
  ParentID      INTEGER,               -- Int64 ← FParentID
  lb_jb         INTEGER,               -- literal 1
  FDeleted      INTEGER DEFAULT 0,     -- Int32 ← FDeleted
  FCorpID       INTEGER,               -- Int64 = iCorpID
  FSourceCorpID INTEGER,               -- Int16 ← FCorpID
  FFreshType    SMALLINT DEFAULT 0,    -- [UPGRADE] Int16 ← FFreshType
  FModifyTime   BIGINT DEFAULT 0       -- [UPGRADE] Int64 ← FModifyTime
);
CREATE TABLE ProductBrand (
  FBrandID INTEGER PRIMARY KEY,        -- Int64 ← FItemID
  FNumber  VARCHAR(50),                -- String
  FName    VARCHAR(100),               -- String
  FCorpID  INTEGER,                    -- Int64 = iCorpID
  FDeleted INTEGER DEFAULT 0           -- Int16
);
CREATE TABLE Storage (
  stid        INTEGER PRIMARY KEY,     -- Int64 ← FItemID
  stbm        VARCHAR(50),             -- String ← FNumber
  stmc        VARCHAR(100),            -- String ← FName
  FCorpID     INTEGER,                 -- Int64 = iCorpID
  FAdvUrl     VARCHAR(255) DEFAULT '', -- String
  FAdvUrlFlag INTEGER DEFAULT 0,       -- Int16
  FAdvUrlShop VARCHAR(255) DEFAULT '', -- String
  FMallShopID INTEGER DEFAULT 0        -- Int16; compared with "1"
);
CREATE TABLE Employee (
  EmID      INTEGER PRIMARY KEY,       -- Int64 ← FItemID
  emzdm     VARCHAR(50),               -- String ← FNumber
  emmc      VARCHAR(100),              -- String ← FName
  FCorpID   INTEGER,                   -- Int64 = iCorpID
  FDeleted  INTEGER DEFAULT 0,         -- Int16
  emtelepho VARCHAR(50),               -- String ← FTelephone
  FState    INTEGER DEFAULT 0          -- Int16
);
CREATE TABLE ha_RestrictPos (          -- BIT = DbType.Boolean (stored 0/1)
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
CREATE TABLE y_AdjPriceDetail (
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
CREATE TABLE y_AdjPointDetail (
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
CREATE TABLE t_SalesPromotion (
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
CREATE TABLE t_MemberDepositGive (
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
CREATE TABLE t_MemberTime (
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
CREATE TABLE t_MemberTimeGive (
  FEntryID      INTEGER PRIMARY KEY,   -- Int64
  FMemberTimeID INTEGER,               -- Int64
  FPosAmtMin    DECIMAL(18,4),         -- Decimal
  FPosAmtMax    DECIMAL(18,4),         -- Decimal
  FGiveAmount   DECIMAL(18,4),         -- Decimal
  FDeleted      INTEGER DEFAULT 0,     -- Int16 (forced 0 when FState=1)
  FCorpID       INTEGER,               -- Int64 = iCorpID
  FSourceCorpID INTEGER                -- Int16 ← FCorpID
);
CREATE TABLE t_MemberTimeGoods (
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
CREATE TABLE t_MemberTimeTotal (
  FEntryID      INTEGER PRIMARY KEY AUTOINCREMENT,
  FCorpID       INTEGER,               -- Int64
  FStockID      INTEGER,               -- Int64
  FGoodsID      INTEGER,               -- Int64
  FMemberID     INTEGER,               -- Int64
  FMemberTimeID INTEGER,               -- Int64
  FDetailID     INTEGER DEFAULT 0,     -- Int64; =0 means "no server detail yet"
  FStartDate    DATETIME,              -- DateTime
  FEndDate      DATETIME,              -- DateTime
  FQty          DECIMAL(18,4),         -- Decimal
  FPrice        DECIMAL(18,4),         -- Decimal
  FHeaQ_EntryID INTEGER DEFAULT 0      -- Int64 ← server FEntryID
);
CREATE TABLE VIP_UserInfo (
  VIP_InterID   INTEGER PRIMARY KEY,   -- join Pr_PosK.mVIP_ID
  Email         VARCHAR(100),          -- sent as FMemberNumber
  FCorpID       INTEGER,
  FSourceCorpID INTEGER,
  FAmount       DECIMAL(18,2) DEFAULT 0, -- member balance (id 29)
  FPoint        DECIMAL(18,2) DEFAULT 0  -- member points (id 29)
);
CREATE TABLE VIP_Group (
  FItemID       INTEGER PRIMARY KEY,   -- placeholder key, not referenced
  FSourceCorpID INTEGER,
  FConsumeRatio DECIMAL(12, 2)         -- [UPGRADE]
);
CREATE TABLE y_Mall_Master (
  FItemID    INTEGER PRIMARY KEY,      -- placeholder key, not referenced
  FCheckFlag SMALLINT DEFAULT 0        -- [UPGRADE]
);
-- ============ POS transactions (written by the VelleRa front end, uploaded here) ============
-- Only the columns this program references. The POS program probably needs more.
CREATE TABLE Pr_PosClass (
  KInterID          INTEGER PRIMARY KEY,
  ClassBillNo       VARCHAR(50),
  CLczyID           INTEGER,
  FStockID          INTEGER,
  BeginTime         DATETIME,
  ClassDate         DATETIME,
  FBoxBeginAmount   DECIMAL(18,4),
  FCorpID           INTEGER,
  K_UpBz            INTEGER DEFAULT 0, -- 0 pending, 1 uploaded (also spelled k_Upbz)
  FHeaQ_InterID     INTEGER DEFAULT 0, -- server id
  FVIPSpareAmount   DECIMAL(18,4),
  FDepositFlag      INTEGER DEFAULT 0,
  EndTime           DATETIME,
  FBoxEndAmount     DECIMAL(18,4),
  FOffWorkFlag      INTEGER DEFAULT 0,
  FHeaQ_OffWorkFlag INTEGER DEFAULT 0
);
CREATE TABLE Pr_PosK (
  KInterID      INTEGER PRIMARY KEY,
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
CREATE TABLE Pr_PosMx (                -- also spelled pr_PosMx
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
CREATE TABLE Pr_PosPay (               -- no key referenced (rowid)
  MInterID         INTEGER,
  POS_PayID        INTEGER,
  POS_PayJe        DECIMAL(18,4),
  FPayAmount       DECIMAL(18,4),
  FMemberDepositID INTEGER,
  FCouSendID       INTEGER,
  FIntegralConvert DECIMAL(18,4),
  mFBillOrderNo    VARCHAR(50)         -- [UPGRADE]
);
CREATE TABLE VIP_SpareJe (
  KInterID        INTEGER PRIMARY KEY,
  FEntryID        INTEGER,
  FBillNo         VARCHAR(50),
  FBillOrderID    INTEGER,
  mVIPID          INTEGER,
  mHandlersID     INTEGER,
  FStockID        INTEGER,
  FPayTypeID      INTEGER,
  mActualAmount   DECIMAL(18,4),
  mVIPSpareJe     DECIMAL(18,4),
  mSpace          VARCHAR(255),
  mDataType       INTEGER,             -- 1 WeChat, 3 Alipay (also spelled mDatatype)
  mDate           DATETIME,
  FStatus         INTEGER DEFAULT 0,   -- 82/92 paid, 90 pending undo, 98/99 final
  FCurrentStateID INTEGER DEFAULT 0,   -- -5 with FStatus 90 means "undo"
  FSourceInterID  INTEGER DEFAULT 0
);
CREATE TABLE t_MemberDepositOrder (
  FEntryID      INTEGER PRIMARY KEY,
  FPosOrderNo   VARCHAR(50),           -- UPDATE key (text)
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
  FHeaQ_OrderID INTEGER DEFAULT 0      -- 0 = not acknowledged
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
