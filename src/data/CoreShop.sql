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
