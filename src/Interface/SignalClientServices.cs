/*
 * Routes messages from a remote hub to restaurant POS operations and posts each handled message
 * back to the hub. ReceiveMessage drops a msgId seen again within one minute, except for order
 * pushes with code 131. It then picks a handler by code and hands the handler's result to
 * SetPosNotify, which posts it as JSON to the hub's PosNotify endpoint. Each handler reads
 * entry.data into a typed request through a JSON round trip and calls local services for desks,
 * ordering, settlement, takeout status and printing. It then writes status (0 success, 1 failure),
 * msg and data back onto the same entry. The static processedIds map and the global AppConstVars
 * settings are the shared state.
 */
using CoreShop.Library;
using CoreShop.Model;
using CoreShop.Model.FromBody;
using CoreShop.Model.UI;
using CoreShop.PrintService;
using CoreShop.Services;
using Newtonsoft.Json;
using SqlSugar;
using SqlSugar.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Yitter.IdGenerator;

namespace NorlaDor.Interface
{
    public partial class SignalClientServices
    {
        /// <summary>
        /// Maps each msgId to the time it was last accepted as new. Because it is static, every
        /// message handled in the process shares it, and only IsDuplicate reads or writes it.
        /// </summary>
        private static readonly Dictionary<string, DateTime> processedIds = new Dictionary<string, DateTime>();
        private static readonly TimeSpan allowedTimeSpan = TimeSpan.FromMinutes(1); // 过滤时间阈值，1分钟

        /// <summary>
        /// Returns the outcome of posting the handler's result back, not whether the handler itself
        /// succeeded, so a handler that sets status 1 is still posted and can yield true. Unknown
        /// codes return false and nothing is posted. Any exception also returns false, including
        /// the one the dictionary throws when msgId is null.
        /// </summary>
        public static bool ReceiveMessage(FromBodyModel frombody)
        {
            try
            {
                // IsDuplicate is the left operand, so it runs and records the msgId for every
                // message, code 131 included. A repeated 131 is still dispatched, and
                // CreateFoodOrderN checks the stored order's isPrint flag before printing it
                // again.
                if (IsDuplicate(frombody) && frombody.code != 131)
                    return false;

                switch (frombody.code)
                {
                    //开台资料
                    case 101://登录
                        return SetPosNotify(OnLogin(frombody));
                    case 103://开台
                        return SetPosNotify(DeskOpen(frombody));
                    case 104://转台
                        return SetPosNotify(DeskTransfer(frombody));
                    //点菜 107,108,111,113
                    case 107://查询菜品
                        return SetPosNotify(GetFoodList(frombody));
                    case 108://点菜
                        return SetPosNotify(FoodOrdering(frombody));
                    case 111://菜品详情
                        return SetPosNotify(GetFoodDetail(frombody));
                    case 112://退菜
                        return SetPosNotify(FoodRefund(frombody));
                    case 113://查询已点的菜品
                        return SetPosNotify(GetOrderingDetail(frombody));
                    case 114://催菜
                        return SetPosNotify(UrgeAll(frombody));
                    case 115://催菜
                        return SetPosNotify(UrgeFood(frombody));
                    case 116://查询菜品分类
                        return SetPosNotify(GetFoodCategoryList(frombody));
                    case 117://查询空台
                        return SetPosNotify(GetDeskEmptyList(frombody));
                    case 118://寻台分类
                        return SetPosNotify(GetDeskCategoryList(frombody));
                    case 122://绑定会员
                        return SetPosNotify(SetMemberData(frombody));
                    case 128://查询使用中的桌台
                        return SetPosNotify(GetDeskInUseList(frombody));
                    case 129://查询更多选项
                        return SetPosNotify(GetFoodTagList(frombody));
                    case 130://查询在线状态
                        return SetPosNotify(Online(frombody));
                    case 131://下单
                        return SetPosNotify(CreateFoodOrderN(frombody));
                    case 132://打印机资料
                        return SetPosNotify(GetPrinterList(frombody));
                    case 134://打印预结账单
                        return SetPosNotify(SetPrintPrePayment(frombody));
                    case 136://检测起售数
                        return SetPosNotify(CheckFoodSend(frombody));
                    case 137://赠送菜品
                        return SetPosNotify(PresentFood(frombody));

                    case 138://订单打折
                        return SetPosNotify(DiscountOrder(frombody));
                    case 139://桌台拼台
                        return SetPosNotify(DeskSpell(frombody));
                    case 141://桌台消台
                        return SetPosNotify(DeskCancel(frombody));
                    case 142://修改就餐人数
                        return SetPosNotify(SetEditPerson(frombody));
                    case 143://查询菜品使用配置
                        return SetPosNotify(GetSystemAppset(frombody));
                    case 144://设置菜品使用配置
                        return SetPosNotify(SetSystemAppset(frombody));
                    case 145://设置打包
                        return SetPosNotify(SetFoodParcel(frombody));
                    case 146://设置待处理
                        return SetPosNotify(SetFoodAwait(frombody));
                    case 148://查询当前订单班次
                        return SetPosNotify(GetOrderClass(frombody));


                    //结账
                    case 199://结账

                        return SetPosNotify(SetSettlement(frombody));//结算

                    //外卖
                    case 200://订单取消
                        return SetPosNotify(TakeOutOrderRef(frombody));
                    case 201://订单确认
                        return SetPosNotify(TakeOutOrderComfirm(frombody));
                    case 202://退单申请
                        return SetPosNotify(TakeOutOrderCancelApply(frombody));
                    case 203://退单结果
                        return SetPosNotify(TakeOutOrderCancelResult(frombody));
                    // Codes not listed here, for example 105 or 147, end here with false and
                    // nothing is posted back.
                    default:
                        return false;
                }


            }
            catch { }
            return false;
        }

        /// <summary>
        /// Worked example for msgId "a": seen first at t=0 s, it is recorded and returns false.
        /// Seen again at t=40 s, it returns true and the stored time is not updated. Seen at t=70
        /// s, the gap from t=0 is over a minute, so it returns false and the stored time becomes
        /// t=70 s. The check uses local DateTime.Now, so a change to the system clock shifts the
        /// window.
        /// </summary>
        public static bool IsDuplicate(FromBodyModel request)
        {
            if (processedIds.TryGetValue(request.msgId, out DateTime lastRequestTime))
            {
                if (DateTime.Now - lastRequestTime < allowedTimeSpan)
                {
                    return true; // 如果在指定时间内请求过相同的 ID，则视为重复请求
                }
            }

            // Only new or expired ids reach this line, so a burst of repeats inside the window
            // cannot extend it. The indexer overwrites an existing key, where Add would throw.
            processedIds[request.msgId] = DateTime.Now; // 更新 ID 请求时间为当前时间

            return false;
        }

        /// <summary>
        /// Serializes the whole entry (code, status, msg and the handler's data) and posts it to
        /// corehubUrl plus "/Interface/PosNotify". The response text is turned into the return
        /// value by ConvertToBooten. Network or serialization errors are swallowed and give false.
        /// </summary>
        public static bool SetPosNotify(FromBodyModel entry)
        {
            try
            {
                string ApiUrl = AppConstVars.systemsetup.corehubUrl + "/Interface/PosNotify";
                string strJson = JsonConvert.SerializeObject(entry);
                var message = HttpHelper.httpPost(ApiUrl, strJson);
                return message.ConvertToBooten();
            }
            catch { }
            return false;
        }



