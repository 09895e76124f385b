/*
 * Runs a one-second System.Timers.Timer that downloads master data from the admin API into local
 * tables, uploads sales orders not yet sent, and, when the store enables it, forwards orders
 * already sent to a store-configured sync URL. Timer_Elapsed counts ticks and decides which tasks
 * a pass runs. A_SynData gets exchange timestamps through GetCorecmsExchange and then calls thirty
 * download steps in a fixed order. A_UpLoadData and A_UpLoadInterface each gather master, detail,
 * class and payment rows, send them as one JSON body, and mark the rows on success. Each task
 * holds its own mutex from AppConstVars, state is shared through AppConstVars (sysUser, sysStore,
 * exchange), and all progress goes to rtxDataLog through DataExc_SetLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Timers;
using System.Windows.Forms;
using CoreShop.Model;
using Newtonsoft.Json;
using CoreShop.Model.UI;
using NorlaDor;
using CoreShop.Library;
using CoreShop.Model.FromBody;
using SqlSugar;
using CoreShop.Services;
using CoreShop.Model.Utils;
using CoreShop.Model.FromBody.FPosUserPost;

namespace NorlaDor
{
    public partial class fpgDataMonitor : Sunny.UI.UIPage
    {
        /// <summary>
        /// Each page has its own timer, released when the page is disposed.
        /// </summary>
        private System.Timers.Timer timer_data;
        /// <summary>
        /// Tick counter that goes up by one per pass and drops back to 0 once it exceeds both
        /// downBaseTimes and uploadTimes. For example, with 60 and 30, ticks 30 and 60 upload, tick
        /// 60 also downloads, and tick 61 resets the count, so the cycle repeats every 61 passes.
        /// </summary>
        private int iTime_data = 0;
        /// <summary>
        /// Set by the sync button and consumed by exactly one pass, which forces both the download
        /// and the upload to run.
        /// </summary>
        private bool isManualRun = false;
        /// <summary>
        /// The timer starts in the constructor, so syncing begins as soon as the page is built. The
        /// designer starts the page with the sync button disabled and the stop button enabled,
        /// which matches a running timer.
        /// </summary>
        public fpgDataMonitor()
        {
            InitializeComponent();
            timer_data = new System.Timers.Timer();
            timer_data.Interval = 1000;
            timer_data.Elapsed += Timer_Elapsed;
            // The first Elapsed fires about one second after this line, on a thread-pool thread
            // rather than the UI thread.
            timer_data.Enabled = true;
        }
        /// <summary>
        /// 数据同步处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Within one pass the order is fixed: download, then sales upload, then third-party
            // forwarding. An upload that shares a pass with a download therefore runs after it.
            // Each task catches its own errors, so this catch only sees what escapes them, such as
            // the modulo on a zero setting.
            try
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread. Disabling it for the
                // whole pass keeps a slow download or upload from overlapping the next tick. The
                // finally block turns it back on unless the pass was stopped.
                timer_data.Enabled = false;
                // A tick means one completed pass. Because the timer stays off while a pass runs,
                // a long pass stretches the real time between counts beyond one second.
                iTime_data += 1;
                // One tick is one second. With downBaseTimes = 60, the download runs on ticks 60,
                // 120 and so on. If either setting is 0, the modulo throws DivideByZeroException
                // and the catch below only logs it. A manual start (isManualRun) runs the download
                // and the upload regardless of the count.
                if ((iTime_data % AppConstVars.systemsetup.downBaseTimes == 0) || isManualRun)
                {
                    // When the exchange lookup fails, A_SynData returns early, but the upload
                    // below still runs in the same pass.
                    A_SynData();
                    
                }
                // The upload follows the same rule as the download: it runs on multiples of
                // uploadTimes or on a manual run.
                if ((iTime_data % AppConstVars.systemsetup.uploadTimes == 0) || isManualRun)
                {   
                    A_UpLoadData();
                    // In this file, AppConstVars.sysStore is assigned only inside A_SynData.
                    // Forwarding runs only after a store row is loaded with syncFlag on and a
                    // non-empty syncUrl.
                    if (AppConstVars.sysStore != null && AppConstVars.sysStore.syncFlag && !string.IsNullOrEmpty(AppConstVars.sysStore.syncUrl))
                        A_UpLoadInterface();
                }
                // The reset waits until the counter is past both periods, so each multiple up to
                // the larger period is reached once per cycle.
                if (iTime_data > AppConstVars.systemsetup.downBaseTimes && iTime_data > AppConstVars.systemsetup.uploadTimes)
                {
                    iTime_data = 0;
                }
            }
            catch (Exception ex)
            {
                // The error is logged, and the finally block still decides whether the timer keeps
                // running.
                DataExc_SetLog(DateTime.Now.ToString() + "  数据同步出错：" + ex.Message + "\r\n");
            }
            finally
            {
                // A manual request covers exactly one pass, even when that pass fails. The timer
                // goes on only while the stop button is live and the page is not disposed.
                isManualRun = false;
                timer_data.Enabled = !IsDisposed && btnStockDataEx.Enabled;
            }
        }
        /// <summary>
        /// 上传销售数据
        /// </summary>
        public void A_UpLoadData()
        {
            // Locks mut_UpLoad and selects orders whose isUpload flag is false. It adds their
            // details and payments, plus every row that QueryUpdataOrderClass returns, and posts
            // all of it in one body with the user's access token. Every return after WaitOne
            // passes through finally, so the mutex is always released.
            try
            {
                DataExc_SetLog(DateTime.Now.ToString() + "  开始启动定时上传任务\r\n");
                // WaitOne has no timeout, so this pass blocks until any other holder of mut_UpLoad
                // releases it.
                AppConstVars.mut_UpLoad.WaitOne();
                // Reloads the system parameters once when no user is loaded. A second null means
                // the upload is abandoned for this pass.
                if (AppConstVars.sysUser == null) SysClass.GetSysPara();
                if (AppConstVars.sysUser == null)
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "  未获取登录用户信息，上传失败\r\n");
                    return;
                }
                // Only the master row's isUpload flag filters the rows. The other lambda
                // parameters exist only for the join that QueryUpdataMaster performs.
                Expression<Func<corecmsfoodordermaster, corecmsuser, corecmsfooddesk, corecmsfooddeskcategory, sysuser, bool>> where = (a, u, d, c, su) => a.isUpload == false;
                corecmsfoodordermasterServices orderServices = new corecmsfoodordermasterServices();
                var datas = orderServices.QueryUpdataMaster(AppConstVars.sysUser, where);
                if (datas == null || datas.Count == 0)
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "  没有可上传的销售数据\r\n");
                    return;
                }
                // The same id list is used to fetch the child rows and, on success, to mark the
                // masters. Orders created while the request is in flight are therefore not marked,
                // and they go out on a later pass.
                var orderIds = datas.Select(p => p.orderId).ToList();
                var details = new corecmsfoodorderdetailServices().QueryUpdataDetail(orderIds, AppConstVars.sysUser);
                // This query takes no order ids. Its ids are captured in classIds so that exactly
                // the class rows sent are marked afterwards.
                var orderClass = new corecmsfoodorderclassServices().QueryUpdataOrderClass();
                var orderPayments = new corecmsfoodorderpaymentServices().QueryOrderpayments(orderIds, AppConstVars.sysUser);
                var classIds = orderClass.Select(p => p.id).ToList();

                string url = AppConstVars.systemsetup.adminApiUrl + "/Api/corecmsfoodsalemaster/ReceiveDataList";
                var json = new
                {
                    detailDatas = details,
                    masterDatas = datas,
                    orderClass = orderClass,
                    orderPayment = orderPayments
                };
                string data = JsonConvert.SerializeObject(json);
                string result = HttpUtil.httpPost2(url, data, AppConstVars.sysUser.ccessToken);

                // A response that parses to null returns without marking anything, so the same
                // orders are sent again on the next upload pass.
                AdminUiCallBack callback = JsonConvert.DeserializeObject<AdminUiCallBack>(result);
                if (callback == null) return;
                // A code of 200 is treated as an expired token rather than success. The user logs
                // in again with the decrypted stored password, and because no rows are marked, the
                // next pass resends them with the new token.
                if (callback.code == 200)
                {
                    var password = Security.Decrypt(AppConstVars.sysUser.passWord);
                    SetUserLogin(AppConstVars.sysUser.userName, password);//多端下单冲突处理
                }
                else if (callback.code == 0)
                {
                    // Code 0 means success: the sent masters and class rows get isUpload = true,
                    // and the member balances returned in otherData are written locally.
                    orderServices.UpdateAsync(a => new corecmsfoodordermaster() { isUpload = true }, a => orderIds.Contains(a.orderId));
                    new corecmsfoodorderclassServices().UpdateAsync(a => new corecmsfoodorderclass() { isUpload = true }, a => classIds.Contains(a.id));
                    SetMemberResult(callback.otherData);
                    DataExc_SetLog(DateTime.Now.ToString() + "销售数据上传完成\r\n");
                }
                else
                {
                    // Any other code logs the raw response and leaves the rows unmarked for a
                    // retry.
                    DataExc_SetLog(DateTime.Now.ToString() + "销售数据上传出错" + result + "\r\n");
                }

            }
            catch (Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + "销售数据上传出错：" + ex.Message + "\r\n");
            }
            finally
            {
                AppConstVars.mut_UpLoad.ReleaseMutex();
            }
        }
        /// <summary>
        /// 接口的数据上送
        /// </summary>
        public void A_UpLoadInterface()
        {
            // This is the second stage for an order. It takes orders that A_UpLoadData has already
            // marked uploaded and whose status is not 同步到平台, encrypts the JSON body with
            // Encry.Encrypt, and posts it to the store's syncUrl without the access token. Success
            // sets the status, so each order is forwarded once.
            try
            {
                DataExc_SetLog(DateTime.Now.ToString() + "  开始启动接口上传任务\r\n");
                AppConstVars.mut_Interface.WaitOne();
                // Orders still waiting on the first-stage upload are excluded by isUpload == true,
                // and orders already forwarded are excluded by their status.
                Expression<Func<corecmsfoodordermaster, corecmsuser, corecmsfooddesk, corecmsfooddeskcategory, sysuser, bool>> where = (a, u, d, c, su) => a.isUpload == true && a.status != (int)OrderStatus.同步到平台;
                corecmsfoodordermasterServices orderServices = new corecmsfoodordermasterServices();
                var datas = orderServices.QueryUpdataMaster(AppConstVars.sysUser, where);
                if (datas == null || datas.Count == 0)
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "  没有可上传到平台的销售数据\r\n");
                    return;
                }
                var orderIds = datas.Select(p => p.orderId).ToList();
                var details = new corecmsfoodorderdetailServices().QueryUpdataDetail(orderIds, AppConstVars.sysUser);
                // As in A_UpLoadData, the order classes come from the same query with no order
                // filter.
                var orderClass = new corecmsfoodorderclassServices().QueryUpdataOrderClass();
                var orderPayments = new corecmsfoodorderpaymentServices().QueryOrderpayments(orderIds, AppConstVars.sysUser);
                var classIds = orderClass.Select(p => p.id).ToList();

                // Timer_Elapsed calls this method only after checking that syncUrl is non-empty.
                string url = AppConstVars.sysStore.syncUrl;
                var json = new
                {
                    detailDatas = details,
                    masterDatas = datas,
                    orderClass = orderClass,
                    orderPayment = orderPayments
                };
                string data = Encry.Encrypt(JsonConvert.SerializeObject(json));
                string result = HttpUtil.httpPost1(url, data);
                AdminUiCallBack callback = JsonConvert.DeserializeObject<AdminUiCallBack>(result);
                if (callback == null)
                    return;
                // Only code 0 marks the orders. A null response returns early and any other code
                // is logged, so in both cases the same orders are picked up again on the next
                // pass.
                if (callback.code == 0)
                {
                    orderServices.UpdateAsync(a => new corecmsfoodordermaster() { status = (int)OrderStatus.同步到平台 }, a => orderIds.Contains(a.orderId));
                    DataExc_SetLog(DateTime.Now.ToString() + "销售数据同步到第三方平台完成\r\n");
                }
                else
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "销售数据同步到第三方平台出错" + result + "\r\n");
                }
            }
            catch (Exception ex)
            {
                DataExc_SetLog(DateTime.Now.ToString() + "销售数据上传出错：" + ex.Message + "\r\n");
            }
            finally
            {
                // Reached on every path after WaitOne, including the early return when nothing is
                // waiting.
                AppConstVars.mut_Interface.ReleaseMutex();
            }
        }
        /// <summary>
        /// 将云端返回的会员信息更新到本地会员信息
        /// </summary>
        /// <param name="list"></param>
        private void SetMemberResult(object list)
        {
            // otherData arrives as a JSON array (JToken) of members with their amounts. Errors are
            // swallowed so that an upload already marked as done is not reported as failed.
            if (list == null) return;
            try
            {
                // Json.NET turns an object-typed property such as otherData into a JToken, which
                // is converted here. An already-typed list is used as is, and anything else
                // becomes null and returns.
                var members = list is Newtonsoft.Json.Linq.JToken token ? token.ToObject<List<GetPosUserPost>>() : list as List<GetPosUserPost>;
                if (members == null) return;
                foreach (var member in members)
                {
                    // One update per member, keyed by id, overwrites balance, giftBalance and
                    // point with the server's values. An id with no local row matches nothing.
                    new corecmsuserServices().Update(a => new corecmsuser() { balance = member.balance, giftBalance = member.giftBalance, point = member.point }, a => a.id == member.id);
                }
            }
            catch { }
        }

        /// <summary>
        /// 为了多端下单时，token失效问题
        /// </summary>
        private void SetUserLogin(string userCode, string password)
        {
            // GetJwtToken fills data through ref. A null user leaves the current login untouched;
            // otherwise the returned user and data are passed to SetLoginData.
            LoginData data = new LoginData();
            var userView = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl).GetJwtToken(userCode, password, ref data);
            if (userView == null) return;
            var sysuser = userView;
            var sysuserService = new sysuserServices();
            sysuserService.SetLoginData(ref sysuser, data);
        }
        /// <summary>
        /// 获取POS交换数据
        /// </summary>
        /// <returns></returns>
        private corecmsexchange GetCorecmsExchange()
        {
            // Returns null when there is no exchange record, when the server timestamp call
            // returns false, or on any exception, which is logged. The caller then skips the whole
            // download.
            try
            {
                var exService = new corecmsexchangeServices();
                // The exchange row is keyed by the store id, so each store keeps one progress
                // record.
                var exchange = exService.GetById(AppConstVars.sysUser.storeId);
                if (exchange == null)
                {
                    this.DataExc_SetLog(DateTime.Now.ToString() + "没有获取交换数据记录,无法同步数据\r\n");
                    return null;
                }
                //同步最后一次交换完成时间进度
                if (!string.IsNullOrEmpty(exchange.content))
                {
                    // content holds the serialized PosExchangeModel with the last completed
                    // exchange times, which the download steps read through timeStampPos.
                    exchange.timeStampPos = JsonConvert.DeserializeObject<PosExchangeModel>(exchange.content);
                }
                else
                {
                    // On the first run there is no progress yet. An empty model tagged with the
                    // store id is stored, so later calls take the deserialize branch.
                    exchange.timeStampPos = new PosExchangeModel();
                    exchange.timeStampPos.storeId = AppConstVars.sysUser.storeId;
                    exchange.content = JsonConvert.SerializeObject(exchange.timeStampPos);
                    new corecmsexchangeServices().UpdateAsync(new corecmsexchange() { storeId = AppConstVars.sysUser.storeId, content = exchange.content });
                }
                //设置副屏url
                var hubScreenPath = string.Format(":{0}/Interface/GetDataTimestamp", AppConstVars.sysUser.channel == 0 ? "" : AppConstVars.sysUser.channel.ToString());
                var corehubUrl = AppConstVars.systemsetup.corehubUrl + hubScreenPath;
                AppConstVars.sysUser.corehubUrl = corehubUrl;
                //更改获取服务器最大交换完成时间顺序
                var ret = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl).GetDataTimestamp(corehubUrl, AppConstVars.sysUser.storeId, ref exchange);
                if (ret)
                {
                    // For a store under a corp, a second call fills a fresh record with the corp
                    // id, and only its timeStampRmo is kept, as corpTimeStampRmo.
                    if (AppConstVars.sysUser.corpId > 0)
                    {
                        corecmsexchange excorp = new corecmsexchange();
                        //更改获取服务器最大交换完成时间顺序
                        new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl).GetDataTimestamp(corehubUrl, AppConstVars.sysUser.corpId, ref excorp);
                        exchange.corpTimeStampRmo = excorp.timeStampRmo;
                    }
                    return exchange;
                }
            }
            catch (Exception ex)
            {
                this.DataExc_SetLog(DateTime.Now.ToString() + "获取交换数据记录出错：" + ex.Message + "\r\n");
            }
            return null;
        }
        /// <summary>
        /// 同步主控机数据资料
        /// </summary>
        public void A_SynData()
        {
            // One service instance serves all thirty steps. Each step receives the store, the user
            // and the shared exchange object, and returns a count that is logged. Steps read and
            // write exchange, which is why the category step's code and the final status are
            // checked on that same object.
            var service = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl);
            // GetFoodList fills this through ref when goods fail to download.
            string errMessageGood = "";//主资料下载出错信息
            try
            {
                // Here the mutex is taken before the first log line. It is released in finally on
                // every exit, including the early returns below.
                AppConstVars.mut_DownLoad.WaitOne();
                DataExc_SetLog(DateTime.Now.ToString() + "  开始启动定时下载任务2\r\n");
                if (AppConstVars.sysUser == null) SysClass.GetSysPara();
                if (AppConstVars.sysUser == null)
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "  未获取登录用户信息，下载失败\r\n");
                    return;
                }
                //获取交换数据
                var exchange = GetCorecmsExchange();
                // A null exchange means nothing is downloaded this pass. GetCorecmsExchange has
                // already logged the reason.
                if (exchange == null) return;
                // Published before the steps run, so other code that reads AppConstVars.exchange
                // sees this pass's record.
                AppConstVars.exchange = exchange;
                // status starts each pass as true. Only if it is still true after all thirty steps
                // is the exchange record written back, which advances the stored progress.
                exchange.status = true;
                int storeId = AppConstVars.sysUser.storeId;
                // The store row is reloaded each pass, and Timer_Elapsed reads its syncFlag and
                // syncUrl for forwarding.
                AppConstVars.sysStore = new corecmsstoreServices().GetById(storeId);
                if (AppConstVars.sysStore == null)
                {
                    DataExc_SetLog(DateTime.Now.ToString() + "  未获取登录门店信息，下载失败\r\n");
                    return;
                }
                //获取资料
                DataExc_SetLog(DateTime.Now.ToString() + "  1、下载更新菜品分类资料" + service.GetFoodCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                // If step 1 leaves code 200 on exchange, the user logs in again and step 1 runs
                // one more time. There is no further retry.
                if (exchange.code == 200)//修正无法获取最新的token问题
                {   
                    var password = Security.Decrypt(AppConstVars.sysUser.passWord);
                    SetUserLogin(AppConstVars.sysUser.userName, password);
                    DataExc_SetLog(DateTime.Now.ToString() + "  1、下载更新菜品分类资料" + service.GetFoodCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                }
                DataExc_SetLog(DateTime.Now.ToString() + "  2、下载更新菜品资料" + service.GetFoodList(AppConstVars.sysStore, AppConstVars.sysUser, exchange,ref errMessageGood) + "条\r\n");
                // The message from GetFoodList is logged as is, after a timestamp, with no line
                // break added.
                if (!string.IsNullOrEmpty(errMessageGood))
                    DataExc_SetLog(DateTime.Now.ToString() + errMessageGood);
                DataExc_SetLog(DateTime.Now.ToString() + "  3、下载更新桌位分类资料" + service.GetDeskCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  4、下载更新桌位资料" + service.GetDeskList(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  5、下载更新规格资料" + service.GetFoodSpec(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  6、下载更新沽清资料" + service.GetFoodSoldout(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  7、下载更新加料分类基础资料" + service.GetFeedCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  8、下载更新加料基础资料" + service.GetFoodFeed(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  9、下载更新菜品加料资料" + service.GetFoodDetailFeed(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  10、下载更新做法分类基础资料" + service.GetFoodTaskCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  11、下载更新做法基础资料" + service.GetFoodTask(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  12、下载更新菜品做法资料" + service.GetFoodDetailTask(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  13、下载更新菜品套餐资料" + service.GetFoodPack(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  14、下载更新菜品套餐明细资料" + service.GetFoodPackDetail(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  15、下载更新会员分类资料" + service.GetUserCategory(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  16、下载更新会员资料" + service.GetUserList(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  17、下载更新会员充值规则" + service.GetUserDepositrules(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  18、下载更新会员等级资料" + service.GetUserGrade(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  19、下载餐饮标签资料" + service.GetFoodTag(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  20、下载订单资料" + service.GetFoodOrder(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  21、下载角色资料" + service.GetRole(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  22、下载服务费资料" + service.GetDeskFee(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  23、下载副屏设置资料" + service.GetScreen(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  24、下载特价商品设置" + service.GetDiscountrules(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  25、下载部门" + service.GetDepartment(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  26、下载会员设置" + service.GetUserIntegralRules(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  27、下载系统用户" + service.GetSysUser(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  28、下载菜品分组" + service.GetFoodGroup(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  29、下载配菜信息" + service.GetFoodDetailGroup(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                DataExc_SetLog(DateTime.Now.ToString() + "  30、下载组织机构信息" + service.GetStoreOrganization(AppConstVars.sysStore, AppConstVars.sysUser, exchange) + "条数据\r\n");
                //更新交换
                if (exchange.status) new corecmsexchangeServices().UpdateAsync(exchange);
                // This runs after all thirty steps, whether or not the exchange was saved above.
                SysGoodsService.SetCompressGoodsImg();
                DataExc_SetLog(DateTime.Now.ToString() +  "  数据下载完成\r\n");
            }
            catch (Exception ex)
            {
                // An exception in any step skips the remaining steps and the exchange save, so the
                // same range is downloaded again on the next pass.
                DataExc_SetLog(ex.Message + "  数据下载出错\r\n");
            }
            finally
            {
                // Always released, so the next download pass or another holder of mut_DownLoad can
                // proceed.
                AppConstVars.mut_DownLoad.ReleaseMutex();
            }
        }


        /// <summary>
        /// 清空同步数据进度
        /// </summary>
        private void DataExc_ClearProgress()
        {
            uiProcessBar1.Invoke(new Action(() =>
            {
                this.uiProcessBar1.Value = 0;
            }));
        }
        /// <summary>
        /// 设置日志
        /// </summary>
        /// <param name="msg"></param>
        public void DataExc_SetLog(string msg)
        {
           // Invoke runs the append on the UI thread and blocks the calling timer thread until it
           // finishes. Once the text passes 3000 characters it is cleared first, so a
           // 3100-character log is emptied before the next message and only recent entries stay
           // visible.
           rtxDataLog.Invoke(new Action(() =>
            {
                if (rtxDataLog.Text.Length > 3000)
                    rtxDataLog.Clear();
                rtxDataLog.AppendText(msg);
                rtxDataLog.HideSelection = false;
            })); 
        }

        /// <summary>
        /// Writes text to a file in a Log folder under the current working directory, creating the
        /// folder when it is missing. Any IO error is swallowed and the text is lost.
        /// </summary>
        public void WriteTxtLog(string input)
        {
            try
            {
                string filePath = System.IO.Directory.GetCurrentDirectory() + "\\Log";
                if (!System.IO.Directory.Exists(filePath))
                {
                    System.IO.Directory.CreateDirectory(filePath);
                }
                // The file name holds the current time down to the second, so calls within the
                // same second append to the same file.
                string file = filePath + "\\" + System.DateTime.Now.ToString("yyyyMMdd_hhmmss") + ".txt";
                using (System.IO.StreamWriter sw = System.IO.File.AppendText(file))
                {
                    sw.Write(input);
                } 
            }
            catch (System.Exception)
            {
            }
        }

        private void addMsg(string title, string msg)
        {
            this.rtxDataLog.Invoke(new MethodInvoker(() =>
            {
                if (rtxDataLog.Text.Length > 9000)
                {
                    WriteTxtLog(rtxDataLog.Text);
                    rtxDataLog.Text = "";
                }
                rtxDataLog.Text += System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "/" + title + ": " + msg + "\r\n";
            })); 
        }
        private void DataExc_SetProgressMax(int MaxValue)
        {
            uiProcessBar1.Invoke(new Action(() =>
            {
                this.uiProcessBar1.Maximum = MaxValue;
            }));
        }
        private void DataExc_SetProgress(int value)
        {
            uiProcessBar1.Invoke(new Action(() => 
            {
                if (value <= this.uiProcessBar1.Maximum)
                this.uiProcessBar1.Value = value;
            }));
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExchangData_Click(object sender, EventArgs e)
        {
            // Sets isManualRun and restarts the timer, so the next tick, within about a second, runs
            // both the download and the upload once.
            this.btnExchangData.Enabled = false;
            // The stop button must be enabled, because the finally block in Timer_Elapsed keeps
            // the timer on only while that button is enabled.
            this.btnStockDataEx.Enabled = true;
            timer_data.Stop();
            timer_data.Enabled = false;
            DataExc_SetLog(DateTime.Now.ToString() + "  开始启动定时下载任务。\r\n");
            // The flag is set while the timer is stopped, so the tick that follows the restart
            // sees it.
            isManualRun = true;
            timer_data.Enabled = true;
            timer_data.Start();
        }

        private void btnStockDataEx_Click(object sender, EventArgs e)
        {
            // Stops the page's timer. Only the sync button starts it again.
            timer_data.Stop();
            timer_data.Enabled = false;
            this.btnExchangData.Enabled = true;
            // Disabling this button also keeps a pass that is still running from turning the timer
            // back on in its finally block.
            this.btnStockDataEx.Enabled = false;
            // The handler already runs on the UI thread, so Invoke runs this reset at once.
            uiProcessBar1.Invoke(new Action(() =>
            {
                this.uiProcessBar1.Value = 0;
            }));
        }

        /// <summary>
        /// 清空日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            // Clears the whole log at once; nothing is written to a file first.
            this.rtxDataLog.Invoke(new Action(() =>
            {
                this.rtxDataLog.Text = "";
            })); 
        }
        private void fpgDataMonitor_ReceiveParams(object sender, Sunny.UI.UIPageParamsArgs e)
        {
            // Any parameters sent to this page start one manual sync run. The parameters
            // themselves are not read.
            btnExchangData_Click(null,null);
        }
    }
} 
