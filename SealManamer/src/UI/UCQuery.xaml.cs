/*
 * Query screen for seal-use records, with filter boxes filled from the dictionary lists, date
 * pickers, a paged grid and CSV export. GetPagingModel turns the controls and currentIndex into a
 * SealPagingModel. LoadPage sends that model through DBServer_Query, fills the grid and recomputes
 * totalPage, which the Previous and Next buttons use as bounds. Export reuses the same conditions
 * through GetExportList.
 */
using Microsoft.Win32;
using SealManamer.DBServer;
using SealManamer.Helper;
using SealManamer.Model;
using SqliteData.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SealManamer.UI
{
    /// <summary>
    /// UCQuery.xaml 的交互逻辑：印章查询
    /// </summary>
    public partial class UCQuery : UserControl
    {
        /// <summary>
        /// 当前页
        /// </summary>
        private int currentIndex = 1;
        /// <summary>
        /// 总页数
        /// </summary>
        private int totalPage = 0;

        public UCQuery()
        {
            InitializeComponent();
            // A null list is replaced with an empty one, so the blank entry can still be inserted.
            List<string> sealTypes = DBServer_Dictionary.GetSealType() ?? new List<string>();
            // The empty first entry lets the box be left blank.
            sealTypes.Insert(0, "");
            SealContentCbx.ItemsSource = sealTypes;
            List<string> departments = DBServer_Dictionary.GetDepartment() ?? new List<string>();
            departments.Insert(0, "");
            DepartmentCbx.ItemsSource = departments;
        }

        /// <summary>
        /// 按界面上的条件生成查询模型，结束日期当天也包括在内
        /// </summary>
        private SealPagingModel GetPagingModel()
        {
            SealPagingModel model = new SealPagingModel();
            // PageLine is parsed on every query, so a non-numeric setting throws here.
            model.PageSize = int.Parse(Config.ReadConfig().PageLine);
            model.CurrentIndex = currentIndex;
            model.SealType = SealContentCbx.Text;
            model.SealDepartment = DepartmentCbx.Text;
            model.StartTime = dpStartTime.SelectedDate;
            // A picked end day D becomes D+1 at 00:00, and the Less condition excludes that
            // instant. A record at 23:59 on day D is therefore still included.
            model.EndTime = dpEndTime.SelectedDate == null ? (DateTime?)null : dpEndTime.SelectedDate.Value.AddDays(1);
            return model;
        }

        /// <summary>
        /// 查询当前页
        /// </summary>
        private void LoadPage()
        {
            SealPagingModel model = GetPagingModel();
            SealNotePagingDataModel[] rows = DBServer_Query.GetNoteList(model);
            // Null means the query failed; the grid and the page text keep their previous
            // contents.
            if (rows == null)
            {
                MessageBox.Show("查询失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // Every row carries the same total, so the first row is enough; an empty page gives 0.
            int totalCount = rows.Length > 0 ? rows[0].TotalCount : 0;
            // Ceiling division. For example, 21 records at 20 per page gives (21+19)/20 = 2 pages,
            // and 0 records gives 0 pages.
            totalPage = (totalCount + model.PageSize - 1) / model.PageSize;
            gridAlarm.ItemsSource = null;
            gridAlarm.ItemsSource = rows.Select(row => new SealNoteShow
            {
                noteId = row.NoteId,
                SealType = row.SealType,
                SealDepartment = row.SealDepartment,
                SealApplyer = row.SignApplyer,
                SealApprover = row.SignApprover,
                SealOperator = row.SealOperator,
                SignNumber = row.SignNumber.ToString(),
                SignTime = row.SignTime.ToString("yyyy-MM-dd HH:mm"),
                SignReason = row.SignReason,
                Operator = "查看"
            }).ToList();
            // With no records, the text shows page 0 of 0 instead of page 1 of 0.
            tbkPage.Text = string.Format("第{0}/{1}页，共{2}条", totalPage == 0 ? 0 : currentIndex, totalPage, totalCount);
        }

        //查询
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A new search restarts at page 1, so the index cannot point past the new result.
            currentIndex = 1;
            LoadPage();
        }

        //上一页
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (currentIndex > 1)
            {
                currentIndex--;
                LoadPage();
            }
        }

        //下一页
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // totalPage comes from the last load. Before any query it is 0, so Next does nothing.
            if (currentIndex < totalPage)
            {
                currentIndex++;
                LoadPage();
            }
        }

        /// <summary>
        /// 设置行号
        /// </summary>
        private void gridAlarm_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so rows are numbered from 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 操作列超链接：查看详情
        /// </summary>
        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's DataContext is the row's SealNoteShow, whose noteId opens the detail
            // dialog.
            SealNoteShow row = ((Hyperlink)e.OriginalSource).DataContext as SealNoteShow;
            new DeatilInfo(row.noteId).ShowDialog();
        }

        /// <summary>
        /// CSV 字段，含逗号、引号或换行时加引号
        /// </summary>
        private static string Csv(object value)
        {
            string text = Convert.ToString(value);
            // Example: a,b becomes "a,b" and say "x" becomes "say ""x""". Plain text is left as it
            // is, and null becomes an empty field.
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        //导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV文件|*.csv";
            dialog.FileName = "用章记录" + DateTime.Now.ToString("yyyyMMdd") + ".csv";
            // Anything other than true, including a closed dialog, cancels the export before any
            // query is run.
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // A null result is turned into an exception inside the try block, so it is logged and
            // reported the same way as a write failure.
            SealNotePagingDataModel[] rows = DBServer_Query.GetExportList(GetPagingModel());
            try
            {
                if (rows == null)
                {
                    throw new InvalidOperationException("查询用章记录失败");
                }
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("印章类型,用章部门,申请人,批准人,经办人,用章次数,用章时间,用章事由");
                foreach (SealNotePagingDataModel row in rows)
                {
                    // Field order matches the header line, and every value passes through Csv.
                    builder.AppendLine(string.Join(",", new object[] { row.SealType, row.SealDepartment, row.SignApplyer, row.SignApprover, row.SealOperator, row.SignNumber, row.SignTime.ToString("yyyy-MM-dd HH:mm"), row.SignReason }.Select(Csv)));
                }
                // Encoding.UTF8 writes a byte-order mark ahead of the text.
                File.WriteAllText(dialog.FileName, builder.ToString(), Encoding.UTF8);
                MessageBox.Show(string.Format("已导出{0}条用章记录！", rows.Length), "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                MessageBox.Show("导出失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