        /// <summary>
        /// 查询可用菜品列表
        /// </summary>
        public static FromBodyModel GetFoodList(FromBodyModel entry)
        {
            try
            {
                // entry.data arrives as a loosely typed object, so it is serialized back to JSON
                // and read into FoodReqModel; most handlers below use the same round trip to get a
                // typed request. On success data is replaced by the food list; on any exception
                // status becomes 1 and data carries the exception text.
                string strJson = JsonConvert.SerializeObject(entry.data);
                FoodReqModel reqModel = JsonConvert.DeserializeObject<FoodReqModel>(strJson);
                SignalDataServices bll = new SignalDataServices();
                var list = bll.GetFoodList(reqModel);

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = list;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }


        /// <summary>
        /// 查询打印机列表
        /// </summary>
        public static FromBodyModel GetPrinterList(FromBodyModel entry)
        {
            try
            {
                // Takes no request fields; whatever printer list SignalDataServices returns
                // replaces data.
                SignalDataServices bll = new SignalDataServices();
                var list = bll.GetPrinterList();

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = list;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 查询菜品详情
        /// </summary>
        public static FromBodyModel GetFoodDetail(FromBodyModel entry)
        {
            try
            {
                // reqModel.id is the food id used for all three lookups. Taste and feed options
                // are both queried with 0 as first argument and the message's storeId, and each is
                // reduced to id and name before sending.
                string strJson = JsonConvert.SerializeObject(entry.data);
                DatabaseModel reqModel = JsonConvert.DeserializeObject<DatabaseModel>(strJson);
                //规格列表
                SignalDataServices bll = new SignalDataServices();
                var specList = bll.GetFoodSpecList(reqModel.id);

                //口味类型
                corecmsfoodtaskServices taskServices = new corecmsfoodtaskServices();
                List<corecmsfoodtask> taskList = taskServices.QueryFromOrdering(0, reqModel.id, entry.storeId);
                var taskTypeList = taskList.Select(p => new DatabaseModel() { id = p.id, name = p.name }).ToList();
                //加料类型
                corecmsfoodfeedServices feedServices = new corecmsfoodfeedServices();
                List<corecmsfoodfeed> feedList = feedServices.QueryFromOrdering(0, reqModel.id, entry.storeId);
                var feedTypeList = feedList.Select(p => new FeedReqModel() { id = p.id, name = p.name }).ToList();

                entry.status = 0;
                entry.msg = "请求成功";
                // The anonymous object's member names become the JSON keys specList, taskTypeList
                // and feedTypeList, so renaming these locals changes what the client receives.
                entry.data = new { specList, taskTypeList, feedTypeList };
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 空闲桌台
        /// </summary>
        public static FromBodyModel GetDeskEmptyList(FromBodyModel entry)
        {
            try
            {
                SignalDataServices bll = new SignalDataServices();
                // Takes no request fields; the empty-desk result is sent as data unchanged.
                var dataModel = bll.GetDeskEmptyList();

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = dataModel;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 桌台分类
        /// </summary>
        public static FromBodyModel GetDeskCategoryList(FromBodyModel entry)
        {
            try
            {
                SignalDataServices bll = new SignalDataServices();
                // Takes no request fields; the desk categories are sent as data unchanged.
                var dataModel = bll.GetDeskCategoryList();

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = dataModel;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 菜品分类
        /// </summary>
        public static FromBodyModel GetFoodCategoryList(FromBodyModel entry)
        {
            try
            {
                // The result starts empty, so with no categories the reply is still status 0 with
                // an empty list and no "全部" entry.
                List<FoodTypeModel> categoryList = new List<FoodTypeModel>();
                SignalDataServices bll = new SignalDataServices();
                var list = bll.GetFoodCategoryList();
                if (list != null && list.Count > 0)
                {
                    // All foods are fetched once with foodTypeId 0 and an empty name. The
                    // per-category lists are then carved out of that single result in memory
                    // rather than queried one by one.
                    FoodReqModel reqModel = new FoodReqModel() {
                        foodTypeId = 0,
                        name = ""
                    };
                    List<FoodInfoModel> allFoods = bll.GetFoodList(reqModel);
                    FoodTypeModel allCategory = new FoodTypeModel();
                    allCategory.foodList = allFoods;
                    allCategory.name = "全部";
                    allCategory.id = 0;
                    // The synthetic "全部" entry has id 0 and always comes first. Example:
                    // categories 1 and 2, with foods A and B both having foodTypeId 1, give [全部
                    // (A, B), category 1 (A, B)]. Category 2 is left out because no food matches
                    // it.
                    categoryList.Add(allCategory);
                    foreach (var item in list)
                    {
                        List<FoodInfoModel> categoryFoods = allFoods.Where(p => p.foodTypeId == item.id).ToList();
                        if (categoryFoods != null && categoryFoods.Count > 0)
                        {
                            item.foodList = categoryFoods;
                            categoryList.Add(item);
                        }
                    }
                }

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = categoryList;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 已点菜品
        /// </summary>
        public static FromBodyModel GetOrderingDetail(FromBodyModel entry)
        {
            try
            {
                // reqModel supplies orderId for the line, feed and task lookups, and deskId for
                // the master and desk lookups. The master must match both, otherwise the reply is
                // "订单不存在" with empty data.
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel reqModel = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);

                corecmsfoodorderingServices orderingServices = new corecmsfoodorderingServices();
                List<corecmsfoodordering> list1 = orderingServices.QueryByOrderId(reqModel.orderId);

                corecmsfoodorderingmasterServices masterService = new corecmsfoodorderingmasterServices();
                corecmsfoodorderingmaster orderMaster = masterService.QueryByDeskId(reqModel.deskId, reqModel.orderId);
                if (orderMaster == null)
                {
                    entry.msg = "订单不存在";
                    entry.data = "";
                    entry.status = 1;
                    return entry;
                }

                corecmsfooddeskServices deskService = new corecmsfooddeskServices();
                corecmsfooddesk desk = deskService.GetById(reqModel.deskId);

                corecmsfoodorderingfeedServices orderingFeedService = new corecmsfoodorderingfeedServices();
                var orderingFeedList = orderingFeedService.QueryByOrderId(reqModel.orderId);

                corecmsfoodorderingtaskServices orderingTaskService = new corecmsfoodorderingtaskServices();
                var orderingTaskList = orderingTaskService.QueryByOrderId(reqModel.orderId);

                // Feeds and tasks are loaded once for the whole order and attached to each line by
                // comparing their detailId, converted with ObjToInt, to the line id. A line with
                // no match gets an empty list, not null.
                foreach (var item in list1)
                {
                    item.feedList = orderingFeedList.Where(p => p.detailId.ObjToInt() == item.id).ToList();
                    item.taskList = orderingTaskList.Where(p => p.detailId.ObjToInt() == item.id).ToList();
                }
                // A missing desk is sent as null. When the desk exists, its fullName is built by
                // FormatDeskSpellNumber from the desk name and the master's number.
                if (desk != null)
                    desk.fullName = CommFunc.FormatDeskSpellNumber(desk.name, orderMaster.number);
                entry.status = 0;
                entry.msg = "请求成功";
                // The JSON keys list1, orderMaster and desk come from these local names.
                entry.data = new { list1, orderMaster, desk };
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }


        /// <summary>
        /// 查询使用中的桌台
        /// </summary>
        public static FromBodyModel GetDeskInUseList(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                DeskTypeModel reqModel = JsonConvert.DeserializeObject<DeskTypeModel>(strJson);
                SignalDataServices bll = new SignalDataServices();
                // categoryId, type and id are passed straight through to GetDeskInUseList, and its
                // list becomes data.
                var list = bll.GetDeskInUseList(reqModel.categoryId, reqModel.type,reqModel.id);

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = list;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 设置会员
        /// </summary>
        public static FromBodyModel SetMemberData(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                // memberId is looked up in the local user table first; orderId names the order
                // whose lines receive the member.
                OrderingMemberModel reqModel = JsonConvert.DeserializeObject<OrderingMemberModel>(strJson);

                corecmsuserServices userServices = new corecmsuserServices();
                corecmsuser cmsuser = userServices.GetById(reqModel.memberId);
                if (cmsuser == null)
                {
                    // On a local miss, the user entry of the shared exchange timestamps is reset
                    // to 0 and GetUserList pulls users from the admin API. The lookup is then
                    // retried once, and a second miss ends with "会员不存在。".
                    PosRemoteServices remoteServices = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl);
                    AppConstVars.exchange.timeStampPos.user = 0;
                    remoteServices.GetUserList(AppConstVars.sysStore, AppConstVars.sysUser, AppConstVars.exchange);
                    cmsuser = userServices.GetById(reqModel.memberId);
                    if (cmsuser == null)
                    {
                        entry.status = 1;
                        entry.msg = "会员不存在。";
                        return entry;
                    }
                }

                corecmsusergradeServices userGradeService = new corecmsusergradeServices();
                corecmsusergrade userGrade = userGradeService.GetById(cmsuser.grade);

                // discountValue defaults to 100 when the member's grade is not found; when the
                // grade exists, both discountValue and discountType come from it.
                cmsuser.discountValue = 100;
                if (userGrade != null)
                {
                    cmsuser.discountValue = userGrade.discountValue;
                    cmsuser.discountType = userGrade.discountType;
                }

                corecmsfoodorderingServices bll = new corecmsfoodorderingServices();
                var flag = bll.SetMemberData(reqModel.orderId, cmsuser);

                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "绑定会员失败。";
                    return entry;
                }
                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                // After binding, GetForUpdateOrderingMaster is called for the order with the
                // configured sumAmountDecimal, the same call the ordering and settlement handlers
                // make after lines change. On success data is left as the incoming request.
                masterBll.GetForUpdateOrderingMaster(reqModel.orderId, AppConstVars.systemsetup.sumAmountDecimal);

                entry.status = 0;
                entry.msg = "请求成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 查询常用
        /// </summary>
        public static FromBodyModel GetFoodTagList(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                // reqModel.type selects which tag list QueryAsync returns, and its result is
                // placed in data as returned.
                DataTypeModel reqModel = JsonConvert.DeserializeObject<DataTypeModel>(strJson);
                corecmsfoodtagServices tagServices = new corecmsfoodtagServices();
                var list = tagServices.QueryAsync(reqModel.type);

                entry.status = 0;
                entry.msg = "请求成功";
                entry.data = list;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public static FromBodyModel OnLogin(FromBodyModel entry)
        {
            // status starts at 1, so any path that does not reach the success branch reports
            // failure.
            entry.status = 1;
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                UserRequestModel reqModel = JsonConvert.DeserializeObject<UserRequestModel>(strJson);
                // The submitted password is replaced by its Security.Encrypt form before the
                // request reaches OnLogin, so the lookup receives the encrypted value. A null
                // employee gives "登录失败" with empty data; otherwise the employee record is sent as
                // data.
                reqModel.password = Security.Encrypt(reqModel.password);
                SignalDataServices bll = new SignalDataServices();
                var employee = bll.OnLogin(reqModel);
                if (employee == null)
                {
                    entry.status = 1;
                    entry.msg = "登录失败";
                    entry.data = "";
                }
                else
                {
                    entry.status = 0;
                    entry.msg = "登录成功";
                    entry.data = employee;
                }
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 查询使用配置
        /// </summary>
        public static FromBodyModel GetSystemAppset(FromBodyModel entry)
        {
            entry.status = 1;
            try
            {
                corecmssystemappsetService services = new corecmssystemappsetService();
                // The settings row is keyed by the caller's userId. When no row exists, a new,
                // unsaved model carrying only sysUserId is returned, still with status 0.
                var model = services.GetById(entry.userId);
                if (model == null)
                {
                    model = new corecmssystemappset();
                    model.sysUserId = entry.userId;
                }

                entry.status = 0;
                entry.msg = "获取成功";
                entry.data = model;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 查询班次
        /// </summary>
        public static FromBodyModel GetOrderClass(FromBodyModel entry)
        {
            // These defaults make "当前系统未当班" with status 1 the reply whenever no open class is
            // found. That covers no number-detail row, a classId of 0 or less, a missing class
            // record, or a class whose classOff converts to true.
            entry.status = 1;
            entry.msg = "当前系统未当班";
            try
            {
                corecmsnumberdetailService services = new corecmsnumberdetailService();
                // The current class id comes from the number-detail row fetched with id 7, the
                // same row SetSettlement reads to pick its class.
                var model = services.SelectDataById(7);
                if (model != null && model.classId > 0)
                {
                    corecmsfoodorderclassServices cmsfoodorderclass = new corecmsfoodorderclassServices();
                    var orderingClass = cmsfoodorderclass.GetById(model.classId);
                    if (orderingClass!=null&&!orderingClass.classOff.ObjToBool())
                    {
                        entry.status = 0;
                        entry.msg = "获取成功";
                        entry.data = orderingClass;
                    }
                }
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 配置使用配置
        /// </summary>
        public static FromBodyModel SetSystemAppset(FromBodyModel entry)
        {
            entry.status = 1;
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                // Only the three printer ids are taken from the request; any other fields sent are
                // ignored and the stored values are kept.
                corecmssystemappset reqModel = JsonConvert.DeserializeObject<corecmssystemappset>(strJson);

                corecmssystemappsetService services = new corecmssystemappsetService();
                corecmssystemappset model = services.GetById(reqModel.sysUserId);
                if (model == null)
                {
                    model = new corecmssystemappset();
                    model.sysUserId = reqModel.sysUserId;
                }

                model.orderingPrtId = reqModel.orderingPrtId;
                model.prePayPrtId = reqModel.prePayPrtId;
                model.settlementPrtId = reqModel.settlementPrtId;

                // When InsertOrUpdate returns false, status stays 1 and msg keeps whatever the
                // incoming message carried. data still holds the model as it was meant to be
                // saved.
                var flag = services.InsertOrUpdate(model);

                if (flag)
                {
                    entry.status = 0;
                    entry.msg = "保存成功";
                }

                entry.data = model;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 开台
        /// </summary>
        public static FromBodyModel DeskOpen(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                DeskOpenRequestModel reqModel = JsonConvert.DeserializeObject<DeskOpenRequestModel>(strJson);

                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                // Any existing order master on the desk blocks opening. DeskSpell, which also
                // creates a master on an occupied desk, does not make this check.
                var list = masterBll.QueryListByDeskId(reqModel.deskId);
                if (list != null && list.Count > 0)
                {
                    entry.status = 1;
                    entry.msg = "开台失败，该桌台已在使用";
                    entry.data = "";
                    return entry;
                }

                // A new order number is generated before the master is created. In this call the
                // empty string takes the position where DeskSpell passes its deskNo, and false the
                // position where DeskSpell passes true.
                var orderNo = ProcessUtil.GetNumberPos(8);
                corecmsfoodorderingmaster model = masterBll.GreateOrderingMaster(entry.storeId, reqModel.deskId, entry.userId, reqModel.person, "", 0, orderNo, false, reqModel.memberId);

                corecmsfooddesktagServices deskTagService = new corecmsfooddesktagServices();
                // The desk tag update runs before the null check, so it happens whether or not a
                // master was created.
                deskTagService.UpdateDeskTag(reqModel.deskId);

                if (model == null)
                {
                    entry.status = 1;
                    entry.msg = "开台失败";
                    entry.data = "";
                    return entry;
                }
                entry.status = 0;
                entry.msg = "开台成功";
                // The new orderId is returned as a string here, while DeskSpell returns it as a
                // number, so the JSON type of data differs between the two replies.
                entry.data = model.orderId.ToString();
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "开台失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 桌台拼台
        /// </summary>
        public static FromBodyModel DeskSpell(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                DeskOpenRequestModel reqModel = JsonConvert.DeserializeObject<DeskOpenRequestModel>(strJson);

                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                // Existing masters on the desk do not block this call; they are handed to
                // GetDeskNumber to derive deskNo for the added order. No order number is generated
                // here (empty string), and no member id is passed.
                var list = masterBll.QueryListByDeskId(reqModel.deskId);
                var deskNo = list.GetDeskNumber();

                corecmsfoodorderingmaster model = masterBll.GreateOrderingMaster(entry.storeId, reqModel.deskId, entry.userId, reqModel.person, deskNo, 0, "", true);
                if (model == null)
                {
                    entry.status = 1;
                    entry.msg = "拼台失败";
                    entry.data = "";
                    return entry;
                }

                entry.status = 0;
                entry.msg = "拼台成功";
                entry.data = model.orderId;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "拼台失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 桌台消台
        /// </summary>
        public static FromBodyModel DeskCancel(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                DeskOpenRequestModel reqModel = JsonConvert.DeserializeObject<DeskOpenRequestModel>(strJson);
                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                // The master is looked up by desk with 0 as the order-id argument. Cancelling is
                // only allowed when that order has no lines, and then the master row is deleted by
                // orderId.
                var orderMaster = masterBll.QueryByDeskId(reqModel.deskId, 0);
                if (orderMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "未开台，不能消台";
                    return entry;
                }
                corecmsfoodorderingServices services = new corecmsfoodorderingServices();
                var listOrdering = services.QueryByOrderId(orderMaster.orderId);
                if (listOrdering != null && listOrdering.Count > 0)
                {
                    entry.status = 1;
                    entry.msg = "有已点菜的数据，不能消台";
                    return entry;
                }
                var flag = masterBll.DeleteById(orderMaster.orderId);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "消台出错";
                    return entry;
                }
                entry.status = 0;
                entry.msg = "消台成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "消台失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 修改就餐人数
        /// </summary>
        public static FromBodyModel SetEditPerson(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderPerson reqModel = JsonConvert.DeserializeObject<OrderPerson>(strJson);
                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                // Only the person count changes, but the whole master record is written back with
                // Update.
                var orderMaster = masterBll.QueryById(reqModel.orderId);
                if (orderMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "订单不存在";
                    return entry;
                }
                orderMaster.person = reqModel.person;
                var flag = masterBll.Update(orderMaster);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "修改人数出错";
                    return entry;
                }
                entry.status = 0;
                entry.msg = "修改成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "修改人数失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 结账
        /// </summary>
        public static FromBodyModel SetSettlement(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                SettlementReqModel request = JsonConvert.DeserializeObject<SettlementReqModel>(strJson);
                // status is set to 1 right after parsing, so every early return below reports
                // failure; only the end of the try sets 0.
                entry.status = 1;
                corecmsfoodorderingmasterServices orderingMasterServices = new corecmsfoodorderingmasterServices();
                // The master is obtained through GetForUpdateOrderingMaster, the call used after
                // line changes, before any of its amounts are read by the formula below.
                corecmsfoodorderingmaster orderMaster = orderingMasterServices.GetForUpdateOrderingMaster(request.orderId, AppConstVars.systemsetup.sumAmountDecimal);
                if (orderMaster == null)
                {
                    entry.msg = "订单不存在";
                    return entry;
                }
                var payment = request.payment;
                // A null or empty payment list stops settlement before lines are loaded.
                if (payment == null || payment.Count == 0)
                {
                    entry.msg = "支付信息不能为空";
                    return entry;
                }

                corecmsfoodorderingServices orderingServices = new corecmsfoodorderingServices();
                var listOrdering = orderingServices.QueryByOrderId(orderMaster.orderId);
                corecmsfoodorderingtagServices orderTagServices = new corecmsfoodorderingtagServices();
                var orderTagList = orderTagServices.QueryByOrderId(orderMaster.orderId);
                if (orderMaster == null || listOrdering == null || listOrdering.Count == 0)
                {
                    entry.msg = "没有可结算的数据";
                    return entry;
                }

                corecmsuser cmsuser = null;

                // The member, if any, comes from the master's userId. A value of 0 means no
                // member, and cmsuser stays null for the payment step.
                long memberid = orderMaster.userId.ConvertToBtInt();
                if (memberid!= 0)
                    cmsuser = new corecmsuserServices().GetById(memberid);

                string msg = "";
                PaymentUtil paymentUtil = new PaymentUtil();
                // With payStatus 0, only payment[0] is passed to SetPayment together with the
                // member, and later entries are not checked here. Any other payStatus skips this
                // step. On failure, SetPayment's message is returned.
                if (request.payStatus == 0 && !paymentUtil.SetPayment(payment[0], cmsuser, ref msg))
                {
                    entry.msg = msg;
                    return entry;
                }

                //取当前班次，未当班时使用默认班次
                long ClassId = 16;
                var numberModel = new corecmsnumberdetailService().SelectDataById(7);
                // This mirrors GetOrderClass: the row with id 7 gives classId, and only a found
                // class whose classOff converts to false replaces the fallback. When the row is
                // missing, the ternary yields null without querying classes.
                var posClass = numberModel == null ? null : new corecmsfoodorderclassServices().GetById(numberModel.classId);
                if (posClass != null&&!posClass.classOff.ObjToBool())
                {
                    ClassId= posClass.id;
                }

                if (string.IsNullOrEmpty(orderMaster.orderNo))
                    orderMaster.orderNo = ProcessUtil.GetNumberPos(ClassId);
                orderMaster.sumAllAmount = request.orderAmount;
                // Worked example: sumRealAmount 100, sumFeedAmount 10, sumTaskAmount 5,
                // sumPresentAmount 8 and orderAmount 90 give sumReduceAmount = 100 + 10 + 5 - 90 -
                // 8 = 17, and sumAllAmount becomes 90. If orderAmount exceeds the line totals
                // minus presents, the value is negative.
                orderMaster.sumReduceAmount = orderMaster.sumRealAmount + orderMaster.sumFeedAmount + orderMaster.sumTaskAmount - request.orderAmount- orderMaster.sumPresentAmount;
                corecmsfoodordermaster foodordersource = new corecmsfoodordermaster();

                corecmsfoodordermasterServices foodordermasterServices = new corecmsfoodordermasterServices();
                // SaveOrderData receives the master, its lines and tags, every payment, ClassId
                // and the request's balance, and fills foodordersource by ref. A false result
                // stops before printing, the sound and status 0.
                var flag = foodordermasterServices.SaveOrderData(AppConstVars.sysUser, orderMaster, listOrdering, orderTagList, payment, ClassId, ref foodordersource, request.balance);
                if (!flag)
                {
                    entry.msg = "保存数据出错";
                    return entry;
                }

                SignalPrintManager printManager = new SignalPrintManager();
                // The print scheme id is read from the SystemPara section of the INI file. Only a
                // selected Settlement detail belonging to that scheme triggers printing, and
                // printerId is given that detail's printSchemeId. A missing detail skips printing
                // without failing the settlement.
                int printscheme_id = CommFunc.ConvertToInt32(IniFiles.ReadIniData("SystemPara", "printscheme_id"));
                corecmsprintschemedetail cmsprintschemedetail = new corecmsprintschemedetailServices().AsQueryable().Where(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.Settlement && p.selectedFlag == true&&p.printSchemeId== printscheme_id).First();
                if (cmsprintschemedetail != null)
                {
                    PrintBillModel printBill = new PrintBillModel();
                    printBill.printerId = cmsprintschemedetail.printSchemeId;
                    printBill.orderId = orderMaster.orderId;
                    printManager.SetPrintSettlement(printBill, ref msg);
                }


                entry.status = 0;
                entry.msg = "结算成功";
                entry.data = orderMaster;
                // The sound id comes from systemsetup.orderPlaySound, converted with 0 as the
                // fallback.
                CommFunc.sound(AppConstVars.systemsetup.orderPlaySound.ObjToInt(0));
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "结算失败";
                entry.data = ex.Message;
            }
            // Runs after success and after an exception, but not after the early returns above,
            // which leave the method first. It pulls users from the admin API using the exchange
            // from GetCorecmsExchange, which may be null. Any error here is ignored and does not
            // change the reply.
            try
            {
                PosRemoteServices services = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl);
                services.GetUserList(AppConstVars.sysStore, AppConstVars.sysUser, GetCorecmsExchange());
            }
            catch { }

            return entry;
        }

        /// <summary>
        /// Returns null when the store has no exchange row, when the store timestamp fetch reports
        /// false, or on any exception.
        /// </summary>
        private static corecmsexchange GetCorecmsExchange()
        {
            try
            {
                corecmsexchangeServices bll = new corecmsexchangeServices();
                corecmsexchange model = bll.GetById(AppConstVars.sysUser.storeId);
                if (model == null)
                {
                    return null;
                }

                // content holds a serialized PosExchangeModel. When content is empty, a fresh
                // model for the store is created and written back with UpdateAsync, so later reads
                // find content.
                if (!string.IsNullOrEmpty(model.content))
                    model.timeStampPos = JsonConvert.DeserializeObject<PosExchangeModel>(model.content);
                else
                {
                    model.timeStampPos = new PosExchangeModel();
                    model.timeStampPos.storeId = AppConstVars.sysUser.storeId;
                    model.content = JsonConvert.SerializeObject(model.timeStampPos);
                    bll.UpdateAsync(new corecmsexchange() { storeId = AppConstVars.sysUser.storeId, content = model.content });
                }

                // Example: channel 0 gives ":/Interface/GetDataTimestamp" and channel 9000 gives
                // ":9000/Interface/GetDataTimestamp", each appended to corehubUrl. The full URL is
                // also stored on sysUser.corehubUrl, where other code can see it.
                string timestampPath = string.Format(":{0}/Interface/GetDataTimestamp", AppConstVars.sysUser.channel == 0 ? "" : AppConstVars.sysUser.channel.ToString());
                string timestampUrl = AppConstVars.systemsetup.corehubUrl + timestampPath;
                AppConstVars.sysUser.corehubUrl = timestampUrl;
                PosRemoteServices remoteServices = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl);
                bool flag = remoteServices.GetDataTimestamp(timestampUrl, AppConstVars.sysUser.storeId, ref model);
                if (flag)
                {
                    // When the store has a corpId, a second fetch for the corp fills a separate
                    // exchange object. Only its timeStampRmo is kept, copied into corpTimeStampRmo
                    // on the store model, and that fetch's result flag is not examined.
                    if (AppConstVars.sysUser.corpId > 0)
                    {
                        corecmsexchange corpExchange = new corecmsexchange();
                        remoteServices.GetDataTimestamp(timestampUrl, AppConstVars.sysUser.corpId, ref corpExchange);
                        model.corpTimeStampRmo = corpExchange.timeStampRmo;
                    }
                    return model;
                }

            }
            catch { }
            return null;
        }

        /// <summary>
        /// 订单取消
        /// </summary>
        public static FromBodyModel TakeOutOrderRef(FromBodyModel entry)
        {
            try
            {
                // The takeout handlers expect data to be the bare order id; Convert.ToInt64 throws
                // on anything else, and the catch reports "订单取消失败". They work on the order-master
                // table that SetSettlement writes through SaveOrderData, not on the ordering
                // tables used by the dine-in handlers.
                long orderId = Convert.ToInt64(entry.data);
                corecmsfoodordermasterServices orderingMasterServices = new corecmsfoodordermasterServices();
                corecmsfoodordermaster orderMaster = orderingMasterServices.AsQueryable().Where(p => p.orderId == orderId).First();

                if (orderMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "订单不存在";
                    return entry;
                }

                // takeOutStatus 5 is the value TakeOutOrderCancel writes. An order already at 5 is
                // refused with status 1, while a fresh cancel replies status 0 with the same text.
                if (orderMaster.takeOutStatus == 5)
                {
                    entry.status = 1;
                    entry.msg = "订单已取消";
                    return entry;
                }

                TakeOutOrderCancel(orderMaster);
                entry.status = 0;
                entry.msg = "订单已取消";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "订单取消失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 订单确认
        /// </summary>
        public static FromBodyModel TakeOutOrderComfirm(FromBodyModel entry)
        {
            try
            {
                long orderId = Convert.ToInt64(entry.data);
                corecmsfoodordermasterServices orderingMasterServices = new corecmsfoodordermasterServices();
                corecmsfoodordermaster orderingMaster = orderingMasterServices.AsQueryable().Where(p => p.orderId == orderId).First();

                if (orderingMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "订单不存在";
                    return entry;
                }

                //等待接单状态
                if (orderingMaster.takeOutStatus == 0)
                {
                    // Only an order still at takeOutStatus 0 is moved to 1, with sound 0 and a
                    // print. A repeated confirm skips all three and still replies "订单已确认" with
                    // status 0.
                    orderingMasterServices.Update(a => new corecmsfoodordermaster { takeOutStatus = 1 }, a => a.orderId == orderingMaster.orderId);
                    CommFunc.PlaySound(0);
                    SetOrderPrint(orderingMaster);
                }
                entry.status = 0;
                entry.msg = "订单已确认";

            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "订单确认失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// Prints the settlement bill for one stored order. The selected scheme details include
        /// both Settlement and TakeoutSettlement entries; sourceType 2 or 3 picks the takeout one,
        /// and any other source the plain one. No matching detail or no template ends without
        /// printing. The detail query runs at the ToList, and the details go through
        /// SetOrderDetailPrint before SetPrintSettlement. Unlike the OrderReqModel overload, no
        /// label is printed.
        /// </summary>
        public static bool SetOrderPrint(corecmsfoodordermaster orderMaster)
        {
            bool flag = false;

            var orderingDetail = new corecmsfoodorderdetailServices().AsQueryable().Where(p => p.orderId == orderMaster.orderId);
            List<corecmsprintschemedetail> listPrintShemeDetails = new corecmsprintschemedetailServices().AsQueryable().Where(p => (p.billtypeId == (int)GlobalEnumVars.PrintbillType.Settlement || p.billtypeId == (int)GlobalEnumVars.PrintbillType.TakeoutSettlement) && p.selectedFlag == true).ToList();
            if (listPrintShemeDetails == null || listPrintShemeDetails.Count == 0)
                return flag;

            ReportServices services = new ReportServices();
            corecmsfoodordermasterServices masterService = new corecmsfoodordermasterServices();

                corecmsprintschemedetail cmsprintschemedetail =
                    orderMaster.sourceType == 2 || orderMaster.sourceType == 3 ?
                    listPrintShemeDetails.Find(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.TakeoutSettlement && p.selectedFlag) :
                    listPrintShemeDetails.Find(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.Settlement && p.selectedFlag);

                if (cmsprintschemedetail == null)
                    return flag;

                corecmsprintbilltemplate template = new corecmsprintbilltemplateServices().GetById(cmsprintschemedetail.templateId);
                if (template == null)
                    return flag;

                List<corecmsfoodorderdetail> orderDetails = orderingDetail.Where(p => p.orderId == orderMaster.orderId).ToList();
                masterService.SetOrderDetailPrint(orderMaster, orderDetails);
                services.SetPrintSettlement(orderMaster, template,false);

            return flag;
        }

        /// <summary>
        /// Order matters here. The master is marked cancelled first (status 已取消, takeOutStatus 5,
        /// isUpload false), then cancellation printing reads the details. Only after that are the
        /// details set to dataType -1, so the print step still sees them with their earlier
        /// dataType.
        /// </summary>
        public static bool TakeOutOrderCancel(corecmsfoodordermaster orderMaster)
        {
            new corecmsfoodordermasterServices().Update(a => new corecmsfoodordermaster { status = (int)OrderStatus.已取消, takeOutStatus = 5, isUpload = false }, a => a.orderId == orderMaster.orderId);

            SetPrintCancelTakeOutOrder(orderMaster);

            corecmsfoodorderdetailServices orderDetailServices = new corecmsfoodorderdetailServices();
            orderDetailServices.Update(a => new corecmsfoodorderdetail { dataType = -1 }, a => a.orderId == orderMaster.orderId);
            return true;
        }

        /// <summary>
        /// Plays sound 2 and queues return-food print tasks for every detail of the order through
        /// SetRtFoodPrintTask. It then prints the TakeoutCancel template if a selected detail and
        /// its template exist; the return-food tasks are queued even when no cancel template is
        /// configured.
        /// </summary>
        public static bool SetPrintCancelTakeOutOrder(corecmsfoodordermaster orderMaster)
        {
            bool flag = false;
            CommFunc.PlaySound(2);

            var list = new corecmsfoodorderdetailServices().AsQueryable().Where(p => p.orderId == orderMaster.orderId).ToList();
            corecmsfoodorderingServices services = new corecmsfoodorderingServices();
            services.SetRtFoodPrintTask(list);

            corecmsprintschemedetail cmsprintschemedetail = new corecmsprintschemedetailServices().AsQueryable().Where(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.TakeoutCancel && p.selectedFlag == true).First();
            if (cmsprintschemedetail == null)
                return flag;

            corecmsprintbilltemplate template = new corecmsprintbilltemplateServices().GetById(cmsprintschemedetail.templateId);
            if (template == null)
                return flag;

            ReportServices printService = new ReportServices();
            printService.SetPrintSettlement(orderMaster, template, false);

            return flag;
        }

        /// <summary>
        /// 订单退单结果
        /// </summary>
        public static FromBodyModel TakeOutOrderCancelResult(FromBodyModel entry)
        {
            try
            {
                // Unlike the other takeout handlers, data here is a JSON object with orderId and
                // type, read dynamically, so entry.data.ToString() must yield that JSON text.
                dynamic resObj = JsonConvert.DeserializeObject<object>(entry.data.ToString());
                //订单号与退单处理结果
                long orderId = Convert.ToInt64(resObj.orderId);
                int resultType = Convert.ToInt32(resObj.type);

                corecmsfoodordermasterServices orderingMasterServices = new corecmsfoodordermasterServices();
                corecmsfoodordermaster orderingMaster = orderingMasterServices.AsQueryable().Where(p => p.orderId == orderId).First();

                if (orderingMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "订单不存在";
                    return entry;
                }

                // resultType 0 puts the order back to takeOutStatus 1, the value a confirm sets.
                // Any other type runs the cancel path unless takeOutStatus is already 5, so a
                // repeated result does not print a second time. Both branches reply with status 0.
                if (resultType == 0)
                {//拒绝
                    orderingMasterServices.Update(a => new corecmsfoodordermaster { takeOutStatus = 1 }, a => a.orderId == orderingMaster.orderId);
                }
                else
                {
                    if (orderingMaster.takeOutStatus != 5)
                        //退单成功
                        TakeOutOrderCancel(orderingMaster);
                }
                entry.status = 0;
                entry.msg = "退单处理成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "退单处理失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 订单退单申请
        /// </summary>
        public static FromBodyModel TakeOutOrderCancelApply(FromBodyModel entry)
        {
            try
            {
                long orderId = Convert.ToInt64(entry.data);
                corecmsfoodordermasterServices orderingMasterServices = new corecmsfoodordermasterServices();
                corecmsfoodordermaster orderingMaster = orderingMasterServices.AsQueryable().Where(p => p.orderId == orderId).First();

                if (orderingMaster == null)
                {
                    entry.status = 1;
                    entry.msg = "订单不存在";
                    return entry;
                }

                // Sets takeOutStatus 4 whatever the current status is, and plays sound 1. The
                // later result message (code 203) moves the order on to 1 or 5.
                orderingMasterServices.Update(a => new corecmsfoodordermaster { takeOutStatus = 4 }, a => a.orderId == orderingMaster.orderId);
                CommFunc.PlaySound(1);
                entry.status = 0;
                entry.msg = "退单申请成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "退单申请失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 桌台转台
        /// </summary>
        public static FromBodyModel DeskTransfer(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                // orderId names the order to move and deskId the target desk, and both records
                // must exist.
                OrderingReqModel reqModel = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);
                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();

                var orderMaster = masterBll.GetById(reqModel.orderId);
                entry.status = 1;
                entry.data = "";
                if (orderMaster == null)
                {
                    entry.msg = "转台失败,请选择一张要转出的桌台订单";
                    return entry;
                }

                corecmsfooddeskServices deskBll = new corecmsfooddeskServices();
                var desk = deskBll.GetById(reqModel.deskId);
                if (desk == null)
                {
                    entry.msg = "转台失败,请选择一张要转入的桌台号";
                    return entry;
                }

                // Only deskId on the master changes. The target desk is only checked for
                // existence, and no desk tag update runs in this handler.
                orderMaster.deskId = reqModel.deskId;
                var flag = masterBll.Update(orderMaster);
                if (!flag)
                {
                    entry.msg = "转台失败,提交转台订单时失败";
                    return entry;
                }
                entry.status = 0;
                entry.msg = "转台成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 催菜
        /// </summary>
        public static FromBodyModel UrgeFood(FromBodyModel entry)
        {
            try
            {
                string msg = "";
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel reqModel = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);
                // reqModel.id is one ordering line, and passing 0 as orderId makes SetPrintTask
                // select by that line alone.
                var flag = SetPrintTask(reqModel.id, 0, (int)GlobalEnumVars.PrintbillType.Urge, ref msg);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = msg;
                    return entry;
                }

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 整单催菜
        /// </summary>
        public static FromBodyModel UrgeAll(FromBodyModel entry)
        {
            try
            {
                string msg = "";
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel reqModel = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);
                // Passing 0 as detailId makes SetPrintTask select every line of reqModel.orderId.
                var flag = SetPrintTask(0, reqModel.orderId, (int)GlobalEnumVars.PrintbillType.Urge, ref msg);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = msg;
                    return entry;
                }

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 生成打印任务
        /// </summary>
        public static bool SetPrintTask(long detailId, long orderId, int billtypeId, ref string msg)
        {
            // One id from YitIdHelper marks every print task created by this call as the same
            // batch.
            long batchId = YitIdHelper.NextId();
            corecmsfoodorderingServices orderingService = new corecmsfoodorderingServices();

            var exp = Expressionable.Create<corecmsfoodordering>();
            if (detailId > 0)
                exp = exp.And(p => p.id == detailId);
            else
                exp = exp.And(p => p.orderId == orderId);

            List<corecmsfoodordering> orderingList = orderingService.AsQueryable().Where(exp.ToExpression()).ToList();
            if (orderingList.Count == 0)
            {
                msg = "没有可操作的数据。";
                return false;
            }

            var ordering = orderingList.FirstOrDefault();
            // The master comes from the first selected line's orderId. SavePrintTask receives the
            // lines, master, bill type and batch id, and its result is returned.
            corecmsfoodorderingmaster orderMaster = new corecmsfoodorderingmasterServices().GetById(ordering.orderId);
            return new corecmsprinttaskdetailServices().SavePrintTask(orderingList, orderMaster, billtypeId, batchId);
        }

        /// <summary>
        /// 起售数量检测
        /// </summary>
        public static FromBodyModel CheckFoodSend(FromBodyModel entry)
        {
            try
            {
                string msg = "";
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel model = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);

                // Sets callType 3 on the single line model.id by an update on the ordering table,
                // without loading the line first. A false update replies status 1 with an empty
                // msg.
                bool flag = new corecmsfoodorderingServices().Change<corecmsfoodordering>().Update(a => new corecmsfoodordering { callType = 3 }, a => a.id == model.id);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = msg;
                    return entry;
                }

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 订单菜品赠送
        /// </summary>
        public static FromBodyModel PresentFood(FromBodyModel entry)
        {
            try
            {

                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel model = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);

                // model.id selects exactly one ordering line; a missing line replies "点菜明细不存在。".
                var orderingEntity = new corecmsfoodorderingServices().GetById(model.id);
                if (orderingEntity == null)
                {
                    entry.status = 1;
                    entry.msg = "点菜明细不存在。";
                    return entry;
                }
                // dataType -1 is the value given to returned lines (TakeOutOrderCancel uses it for
                // details too), and such lines cannot be presented.
                if (orderingEntity.dataType == -1)
                {
                    entry.status = 1;
                    entry.msg = "退菜明细，不允许赠送。";
                    return entry;
                }

                // Worked example: realPrice 20, quantity 2, feedAmount 3 and taskAmount 1 give
                // sourcePrice 20, realPrice 0, realAmount 0 and allAmount 4. The feed and task
                // charges stay on the line, dataType becomes 0, and the line is saved with
                // InsertOrUpdate.
                orderingEntity.dataType = 0;
                orderingEntity.sourcePrice = orderingEntity.realPrice;
                orderingEntity.realPrice = 0;
                orderingEntity.realAmount = orderingEntity.realPrice * orderingEntity.quantity;
                orderingEntity.allAmount = orderingEntity.realAmount + orderingEntity.feedAmount + orderingEntity.taskAmount;
                bool flag = new corecmsfoodorderingServices().InsertOrUpdate(orderingEntity);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "保存失败。";
                    return entry;
                }
                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 订单打折
        /// </summary>
        public static FromBodyModel DiscountOrder(FromBodyModel entry)
        {
            try
            {

                string strJson = JsonConvert.SerializeObject(entry.data);
                DiscountReqModel model = JsonConvert.DeserializeObject<DiscountReqModel>(strJson);

                var exp = Expressionable.Create<corecmsfoodordering>();

                // Uses the same selection rule as SetPrintTask: a positive id targets one line,
                // otherwise every line of orderId is selected.
                if (model.id > 0)
                    exp = exp.And(p => p.id == model.id);
                else
                    exp = exp.And(p => p.orderId == model.orderId);

                corecmsfoodorderingServices orderingService = new corecmsfoodorderingServices();
                List<corecmsfoodordering> orderingEntityList = orderingService.AsQueryable().Where(exp.ToExpression()).ToList();
                if (orderingEntityList == null || orderingEntityList.Count == 0)
                {
                    entry.status = 1;
                    entry.msg = "点菜明细不存在。";
                    return entry;
                }

                // type, value (cast to decimal) and desc from the request form the DicountInfo
                // applied to each line.
                DicountInfo discountInfo =
                    new DicountInfo(model.type, (decimal)model.value, model.desc);

                // Count does not stop early, so UpdateDiscount runs on every selected line. flag
                // is true when at least one update succeeded; with three lines and one success the
                // reply is still status 0.
                bool flag = orderingEntityList.Count(p => orderingService.UpdateDiscount(p, discountInfo)) > 0;

                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "打折保存失败。";
                    return entry;
                }

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 菜品下单
        /// </summary>
        public static FromBodyModel FoodOrdering(FromBodyModel entry) => FoodOrdering_bak(entry);

        /// <summary>
        /// 菜品下单
        /// </summary>
        public static FromBodyModel FoodOrdering_bak(FromBodyModel entry)
        {
            try
            {
                // Adds new lines to an open order, then applies tasks, feeds, printing, discount
                // rules and desk tags to them. Nothing is inserted until every item has produced
                // its rows, so a failing item aborts the whole request. After InsertRange, an
                // exception in a later step leaves the inserted lines in place and lands in the
                // catch.
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingModel reqModel = JsonConvert.DeserializeObject<OrderingModel>(strJson);

                corecmsfoodorderingmasterServices masterBll = new corecmsfoodorderingmasterServices();
                var orderMaster = masterBll.GetById(reqModel.orderId);
                // status is 1 from here on and only the end sets 0. data is never replaced on
                // success, so the reply carries the request back.
                entry.status = 1;
                if (orderMaster == null)
                {
                    entry.msg = "下单失败,还没有开台";
                    return entry;
                }

                corecmsfooddeskServices deskBll = new corecmsfooddeskServices();
                // deskId is only checked for existence; the new lines are tied to
                // reqModel.orderId.
                var desk = deskBll.GetById(reqModel.deskId);
                if (desk == null)
                {
                    entry.msg = "下单失败,请选择一张桌台号";
                    return entry;
                }

                List<corecmsfoodgradeprice> listPrice = new List<corecmsfoodgradeprice>();
                corecmsuser cmsuser = null;
                // A member sent with the request (id above 0) is used as given, without a grade
                // lookup. Otherwise the master's bound member is loaded, and its grade supplies
                // discountValue (default 100) and discountType.
                if (reqModel.orderMember != null && reqModel.orderMember.id > 0)
                {
                    cmsuser = reqModel.orderMember;
                }
                else if (orderMaster.userId > 0)
                {
                    cmsuser = new corecmsuserServices().GetById(orderMaster.userId);
                    if (cmsuser != null)
                    {
                        corecmsusergradeServices gradeService = new corecmsusergradeServices();
                        var grade = gradeService.GetById(cmsuser.grade);
                        cmsuser.discountValue = 100;
                        if (grade != null)
                        {
                            cmsuser.discountValue = grade.discountValue;
                            cmsuser.discountType = grade.discountType;
                            if (grade.discountType == 3)//市场价
                            {
                                // For grade discountType 3, the grade prices of every spec in the
                                // request are loaded in one query. This parse reads specIds as a
                                // JSON array of numbers, unlike the string stripping used below.
                                List<long> specIds = new List<long>();
                                reqModel.items.ForEach(p => specIds.AddRange(JsonConvert.DeserializeObject<List<long>>(p.specIds.ToString())));
                                listPrice = gradeService.Change<corecmsfoodgradeprice>().GetList(p => specIds.Contains(p.specId) && p.isDelete == false);
                            }
                        }

                    }
                }

                string msg = "";
                List<corecmsfoodordering> orderingList = new List<corecmsfoodordering>();

                foreach (var item in reqModel.items)
                {
                    item.orderId = reqModel.orderId;
                    // Each item gets its own batchId so its stored row can be found again after
                    // the lines are re-read from the database below.
                    item.batchId = YitIdHelper.NextId();
                    // Example: specIds "[12, 15]" becomes "12,15" and yields rows for spec 12 and
                    // spec 15, each carrying that spec's grade prices. "[]" becomes empty and
                    // yields one row with spec 0. A non-numeric token makes long.Parse throw,
                    // which is reported as "请求失败".
                    string row = item.specIds.ToString().Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace("[", "").Replace("]", "");

                    if (!string.IsNullOrEmpty(row))
                    {
                        string[] pv = row.Split(',');
                        long[] idList = Array.ConvertAll(pv, long.Parse);
                        foreach (var specId in idList)
                        {
                            item.gradePriceList = listPrice.Where(p => p.specId == specId).ToList();
                            // AddDataRow appends rows to orderingList. A false result returns at
                            // once with its msg, before anything has been written.
                            if (!ProcessUtil.AddDataRow(orderingList, item, specId, entry.userId, cmsuser, ref msg))
                            {
                                entry.msg = msg;
                                return entry;
                            }
                        }
                    }
                    else
                        if (!ProcessUtil.AddDataRow(orderingList, item, 0, entry.userId, cmsuser, ref msg))
                    {
                        entry.msg = msg;
                        return entry;
                    }
                }

                if (orderingList.Count == 0)
                {
                    entry.msg = "下单失败";
                    return entry;
                }

                // Each row with itemType 5 takes foodPackName from the row in this request that
                // has the same sourceId and whose foodId equals its foodPackId.
                orderingList.Where(p => p.itemType == 5).ToList().ForEach(p => p.foodPackName = orderingList.Find(o => o.sourceId == p.sourceId && o.foodId == p.foodPackId).name);


                corecmsfoodorderingServices orderingServices = new corecmsfoodorderingServices();
                // InsertRange writes every new line in one call; a false result ends with "下单失败".
                var flag = orderingServices.InsertRange(orderingList);
                if (!flag)
                {
                    entry.msg = "下单失败";
                    return entry;
                }

                corecmsfoodorderingmasterServices orderMasterBll = new corecmsfoodorderingmasterServices();
                // The master is refreshed here after the insert, and again at the end after tasks,
                // feeds and discount rules have changed the lines.
                orderMasterBll.GetForUpdateOrderingMaster(orderMaster.orderId, AppConstVars.systemsetup.sumAmountDecimal);

                // The lines are reloaded from the database so they carry their stored ids, and
                // each request item is matched back to its line by batchId.
                orderingList = orderingServices.QueryByOrderId(orderMaster.orderId);
                foreach (var item in reqModel.items)
                {
                    // Task and feed ids use the same bracket and whitespace stripping as specIds,
                    // but convert with ConvertToBigInt instead of long.Parse. SaveOrderingTask
                    // receives 1 as its last argument.
                    string taskId = item.taskIds.ToString().Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace("[", "").Replace("]", "");
                    if (!string.IsNullOrEmpty(taskId))
                    {
                        string[] pv = taskId.Split(',');
                        List<long> taskIds = new List<long>();
                        Array.ForEach(pv, row => taskIds.Add(row.ConvertToBigInt()));
                        corecmsfoodtaskServices taskServices = new corecmsfoodtaskServices();
                        List<corecmsfoodtask> listTask = taskServices.QueryForSelected(taskIds);
                        // When an item produced several rows, Find returns the first row with its
                        // batchId, so the tasks and feeds attach to that row only.
                        var orderingItem = orderingList.Find(p => p.batchId == item.batchId);
                        if (orderingItem != null)
                        {
                            orderingServices.SaveOrderingTask(orderingItem, listTask, 1);
                        }
                    }

                    string feedId = item.feedIds.ToString().Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace("[", "").Replace("]", "");
                    if (!string.IsNullOrEmpty(feedId))
                    {
                        string[] pv = feedId.Split(',');
                        List<long> feedIds = new List<long>();
                        Array.ForEach(pv, row => feedIds.Add(row.ConvertToBigInt()));
                        corecmsfoodfeedServices feedServices = new corecmsfoodfeedServices();
                        List<corecmsfoodfeed> listFeed = feedServices.QueryForSelected(feedIds);
                        // Every selected feed gets the item's quantity, converted with
                        // Convert.ToInt32.
                        listFeed.ForEach(p => p.quantity = Convert.ToInt32(item.quantity));
                        var orderingItem = orderingList.Find(p => p.batchId == item.batchId);
                        if (orderingItem != null)
                        {
                            orderingServices.SaveOrderingFeed(orderingItem, listFeed);
                        }
                    }
                }

                corecmssystemsetupService systemsetupService = new corecmssystemsetupService();
                var systemsetup = systemsetupService.SelectDataFirst();
                List<corecmsprinttaskdetail> list = null;
                // SetOrderingCheck fills the print-task list by ref, and only a true result leads
                // to printing. Printing then also needs a selected Ordering detail in the scheme
                // named in the INI file, as in settlement.
                if (orderingServices.SetOrderingCheck(orderMaster, ref list))
                {
                    int printscheme_id = CommFunc.ConvertToInt32(IniFiles.ReadIniData("SystemPara", "printscheme_id"));
                    SignalPrintManager printManager = new SignalPrintManager();
                    corecmsprintschemedetail cmsprintschemedetail = new corecmsprintschemedetailServices().AsQueryable().Where(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.Ordering && p.selectedFlag == true&&p.printSchemeId== printscheme_id).First();
                    if (cmsprintschemedetail != null)
                    {
                        PrintBillModel printBill = new PrintBillModel();
                        printBill.printerId = cmsprintschemedetail.printSchemeId;
                        printManager.SetPrintOrdering(list, orderMaster, printBill, ref msg);
                    }
                }

                corecmsdiscountrulesServices discountrulesService = new corecmsdiscountrulesServices();
                // Discount rules are applied once the lines, tasks and feeds exist. Desk tags are
                // then updated and the master is fetched once more.
                discountrulesService.SetOrderingDiscount(orderMaster.orderId);

                corecmsfooddesktagServices deskTagService = new corecmsfooddesktagServices();
                deskTagService.UpdateDeskTag(orderMaster.deskId);

                orderMaster = masterBll.GetForUpdateOrderingMaster(orderMaster.orderId, AppConstVars.systemsetup.sumAmountDecimal);

                entry.status = 0;
                entry.msg = "下单成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }




        /// <summary>
        /// 退菜
        /// </summary>
        public static FromBodyModel FoodRefund(FromBodyModel entry)
        {
            try
            {
                corecmsfoodorderingServices orderingServices = new corecmsfoodorderingServices();
                string strJson = JsonConvert.SerializeObject(entry.data);
                FoodRefundReqModel reqModel = JsonConvert.DeserializeObject<FoodRefundReqModel>(strJson);
                string msg = "";
                // All the work happens in SetFoodRefund. A false result sends its message with
                // status 1, true sends "退菜成功.", and data stays as the request.
                bool flag = orderingServices.SetFoodRefund(reqModel, ref msg);

                entry.msg = flag ? "退菜成功." : msg;
                entry.status = flag ? 0 : 1;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// POS在线状态
        /// </summary>
        public static FromBodyModel Online(FromBodyModel entry)
        {
            try
            {
                // code is set to 0 on the entry that is posted back, so the reply no longer
                // carries 130; SetPrintPrePayment does the same.
                entry.code = 0;
                entry.status = 0;
                entry.data = "";
                entry.msg = "请求成功";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// 打印预结账单
        /// </summary>
        public static FromBodyModel SetPrintPrePayment(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel reqModel = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);


                SignalPrintManager print = new SignalPrintManager();
                // The bill model is built from orderId, the caller's userId and the PrePayment
                // bill type. The integer SetPrintPrePayment returns becomes status as is, and its
                // message becomes msg.
                PrintBillModel printBill = print.GetPrintBillModel(reqModel.orderId, entry.userId, (int)GlobalEnumVars.PrintbillType.PrePayment);
                string msg = "";
                var printStatus = print.SetPrintPrePayment(printBill, ref msg);

                entry.status = printStatus;
                entry.data = "";
                entry.code = 0;
                entry.msg = msg;
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }

            return entry;
        }

        /// <summary>
        /// Prints the settlement bill and a label for each master in a pushed order, taking that
        /// master's details from model.orderDetailList by orderId. The template is chosen as in the
        /// single-order overload, with sourceType 2 or 3 using TakeoutSettlement. A master whose
        /// scheme detail or template is missing ends the whole loop, so later masters in the list
        /// are not printed.
        /// </summary>
        public static bool SetOrderPrint(OrderReqModel model)
        {
            bool flag = false;

            List<corecmsfoodordermaster> orderMasterList = model.orderMasterList;
            List<corecmsfoodorderdetail> orderDetailList = model.orderDetailList;

            List<corecmsprintschemedetail> listPrintShemeDetails = new corecmsprintschemedetailServices().AsQueryable().Where(p => (p.billtypeId == (int)GlobalEnumVars.PrintbillType.Settlement || p.billtypeId == (int)GlobalEnumVars.PrintbillType.TakeoutSettlement) && p.selectedFlag == true).ToList();
            if (listPrintShemeDetails == null || listPrintShemeDetails.Count == 0)
                return flag;

            ReportServices services = new ReportServices();
            corecmsfoodordermasterServices masterService = new corecmsfoodordermasterServices();

            foreach (var orderMaster in orderMasterList)
            {
                corecmsprintschemedetail cmsprintschemedetail =
                    orderMaster.sourceType == 2 || orderMaster.sourceType == 3 ?
                    listPrintShemeDetails.Find(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.TakeoutSettlement && p.selectedFlag) :
                    listPrintShemeDetails.Find(p => p.billtypeId == (int)GlobalEnumVars.PrintbillType.Settlement && p.selectedFlag);

                if (cmsprintschemedetail == null)
                    return flag;

                corecmsprintbilltemplate template= new corecmsprintbilltemplateServices().GetById(cmsprintschemedetail.templateId);
                if (template == null)
                    return flag;

                List<corecmsfoodorderdetail> orderDetails = orderDetailList.Where(p => p.orderId == orderMaster.orderId).ToList();
                masterService.SetOrderDetailPrint(orderMaster, orderDetails);
                services.SetPrintSettlement(orderMaster, template, false);
                services.SetPrintLabel(orderMaster,false);
            }

            return flag;
        }


        /// <summary>
        /// 创建订单
        /// </summary>
        public static bool CreateFoodOrder(FromBodyModel entry)
        {
            try
            {
                // Returns true only when the service's CreateFoodOrder reports status 0. Every
                // exception, including an empty orderMasterList, gives false. The post-save steps
                // match CreateFoodOrderN, but only a flag is reported.
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderReqModel reqModel = JsonConvert.DeserializeObject<OrderReqModel>(strJson);
                bool isPrinted = false;
                if (entry.code == 131)
                {
                    long orderId = reqModel.orderMasterList[0].orderId;
                    var masterModel = new corecmsfoodordermasterServices().AsQueryable().Where(p => p.orderId == orderId).First();
                    if (masterModel != null)
                    {
                        isPrinted = masterModel.isPrint.GetValueOrDefault(false);
                    }
                }

                dynamic result = new corecmsfoodordermasterServices().CreateFoodOrder(reqModel);
                int resultStatus = (int)result.status;
                string msg = string.Empty;
                if (resultStatus == 0)
                {
                    corecmsexchangeServices corecmsexchangeServices = new corecmsexchangeServices();
                    corecmsexchange cmsexchange = corecmsexchangeServices.GetById(AppConstVars.sysUser.storeId) ?? new corecmsexchange();
                    cmsexchange.foodOrderId = reqModel.orderMasterList[0].orderId;
                    cmsexchange.foodOrderTime = reqModel.orderMasterList[0].modifyTime;
                    cmsexchange.timeStampPos = string.IsNullOrEmpty(cmsexchange.content) ? new PosExchangeModel() { storeId = AppConstVars.sysUser.storeId } : Sunny.UI.Json.Deserialize<PosExchangeModel>(cmsexchange.content);
                    cmsexchange.timeStampPos.order = cmsexchange.foodOrderTime;
                    cmsexchange.content = JsonConvert.SerializeObject(cmsexchange.timeStampPos);
                    //兼容本地订单推送mysql
                    corecmsexchangeServices.UpdateAsync(new corecmsexchange() { storeId = entry.storeId, foodOrderId= reqModel.orderMasterList[0].orderId, foodOrderTime= reqModel.orderMasterList[0].modifyTime,content= cmsexchange.content });

                    if (reqModel.orderMasterList[0].sourceType == 2 || reqModel.orderMasterList[0].sourceType == 3)
                    {
                        string meituan = IniFiles.ReadIniData("AcceptOrde", "Meituan");
                        string eleme = IniFiles.ReadIniData("AcceptOrde", "Eleme");
                        if (string.IsNullOrEmpty(meituan))
                        {
                            IniFiles.IniWriteValue("AcceptOrde", "Meituan", "0");
                            meituan = "0";
                        }
                        if (string.IsNullOrEmpty(eleme))
                        {
                            eleme = "0";
                            IniFiles.IniWriteValue("AcceptOrde", "Eleme", "0");
                        }
                        if (meituan == "1" && reqModel.orderMasterList[0].sourceType == 2 || eleme == "1" && reqModel.orderMasterList[0].sourceType == 3)
                        {
                            AdminUiCallBack res = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl).ConfirmWaimaiOrder(reqModel.orderMasterList[0].sourceType, AppConstVars.sysStore, reqModel.orderMasterList[0].orderId, ref msg);

                            if (res.code == 0)
                            {
                                new corecmsfoodordermasterServices().Update(a => new corecmsfoodordermaster { takeOutStatus = 1, isPrint = true }, a => a.orderId == reqModel.orderMasterList[0].orderId);
                                if (!isPrinted)
                                    SetOrderPrint(reqModel);
                            }

                        }
                        if (!isPrinted)
                            CommFunc.PlaySound(0);
                    }
                    else
                    {
                        if (!isPrinted)
                        {
                            CommFunc.sound(3);
                            SetOrderPrint(reqModel);
                            new corecmsfoodordermasterServices().Update(a => new corecmsfoodordermaster { isPrint = true }, a => a.orderId == reqModel.orderMasterList[0].orderId);
                        }
                    }

                    foreach (var item in reqModel.orderMasterList)
                    {
                        if (item.userId > 0 && item.userPoint > 0)
                        {
                            var cmsuser = new corecmsuserServices().GetById(item.userId);
                            new corecmsuserpointServices().SetPoint(item, AppConstVars.systemsetup.adminApiUrl, AppConstVars.sysUser, cmsuser, 16);
                        }
                    }
                }
                return resultStatus == 0;
            }
            catch (Exception)
            {
            }
            return false;

        }


        /// <summary>
        /// 创建订单
        /// </summary>
        public static FromBodyModel CreateFoodOrderN(FromBodyModel entry)
        {
            try
            {
                // Saves a pushed order through the order-master service. On status 0 it records
                // the order in the exchange row, handles takeout acceptance or printing, and books
                // member points. orderMasterList[0] is the order used for all single-order steps;
                // an empty list throws, and err.Message becomes msg.
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderReqModel reqModel = JsonConvert.DeserializeObject<OrderReqModel>(strJson);
                bool isPrinted = false;
                // Code 131 skips the duplicate filter, so the same order can arrive again. isPrint
                // is read from the stored order before saving, which lets the steps below skip the
                // sound and printing for an order already printed.
                if (entry.code == 131)
                {
                    long orderId = reqModel.orderMasterList[0].orderId;
                    var masterModel = new corecmsfoodordermasterServices().AsQueryable().Where(p => p.orderId == orderId).First();
                    if (masterModel != null)
                    {
                        isPrinted = masterModel.isPrint.GetValueOrDefault(false);
                    }
                }

                dynamic result = new corecmsfoodordermasterServices().CreateFoodOrder(reqModel);
                // The service result is dynamic: status, data and msg are read by name, and any
                // status other than 0 gives "订单推送失败".
                int resultStatus = (int)result.status;
                if (resultStatus == 0)
                {
                    corecmsexchangeServices corecmsexchangeServices = new corecmsexchangeServices();
                    // The exchange row is read with sysUser.storeId. Its content is parsed with
                    // Sunny.UI.Json into PosExchangeModel, or replaced by a new model for the
                    // store when empty. The order timestamp is set to the order's modifyTime and
                    // the content re-serialized; the write below uses entry.storeId and sends only
                    // these four fields.
                    corecmsexchange cmsexchange = corecmsexchangeServices.GetById(AppConstVars.sysUser.storeId) ?? new corecmsexchange();
                    cmsexchange.foodOrderId = reqModel.orderMasterList[0].orderId;
                    cmsexchange.foodOrderTime = reqModel.orderMasterList[0].modifyTime;
                    cmsexchange.timeStampPos = string.IsNullOrEmpty(cmsexchange.content) ? new PosExchangeModel() { storeId = AppConstVars.sysUser.storeId } : Sunny.UI.Json.Deserialize<PosExchangeModel>(cmsexchange.content);
                    cmsexchange.timeStampPos.order = cmsexchange.foodOrderTime;
                    cmsexchange.content = JsonConvert.SerializeObject(cmsexchange.timeStampPos);
                    //兼容本地订单推送mysql
                    corecmsexchangeServices.UpdateAsync(new corecmsexchange() { storeId = entry.storeId, foodOrderId = reqModel.orderMasterList[0].orderId, foodOrderTime = reqModel.orderMasterList[0].modifyTime, content = cmsexchange.content });

                    if (reqModel.orderMasterList[0].sourceType == 2 || reqModel.orderMasterList[0].sourceType == 3)
                    {
                        string meituan = IniFiles.ReadIniData("AcceptOrde", "Meituan");
                        string eleme = IniFiles.ReadIniData("AcceptOrde", "Eleme");
                        // A missing AcceptOrde key is written to the INI file as "0" and treated
                        // as "0", so automatic acceptance stays off until the key is set to "1".
                        if (string.IsNullOrEmpty(meituan))
                        {
                            IniFiles.IniWriteValue("AcceptOrde", "Meituan", "0");
                            meituan = "0";
                        }
                        if (string.IsNullOrEmpty(eleme))
                        {
                            eleme = "0";
                            IniFiles.IniWriteValue("AcceptOrde", "Eleme", "0");
                        }
                        string msg = string.Empty;
                        // && binds tighter than ||, so this reads (Meituan key "1" and sourceType
                        // 2) or (Eleme key "1" and sourceType 3). Only then is the order confirmed
                        // remotely. On res.code 0 it is marked takeOutStatus 1 and isPrint true,
                        // and it is printed unless already printed.
                        if (meituan == "1" && reqModel.orderMasterList[0].sourceType == 2 || eleme == "1" && reqModel.orderMasterList[0].sourceType == 3)
                        {
                            AdminUiCallBack res = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl).ConfirmWaimaiOrder(reqModel.orderMasterList[0].sourceType, AppConstVars.sysStore, reqModel.orderMasterList[0].orderId,ref msg);

                            if (res.code == 0)
                            {
                                new corecmsfoodordermasterServices().Update(a => new corecmsfoodordermaster { takeOutStatus = 1, isPrint = true }, a => a.orderId == reqModel.orderMasterList[0].orderId);
                                if (!isPrinted)
                                    SetOrderPrint(reqModel);
                            }

                        }
                        // Sound 0 plays for any takeout order not printed before, whether or not
                        // it was confirmed remotely.
                        if (!isPrinted)
                            CommFunc.PlaySound(0);
                    }
                    else
                    {
                        // For other sources, an order not yet printed plays sound 3 and is
                        // printed, then marked isPrint so a resend skips this block.
                        if (!isPrinted)
                        {
                            CommFunc.sound(3);
                            SetOrderPrint(reqModel);
                            new corecmsfoodordermasterServices().Update(a => new corecmsfoodordermaster { isPrint = true }, a => a.orderId == reqModel.orderMasterList[0].orderId);
                        }
                    }

                    foreach (var item in reqModel.orderMasterList)
                    {
                        // Points are booked for each master with a member and a userPoint above 0,
                        // and SetPoint receives 16 as its last argument.
                        if (item.userId > 0 && item.userPoint > 0)
                        {
                            var cmsuser = new corecmsuserServices().GetById(item.userId);
                            new corecmsuserpointServices().SetPoint(item, AppConstVars.systemsetup.adminApiUrl, AppConstVars.sysUser, cmsuser, 16);
                        }
                    }

                    entry.status = 0;
                    // On success, data and msg are taken from the service result rather than from
                    // the request.
                    entry.data = result.data;
                    entry.msg = (string)result.msg;
                }
                else
                {
                    entry.status = 1;
                    entry.msg = "订单推送失败";
                }
            }
            catch (Exception err)
            {
                entry.status = 1;
                entry.msg = err.Message;
            }
            return entry;
        }

        /// <summary>
        /// 设置打包
        /// </summary>
        public static FromBodyModel SetFoodParcel(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel model = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);

                var exp = Expressionable.Create<corecmsfoodordering>();

                // A positive id targets one line, otherwise every line of orderId is selected, as
                // in DiscountOrder.
                if (model.id > 0)
                    exp = exp.And(p => p.id == model.id);
                else
                    exp = exp.And(p => p.orderId == model.orderId);

                corecmsfoodorderingServices orderingService = new corecmsfoodorderingServices();
                List<corecmsfoodordering> orderingEntityList = orderingService.AsQueryable().Where(exp.ToExpression()).ToList();
                if (orderingEntityList == null || orderingEntityList.Count == 0)
                {
                    entry.status = 1;
                    entry.msg = "点菜明细不存在。";
                    return entry;
                }

                foreach (corecmsfoodordering item in orderingEntityList)
                {
                    // Every selected line gets parcel "打包", and all are saved in one
                    // InsertOrUpdate call through a new service instance.
                    item.parcel = "打包";
                }

                bool flag = new corecmsfoodorderingServices().InsertOrUpdate(orderingEntityList);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "保存失败。";
                    return entry;
                }

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// 设置待处理
        /// </summary>
        public static FromBodyModel SetFoodAwait(FromBodyModel entry)
        {
            try
            {
                string strJson = JsonConvert.SerializeObject(entry.data);
                OrderingReqModel model = JsonConvert.DeserializeObject<OrderingReqModel>(strJson);

                var exp = Expressionable.Create<corecmsfoodordering>();

                if (model.id > 0)
                    exp = exp.And(p => p.id == model.id);
                else
                    exp = exp.And(p => p.orderId == model.orderId);

                corecmsfoodorderingServices orderingService = new corecmsfoodorderingServices();
                List<corecmsfoodordering> orderingEntityList = orderingService.AsQueryable().Where(exp.ToExpression()).ToList();
                if (orderingEntityList == null || orderingEntityList.Count == 0)
                {
                    entry.status = 1;
                    entry.msg = "点菜明细不存在。";
                    return entry;
                }

                // orderId is taken from the lines in the loop. Selecting by id gives one line, and
                // selecting by orderId gives lines that all share that order.
                long orderId = 0;

                //记录这一批下单的记录号
                long batchId = YitIdHelper.NextId();

                // Example: lines with callType 0, 1 and 0. The first and third become 1 and share
                // batchId; the second keeps its values but is still saved. SetOrderingToPrint then
                // receives batchId, the order id and the Await bill type.
                foreach (corecmsfoodordering item in orderingEntityList)
                {
                    orderId = item.orderId;
                    if (item.callType == 0)
                    {
                        item.callType = 1;
                        item.batchId = batchId;
                    }
                }

                bool flag = orderingService.InsertOrUpdate(orderingEntityList);
                if (!flag)
                {
                    entry.status = 1;
                    entry.msg = "保存失败。";
                    return entry;
                }

                orderingService.SetOrderingToPrint(batchId, orderId, (int)GlobalEnumVars.PrintbillType.Await);

                entry.status = 0;
                entry.msg = "操作成功.";
            }
            catch (Exception ex)
            {
                entry.status = 1;
                entry.msg = "请求失败";
                entry.data = ex.Message;
            }
            return entry;
        }

        /// <summary>
        /// Fetches the store's food data from the admin API into the exchange entity. Before the
        /// first call, both timestamp models are replaced by new empty ones and status is set true,
        /// and that same entity is then passed to every fetch. The calls run in a fixed sequence
        /// from categories through foods, specs, feeds, tasks and packs to task bindings. An
        /// exception stops the remaining calls silently, and with no exchange row nothing is
        /// fetched.
        /// </summary>
        private static void DownLoadFoodList()
        {
            corecmsexchange entity = new corecmsexchangeServices().GetById(AppConstVars.sysUser.storeId);
            string msg = "";
            if (entity != null)
            {
                entity.timeStampPos = new PosExchangeModel();
                entity.timeStampRmo = new PosExchangeModel();
                PosRemoteServices remoteServices = new PosRemoteServices(AppConstVars.systemsetup.adminApiUrl);
                try
                {
                    entity.status = true;

                    //门店菜品分类
                    remoteServices.GetFoodCategory(AppConstVars.sysStore, AppConstVars.sysUser, entity);

                    //门店菜品
                    remoteServices.GetFoodList(AppConstVars.sysStore, AppConstVars.sysUser, entity, ref msg);

                    //门店菜品规格
                    remoteServices.GetFoodSpec(AppConstVars.sysStore, AppConstVars.sysUser, entity);

                    //门店菜品加料分类
                    remoteServices.GetFeedCategory(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品加料
                    remoteServices.GetFoodFeed(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品绑定加料
                    remoteServices.GetFoodDetailFeed(AppConstVars.sysStore, AppConstVars.sysUser, entity);

                    //门店菜品口味分类
                    remoteServices.GetFoodTaskCategory(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品口味
                    remoteServices.GetFoodTask(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品套餐
                    remoteServices.GetFoodPack(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品套餐明细
                    remoteServices.GetFoodPackDetail(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                    //门店菜品绑定口味
                    remoteServices.GetFoodDetailTask(AppConstVars.sysStore, AppConstVars.sysUser, entity);
                }
                catch { }
            }
        }
    }
}
