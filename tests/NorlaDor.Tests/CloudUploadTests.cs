/*
 * Tests that the POS upload moves a closed shift's sales, refunds and deposit orders from the
 * local database to the cloud database, and marks each row it sends. Each test seeds local rows
 * with TestDb.Exec and server rows with c.Sql, then runs one PosDataExchange upload method. It
 * then reads the server with c.Value, which returns text, and the local side with Cloud.Local,
 * which returns numbers. The Sales script is shared: one closed shift with two receipts, their
 * lines and their payments. A second upload in each test checks two things: marked rows are not
 * sent again, and refused or failed rows are.
 */
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    public class CloudUploadTests
    {
        // a closed shift with two receipts (lines and payments), as the POS writes them
        const string Sales = @"insert into ProductK (FItemID, prmc, jhj) values (101, 'Water', 0.8);
            insert into Pr_PosClass (KInterID, ClassBillNo, CLczyID, FStockID, BeginTime, ClassDate, FBoxBeginAmount, FCorpID,
              FVIPSpareAmount, EndTime, FBoxEndAmount, FOffWorkFlag) values (1, 'C001', 1, 1, '2024-06-01 08:00:00', '2024-06-01', 100, 1, 0, '2024-06-01 20:00:00', 103, 1);
            insert into Pr_PosK (KInterID, PBillNo, PPOSTime, mClassID, mczyID, FCorpID, PStID, mVIP_ID, FQty, PAmount, PRealAmount)
              values (11, 'B011', '2024-06-01 09:00:00', 1, 1, 1, 1, 0, 2, 3, 3), (12, 'B012', '2024-06-01 10:00:00', 1, 1, 1, 1, 0, 1, 1.5, 1.5);
            insert into Pr_PosMx (MEntryID, MInterID, mFItemID, mFQty, mFPrice, mFAmount) values (1, 11, 101, 2, 1.5, 3), (2, 12, 101, 1, 1.5, 1.5);
            insert into Pr_PosPay (MInterID, POS_PayID, POS_PayJe, FPayAmount) values (11, 1, 3, 3), (12, 1, 1.5, 1.5);";

        /// <summary>
        /// Uploads shift, receipts and refunds, then empties the server tables and uploads again to
        /// prove the marks stop a resend.
        /// </summary>
        [Fact]
        public void UploadDataSendsShiftsReceiptsClosingAndRefundsOnce()
        {
            using (Cloud c = new Cloud())
            {
                // Two VIP_SpareJe rows share deposit order 7 with different statuses; the server
                // gets one refund row for them.
                TestDb.Exec(Sales + @"insert into VIP_SpareJe (KInterID, FBillOrderID, FStatus, FCurrentStateID) values (1, 7, 92, 0), (2, 7, 90, -5);");
                c.Sql("insert into t_MemberDepositOrder (FBillOrderID, FPosOrderNo, FCorpID, FStatus) values (7, 'W7', 1, 91)");
                new PosDataExchange().A_UpLoadData();

                // The shift is found by its local id 1 in FSubs_InterID, carrying the closing box
                // amount 103 and the off-work flag.
                Assert.Equal("1", c.Value("select FOffWorkFlag from t_PosClass where FSubs_InterID = 1 and FBoxEndAmt = 103"));
                Assert.Equal("2", c.Value("select count(*) from t_PosBill"));
                Assert.Equal("2", c.Value("select count(*) from t_PosBillEntry e join t_PosBill b on b.FInterID = e.FInterID where e.FGoodsID = 101"));
                Assert.Equal("2", c.Value("select count(*) from t_PosBillPay"));
                // A receipt left with K_UpBz 0 or no server id would be picked up again on the
                // next run, so neither may remain.
                Assert.Equal(0, Cloud.Local("select count(*) from Pr_PosK where K_UpBz = 0 or FHeaQ_InterID = 0"));
                Assert.Equal(1, Cloud.Local("select count(*) from Pr_PosClass where K_UpBz = 1 and FHeaQ_InterID > 0 and FHeaQ_OffWorkFlag = 1"));
                // Order 7 goes from status 91 to 99 on the server once its refund is sent.
                Assert.Equal("99", c.Value("select FStatus from t_MemberDepositOrder where FBillOrderID = 7"));
                Assert.Equal("1", c.Value("select count(*) from t_DepositRefund"));
                Assert.Equal(0, Cloud.Local("select count(*) from VIP_SpareJe where FStatus <> 99"));

                // With the server tables empty, any resend on the next call shows up as a nonzero
                // count.
                c.Sql("delete from t_PosClass; delete from t_PosBill; delete from t_DepositRefund");
                new PosDataExchange().A_UpLoadData();
                // The three counts are summed so a single zero covers shifts, receipts and
                // refunds.
                Assert.Equal("0", c.Value("select (select count(*) from t_PosClass) + (select count(*) from t_PosBill) + (select count(*) from t_DepositRefund)"));
            }
        }

        [Fact]
        public void AReceiptTheServerRefusesStaysUnmarkedAndIsRetried()
        {
            using (Cloud c = new Cloud())
            {
                TestDb.Exec(Sales);
                // The server parameter RefuseBill set to '1' makes it reject receipts while the
                // shift still goes through.
                c.Sql("update t_ServerPara set FValue = '1' where FName = 'RefuseBill'");
                new PosDataExchange().A_UpLoadDataBill();

                // The shift is marked uploaded even though none of its receipts were accepted.
                Assert.Equal(1, Cloud.Local("select K_UpBz from Pr_PosClass"));
                // Both receipts keep K_UpBz 0 with FUpLoadFlag 1, and the next call uploads rows
                // in this state.
                Assert.Equal(2, Cloud.Local("select count(*) from Pr_PosK where K_UpBz = 0 and FUpLoadFlag = 1"));
                Assert.Equal("0", c.Value("select count(*) from t_PosBill"));

                // With the refusal off, the same two receipts are accepted and marked on the next
                // call.
                c.Sql("update t_ServerPara set FValue = '0' where FName = 'RefuseBill'");
                new PosDataExchange().A_UpLoadDataBill();
                Assert.Equal(0, Cloud.Local("select count(*) from Pr_PosK where K_UpBz = 0"));
                Assert.Equal("2", c.Value("select count(*) from t_PosBill"));
            }
        }

        [Fact]
        public void DepositUploadSendsTimeDetailsAndOrdersThenTakesMemberAmounts()
        {
            using (Cloud c = new Cloud())
            {
                // One time-card total, entry 5, and two deposit orders: D1 with no time-card link,
                // D2 linked to entry 5 through FStEntryID.
                TestDb.Exec(@"update Parameter set mFMemberNetType = 1;
                    insert into VIP_UserInfo (VIP_InterID, FCorpID) values (1, 1);
                    insert into t_MemberTimeTotal (FEntryID, FCorpID, FStockID, FMemberID, FMemberTimeID, FDetailID, FStartDate, FEndDate, FQty)
                      values (5, 1, 1, 2, 1, 0, '2024-06-01 00:00:00', '2024-12-31 00:00:00', 10);
                    insert into t_MemberDepositOrder (FEntryID, FPosOrderNo, FCorpID, FStockID, FMemberID, FAmount, FDataType, FStatus, FBillOrderID, FStEntryID)
                      values (1, 'D1', 1, 1, 2, 50, 1, 92, 0, 0), (2, 'D2', 1, 1, 2, 30, 3, 82, 0, 5);");
                // Reloads SysVar so the changed mFMemberNetType is in effect before the upload
                // runs.
                SysClass.GetSysPara(null);
                new PosDataExchange().A_UpLoadDeposite();

                // The server's detail row for entry 5 and the local total end with the same
                // FDetailID.
                Assert.Equal(c.Value("select FDetailID from t_MemberTimeDetail where FEntryID = 5"), TestDb.Scalar("select FDetailID from t_MemberTimeTotal where FEntryID = 5").ToString());
                Assert.Equal("2", c.Value("select count(*) from t_MemberDepositOrder where FPosOrderNo in ('D1', 'D2')"));
                // Every local deposit order must come back marked uploaded and holding a server
                // order id.
                Assert.Equal(0, Cloud.Local("select count(*) from t_MemberDepositOrder where FUploadFlag = 0 or FHeaQ_OrderID = 0"));
                // The download half of the call writes one local time-card row for server entry 1.
                Assert.Equal(1, Cloud.Local("select count(*) from t_MemberTimeTotal where FHeaQ_EntryID = 1"));
                // 88.5 cannot be derived from the 50 and 30 deposits, so the member amount has to
                // come from the server.
                Assert.Equal(88.5m, System.Convert.ToDecimal(TestDb.Scalar("select FAmount from VIP_UserInfo where VIP_InterID = 1")));
                // The download point for item 29 moves to the newest FModifyTime read from the
                // server's t_MemberAmount.
                Assert.Equal(c.Value("select max(FModifyTime) from t_MemberAmount"), TestDb.Scalar("select FLastTime from t_DataExchange where FItemID = 29").ToString());

                // a time-card row that cannot be written keeps the download point, so it comes again
                TestDb.Exec("delete from t_MemberTimeTotal where FHeaQ_EntryID = 1; update t_DataExchange set FLastTime = 0 where FItemID = 26;"
                    + "create trigger busy before insert on t_MemberTimeTotal begin select raise(abort, 'busy'); end");
                new PosDataExchange().A_UpLoadDeposite();
                // The trigger aborts the insert, and the download point for item 26 stays at 0.
                Assert.Equal(0, Cloud.Local("select FLastTime from t_DataExchange where FItemID = 26"));
            }
        }
    }
}
