/*
 * Brings the local SQLite schema forward in place. DataBaseUpgrade probes for a row or column and
 * runs its insert, ALTER and backfill statements only when the probe reports it missing, so a
 * later run skips steps already applied. Steps run top to bottom, and the first exception skips
 * all later steps.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;

namespace NorlaDor
{
    class SysAutoUpdate
    {
        /// <summary>
        /// Any returned row means present. A query error is read as absent, which makes the caller
        /// attempt its insert.
        /// </summary>
        private bool checkDataRowExists(string msql)
        {
            bool bRet = false;
            try
            {
                DataTable dt = DataHelperLocal.GetDataTable(msql);
                if (dt.Rows.Count > 0) bRet = true;
            }
            catch { }
            return bRet;
        }


        /// <summary>
        /// Selecting with 1 = 0 returns no rows but still fills the column list, so Contains checks
        /// the schema. The table name is placed directly into the SQL text. A missing table throws
        /// and reads as absent; the following ALTER then fails and ends the upgrade.
        /// </summary>
        private bool checkColumnExists(string tableName, string columnName)
        {
            bool bRet = false;
            try
            {
                string sql = string.Format("select * from {0} where 1 = 0", tableName);
                DataTable dt = DataHelperLocal.GetDataTable(sql);
                bRet = dt.Columns.Contains(columnName);
            }
            catch { }
            return bRet;
        }

        public bool DataBaseUpgrade()
        {
            try
            {
                string sql;

                #region AutoItemID表
                // Seeds the DownTimeStamp counter at 0 only when no such row exists, so repeated
                // runs do not insert it again.
                if (!checkDataRowExists("select * from AutoItemID where FName='DownTimeStamp'"))
                {
                    sql = @"Insert into AutoItemID(FName,FLastID) 
                            values('DownTimeStamp',0)";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region ProductK表
                if (!checkColumnExists("ProductK", "FGoodsImg"))
                {
                    sql = "ALTER TABLE ProductK ADD COLUMN FGoodsImg VARCHAR(200);";
                    DataHelperLocal.ExecuteSQL(sql);

                    // Backfilling '' gives existing products an empty image name instead of NULL.
                    sql = "Update ProductK Set FGoodsImg = ''";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region y_Mall_Master表
                if (!checkColumnExists("y_Mall_Master", "FCheckFlag"))
                {
                    sql = "ALTER TABLE y_Mall_Master ADD COLUMN FCheckFlag SMALLINT;";
                    DataHelperLocal.ExecuteSQL(sql);

                    sql = "Update y_Mall_Master Set FCheckFlag = 0";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加ProductLb.FFreshType
                if (!checkColumnExists("ProductLb", "FFreshType"))
                {
                    sql = "ALTER TABLE ProductLb ADD COLUMN FFreshType SMALLINT;";
                    DataHelperLocal.ExecuteSQL(sql);

                    sql = "Update ProductLb Set FFreshType = 0";
                    DataHelperLocal.ExecuteSQL(sql);

                    //重新下载产品类别
                    sql = "Update t_DataExchange set FLastID = 0,FLastTime=0 where FTableName = 'ProductLb'";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加表字段
                if (!checkColumnExists("t_SalesPromotion", "FSendCouponQty"))
                {
                    sql = "ALTER TABLE t_SalesPromotion ADD COLUMN FSendCouponQty INTEGER;";
                    DataHelperLocal.ExecuteSQL(sql);

                    // Existing promotions get 1 here, not 0 as in the other backfills.
                    sql = "Update t_SalesPromotion Set FSendCouponQty = 1";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加表字段：Pr_PosPay-FBillOrderNo
                // The probe and the ALTER both use mFBillOrderNo. No backfill follows, so existing
                // rows hold NULL, as they also do for FDateDays and FConsumeRatio below.
                if (!checkColumnExists("Pr_PosPay", "mFBillOrderNo"))
                {
                    sql = "ALTER TABLE Pr_PosPay ADD COLUMN mFBillOrderNo VARCHAR(50);";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加表字段：FModifyTime
                if (!checkColumnExists("ProductLb", "FModifyTime"))
                {
                    sql = "ALTER TABLE ProductLb ADD COLUMN FModifyTime BIGINT;";
                    DataHelperLocal.ExecuteSQL(sql);

                    sql = "Update ProductLb Set FModifyTime = 0";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加表字段：FDateDays
                if (!checkColumnExists("t_SalesPromotion", "FDateDays"))
                {
                    sql = "ALTER TABLE t_SalesPromotion ADD COLUMN FDateDays VARCHAR(100);";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

                #region 增加表字段：FConsumeRatio
                if (!checkColumnExists("VIP_Group", "FConsumeRatio"))
                {
                    sql = "ALTER TABLE VIP_Group ADD COLUMN FConsumeRatio DECIMAL(12, 2);";
                    DataHelperLocal.ExecuteSQL(sql);
                }
                #endregion

            }
            catch (Exception ex)
            { }
            // Returns true even when a step threw and later steps were skipped.
            return true;
        }
    }
}
