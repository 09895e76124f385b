-- Restaurant POS database (data/CoreShop.db). Tables are created when missing.

-- Print tasks: one row per ticket line queued for a printer.
CREATE TABLE IF NOT EXISTS corecmsprinttaskdetail (
    id              INTEGER PRIMARY KEY,
    batchId         INTEGER NOT NULL DEFAULT 0,
    printSchemeId   INTEGER NOT NULL DEFAULT 0,
    printschemeName TEXT,
    billtypeId      INTEGER NOT NULL DEFAULT 0,
    printStatus     INTEGER NOT NULL DEFAULT 0,
    number          TEXT,
    name            TEXT,
    specName        TEXT,
    deskName        TEXT,
    orderNo         TEXT,
    orderNumber     TEXT,
    createTime      DATETIME NOT NULL,
    updataTime      DATETIME
);

-- waiter app
-- Menu: categories, foods, their specs, package contents, tasks (口味/做法) and add-ons (加料).
CREATE TABLE IF NOT EXISTS corecmsfoodcategory (id INTEGER PRIMARY KEY, name TEXT, sort INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfood (id INTEGER PRIMARY KEY, foodTypeId INTEGER NOT NULL DEFAULT 0, name TEXT, code TEXT,
    price DECIMAL NOT NULL DEFAULT 0, unit TEXT, isPack BOOLEAN NOT NULL DEFAULT 0, isDelete BOOLEAN NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodspec (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL, name TEXT, price DECIMAL NOT NULL DEFAULT 0,
    isDelete BOOLEAN NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodpackdetail (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL, detailFoodId INTEGER NOT NULL,
    quantity DECIMAL NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS corecmsfoodtask (id INTEGER PRIMARY KEY, name TEXT, price DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfooddetailtask (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL, taskId INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS corecmsfoodfeed (id INTEGER PRIMARY KEY, name TEXT, price DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfooddetailfeed (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL, feedId INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS corecmsfoodtag (id INTEGER PRIMARY KEY, type INTEGER NOT NULL DEFAULT 0, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsdiscountrules (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL, price DECIMAL NOT NULL DEFAULT 0,
    isEnable BOOLEAN NOT NULL DEFAULT 1);
-- Tables, their categories and state (status 1 = in use).
CREATE TABLE IF NOT EXISTS corecmsfooddeskcategory (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsfooddesk (id INTEGER PRIMARY KEY, categoryId INTEGER NOT NULL DEFAULT 0, name TEXT, seats INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfooddesktag (deskId INTEGER PRIMARY KEY, status INTEGER NOT NULL DEFAULT 0, orderCount INTEGER NOT NULL DEFAULT 0,
    person INTEGER NOT NULL DEFAULT 0, updateTime DATETIME);
-- Open orders: the header per table (number = shared-table number), its lines, their tasks, add-ons and tags.
CREATE TABLE IF NOT EXISTS corecmsfoodorderingmaster (orderId INTEGER PRIMARY KEY, storeId INTEGER NOT NULL DEFAULT 0, deskId INTEGER NOT NULL,
    number TEXT, person INTEGER NOT NULL DEFAULT 0, orderNo TEXT, userId INTEGER NOT NULL DEFAULT 0, sysUserId INTEGER NOT NULL DEFAULT 0,
    status INTEGER NOT NULL DEFAULT 0, isSpell BOOLEAN NOT NULL DEFAULT 0, sumAllAmount DECIMAL NOT NULL DEFAULT 0,
    sumReduceAmount DECIMAL NOT NULL DEFAULT 0, sumRealAmount DECIMAL NOT NULL DEFAULT 0, sumFeedAmount DECIMAL NOT NULL DEFAULT 0,
    sumTaskAmount DECIMAL NOT NULL DEFAULT 0, sumPresentAmount DECIMAL NOT NULL DEFAULT 0, createTime DATETIME);
CREATE TABLE IF NOT EXISTS corecmsfoodordering (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, batchId INTEGER NOT NULL DEFAULT 0,
    sourceId INTEGER NOT NULL DEFAULT 0, foodId INTEGER NOT NULL DEFAULT 0, foodPackId INTEGER NOT NULL DEFAULT 0, foodPackName TEXT,
    specId INTEGER NOT NULL DEFAULT 0, specName TEXT, name TEXT, itemType INTEGER NOT NULL DEFAULT 0, callType INTEGER NOT NULL DEFAULT 0,
    dataType INTEGER NOT NULL DEFAULT 1, sourcePrice DECIMAL NOT NULL DEFAULT 0, realPrice DECIMAL NOT NULL DEFAULT 0,
    quantity DECIMAL NOT NULL DEFAULT 0, realAmount DECIMAL NOT NULL DEFAULT 0, feedAmount DECIMAL NOT NULL DEFAULT 0,
    taskAmount DECIMAL NOT NULL DEFAULT 0, allAmount DECIMAL NOT NULL DEFAULT 0, parcel TEXT, isPrint BOOLEAN NOT NULL DEFAULT 0,
    remark TEXT, sysUserId INTEGER NOT NULL DEFAULT 0, createTime DATETIME);
CREATE TABLE IF NOT EXISTS corecmsfoodorderingtask (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, detailId INTEGER NOT NULL,
    taskId INTEGER NOT NULL, name TEXT, price DECIMAL NOT NULL DEFAULT 0, quantity DECIMAL NOT NULL DEFAULT 1, amount DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodorderingfeed (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, detailId INTEGER NOT NULL,
    feedId INTEGER NOT NULL, name TEXT, price DECIMAL NOT NULL DEFAULT 0, quantity DECIMAL NOT NULL DEFAULT 1, amount DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodorderingtag (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, tagId INTEGER NOT NULL DEFAULT 0, name TEXT);
-- Member grades, grade prices per spec, point log.
CREATE TABLE IF NOT EXISTS corecmsusergrade (id INTEGER PRIMARY KEY, name TEXT, discountType INTEGER NOT NULL DEFAULT 0,
    discountValue DECIMAL NOT NULL DEFAULT 100);
CREATE TABLE IF NOT EXISTS corecmsfoodgradeprice (id INTEGER PRIMARY KEY, specId INTEGER NOT NULL,
    price DECIMAL NOT NULL DEFAULT 0, isDelete BOOLEAN NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsuserpoint (id INTEGER PRIMARY KEY, userId INTEGER NOT NULL, orderId INTEGER NOT NULL DEFAULT 0,
    type INTEGER NOT NULL DEFAULT 0, num INTEGER NOT NULL DEFAULT 0, balance INTEGER NOT NULL DEFAULT 0, remarks TEXT, createTime DATETIME);
-- Print schemes (printSchemeId) with their bill types and templates.
CREATE TABLE IF NOT EXISTS corecmsprintschemedetail (id INTEGER PRIMARY KEY, printSchemeId INTEGER NOT NULL, printschemeName TEXT,
    billtypeId INTEGER NOT NULL, selectedFlag BOOLEAN NOT NULL DEFAULT 1, templateId INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsprintbilltemplate (id INTEGER PRIMARY KEY, billtypeId INTEGER NOT NULL DEFAULT 0, name TEXT, content TEXT);
-- Number series (row 7 holds the current shift), waiters' printer choices, the POS settings.
CREATE TABLE IF NOT EXISTS corecmsnumberdetail (id INTEGER PRIMARY KEY, classId INTEGER NOT NULL DEFAULT 0, prefix TEXT,
    number INTEGER NOT NULL DEFAULT 0, numberDate TEXT);
CREATE TABLE IF NOT EXISTS corecmssystemappset (sysUserId INTEGER PRIMARY KEY, orderingPrtId INTEGER NOT NULL DEFAULT 0,
    prePayPrtId INTEGER NOT NULL DEFAULT 0, settlementPrtId INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmssystemsetup (id INTEGER PRIMARY KEY, downBaseTimes INTEGER NOT NULL DEFAULT 60,
    uploadTimes INTEGER NOT NULL DEFAULT 60, adminApiUrl TEXT, corehubUrl TEXT, sumAmountDecimal INTEGER NOT NULL DEFAULT 2,
    orderPlaySound INTEGER NOT NULL DEFAULT 0);
-- waiter app: settled orders, their lines and payments, shifts, members, system users
CREATE TABLE IF NOT EXISTS corecmsfoodordermaster (orderId INTEGER PRIMARY KEY, orderNo TEXT, storeId INTEGER NOT NULL DEFAULT 0,
    deskId INTEGER NOT NULL DEFAULT 0, deskName TEXT, person INTEGER NOT NULL DEFAULT 0, userId INTEGER NOT NULL DEFAULT 0,
    userPoint INTEGER NOT NULL DEFAULT 0, sysUserId INTEGER NOT NULL DEFAULT 0, classId INTEGER NOT NULL DEFAULT 0,
    sourceType INTEGER NOT NULL DEFAULT 0, status INTEGER NOT NULL DEFAULT 0, takeOutStatus INTEGER NOT NULL DEFAULT 0,
    isUpload BOOLEAN NOT NULL DEFAULT 0, isPrint BOOLEAN, sumAllAmount DECIMAL NOT NULL DEFAULT 0, sumReduceAmount DECIMAL NOT NULL DEFAULT 0,
    sumRealAmount DECIMAL NOT NULL DEFAULT 0, sumFeedAmount DECIMAL NOT NULL DEFAULT 0, sumTaskAmount DECIMAL NOT NULL DEFAULT 0,
    sumPresentAmount DECIMAL NOT NULL DEFAULT 0, payAmount DECIMAL NOT NULL DEFAULT 0, modifyTime INTEGER NOT NULL DEFAULT 0, createTime DATETIME);
CREATE TABLE IF NOT EXISTS corecmsfoodorderdetail (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, foodId INTEGER NOT NULL DEFAULT 0,
    specId INTEGER NOT NULL DEFAULT 0, name TEXT, specName TEXT, itemType INTEGER NOT NULL DEFAULT 0, dataType INTEGER NOT NULL DEFAULT 1,
    sourcePrice DECIMAL NOT NULL DEFAULT 0, realPrice DECIMAL NOT NULL DEFAULT 0, quantity DECIMAL NOT NULL DEFAULT 0,
    realAmount DECIMAL NOT NULL DEFAULT 0, feedAmount DECIMAL NOT NULL DEFAULT 0, taskAmount DECIMAL NOT NULL DEFAULT 0,
    allAmount DECIMAL NOT NULL DEFAULT 0, parcel TEXT, remark TEXT);
CREATE TABLE IF NOT EXISTS corecmsfoodorderpayment (id INTEGER PRIMARY KEY, orderId INTEGER NOT NULL, paymentCode TEXT, paymentName TEXT,
    amount DECIMAL NOT NULL DEFAULT 0, createTime DATETIME);
CREATE TABLE IF NOT EXISTS corecmsfoodorderclass (id INTEGER PRIMARY KEY, classOff BOOLEAN, isUpload BOOLEAN NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsuser (id INTEGER PRIMARY KEY, nickName TEXT, mobile TEXT, grade INTEGER NOT NULL DEFAULT 0,
    balance DECIMAL NOT NULL DEFAULT 0, point INTEGER NOT NULL DEFAULT 0, giftBalance DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS sysuser (id INTEGER PRIMARY KEY, userName TEXT, passWord TEXT, storeId INTEGER NOT NULL DEFAULT 0,
    corpId INTEGER NOT NULL DEFAULT 0, channel INTEGER NOT NULL DEFAULT 0, ccessToken TEXT, corehubUrl TEXT, loginTime DATETIME);

-- data monitor
-- The store and its sync progress (content = JSON of the timestamps per data set); the other
-- data sets downloaded from the admin back end (the ones not above).
CREATE TABLE IF NOT EXISTS corecmsstore (id INTEGER PRIMARY KEY, storeName TEXT, corpId INTEGER NOT NULL DEFAULT 0,
    syncFlag BOOLEAN NOT NULL DEFAULT 0, syncUrl TEXT);
CREATE TABLE IF NOT EXISTS corecmsexchange (storeId INTEGER PRIMARY KEY, content TEXT, foodOrderId INTEGER, foodOrderTime INTEGER);
CREATE TABLE IF NOT EXISTS corecmsfoodsoldout (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL DEFAULT 0, quantity DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodfeedcategory (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsfoodtaskcategory (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsfoodpack (id INTEGER PRIMARY KEY, foodId INTEGER NOT NULL DEFAULT 0, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsusercategory (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsuserdepositrules (id INTEGER PRIMARY KEY, name TEXT, depositAmount DECIMAL NOT NULL DEFAULT 0,
    giftAmount DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS sysrole (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsfooddeskfee (id INTEGER PRIMARY KEY, deskCategoryId INTEGER NOT NULL DEFAULT 0, name TEXT,
    amount DECIMAL NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsscreen (id INTEGER PRIMARY KEY, name TEXT, imageUrl TEXT);
CREATE TABLE IF NOT EXISTS corecmsdepartment (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsuserintegralrules (id INTEGER PRIMARY KEY, name TEXT, amount DECIMAL NOT NULL DEFAULT 0,
    point INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS corecmsfoodgroup (id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE IF NOT EXISTS corecmsfooddetailgroup (id INTEGER PRIMARY KEY, groupId INTEGER NOT NULL DEFAULT 0, foodId INTEGER NOT NULL DEFAULT 0);
-- Seed: this POS syncs store 1 with the admin back end stand-in on 127.0.0.1:8090 (hub on the
-- same port = channel); user admin (password 123456) logged in last.
INSERT OR IGNORE INTO corecmssystemsetup (id, downBaseTimes, uploadTimes, adminApiUrl, corehubUrl) VALUES (1, 60, 30, 'http://127.0.0.1:8090', 'http://127.0.0.1');
INSERT OR IGNORE INTO sysuser (id, userName, passWord, storeId, corpId, channel, loginTime) VALUES (1, 'admin', 'eqyt9+2EYs6ZlLc48NLhNA==', 1, 0, 8090, '2024-01-01 08:00:00');
INSERT OR IGNORE INTO corecmsstore (id, storeName, syncFlag, syncUrl) VALUES (1, '一号店', 1, 'http://127.0.0.1:8090/Platform/ReceiveOrders');
INSERT OR IGNORE INTO corecmsexchange (storeId) VALUES (1);
