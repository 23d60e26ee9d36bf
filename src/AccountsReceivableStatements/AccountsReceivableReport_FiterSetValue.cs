/*
 * Sets the status option F_ALL_GROUP to 1 once the filter form's data is bound, so the form opens
 * on that choice.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Pilot.Report.Exploitation.AccountsReceivableStatements
{
    [Description("【过滤表单插件】应收收款对账报表【默认全部订单】"), HotUpdate]
    public class AccountsReceivableFiter : AbstractDynamicFormPlugIn    // 过滤表单插件【默认设置->>筛选全部订单】
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // This runs after the base binding, so it replaces whatever value the binding left in
            // the field.
            this.View.Model.SetValue("F_ALL_GROUP", 1);  // 进入页面默认值
        }
    }
}
