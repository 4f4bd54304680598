/*
 * Read-only detail window for one seal-usage note. Given a note id, it fills the form fields from
 * the note record and splits the attached files into a document grid and an image grid. Clicking a
 * file's link fetches its bytes, writes them to a temporary folder and opens the file. Closing the
 * window by either route deletes that folder. The parameterless constructor never calls InitData,
 * so it shows an empty form.
 */
using SealManamer.DBServer;
using SealManamer.Helper;
using SealManamer.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace SealManamer.UI
{
    /// <summary>
    /// DeatilInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DeatilInfo : Window
    {
        public DeatilInfo()
        {
            InitializeComponent();
        }

        public string noteId;
        /// <summary>
        /// Files whose FileType is "1" go in list, which is bound to gridAlarm; listImg holds every
        /// other file and is bound to gridAlarm2.
        /// </summary>
        public List<SealFileDoc> list = new List<SealFileDoc>();
        public List<SealFileDoc> listImg = new List<SealFileDoc>();
        public DeatilInfo(string _noteId)
        {
            InitializeComponent();
            this.noteId = _noteId;
            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            SqliteData.Model.SealNoteModel model = DBServer_Query.GetSealNoteModelByNoteId(noteId);           
            //记录不存在或查询失败时不显示内容
            if (model == null)
            {
                return;
            }
            SealContentCbx.Text =model.SealType;
            DepartmentCbx.Text = model.SealDepartment;
            ApplyerCbx.Text = model.SignApplyer;
            ApproverCbx.Text = model.SignApprover;
            OperatorCbx.Text = model.SealOperator;
            txtUseSealNo.Text = model.SignNumber.ToString();
            dpSignTime.Text = model.SignTime.ToString();
            txtSignReason.Text = model.SignReason;
            //查询文件列表
            SqliteData.Model.SealFileModel[] fileModel = DBServer_Query.GetSealFileModelByNoteId(noteId);
            // A null file array from the query is treated as empty, so a note without files still
            // shows its fields, with empty grids.
            foreach (SqliteData.Model.SealFileModel fm in fileModel ?? new SqliteData.Model.SealFileModel[0])
            { 
                SealFileDoc doc = new SealFileDoc();
                doc.FileId = fm.FileId;
                doc.FileName = fm.FileName;
                doc.Operator = "查看";
                doc.Suffix = fm.FileSuffix;
                // Only "1" marks a document; any other value is labelled an image, so the image
                // branch below catches every file that is not a document.
                doc.FileType = fm.FileType.Equals("1") ? "电子文档" : "电子图片";
                if (doc.FileType.Equals("电子文档"))
                    list.Add(doc);
                else if (doc.FileType.Equals("电子图片"))
                    listImg.Add(doc);
            }
            // Clearing ItemsSource first makes the grid rebind even if the same list instance is
            // assigned again.
            gridAlarm.ItemsSource = null;
            gridAlarm.ItemsSource = list;
            gridAlarm2.ItemsSource = null;
            gridAlarm2.ItemsSource = listImg;
        }
        /// <summary>
        /// 设置行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridAlarm_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets the header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 操作列超链接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure here, such as a sender that is not a DataGrid, no selected row or a
                // missing file record, is logged by the catch and nothing opens.
                DataGrid dg = sender as DataGrid;
                SealFileDoc selectRow = (dg.SelectedItem as SealFileDoc);
                SqliteData.Model.SealFileDataModel fileModel = DBServer_Query.GetSealFileDataModelByNoteId(selectRow.FileId);                
                if (!System.IO.Directory.Exists(LogHelper.tmpPath))
                    System.IO.Directory.CreateDirectory(LogHelper.tmpPath);
                // The name is a 14-digit timestamp at one-second resolution, an underscore and the
                // stored suffix, so two opens within one second write to the same path and the
                // later one overwrites it.
                string path = LogHelper.tmpPath + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + selectRow.Suffix;
                System.IO.File.WriteAllBytes(path, fileModel.FileData);
                // Process.Start given a file path opens it in the program associated with its
                // extension.
                System.Diagnostics.Process.Start(path);
            }
            catch(Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (System.IO.Directory.Exists(LogHelper.tmpPath))
                {
                    // The recursive delete removes every temporary file opened from this window;
                    // errors, such as a file still held open by its viewer, are ignored so closing
                    // goes ahead.
                    System.IO.Directory.Delete(LogHelper.tmpPath, true);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.IO.Directory.Exists(LogHelper.tmpPath))
                {
                    System.IO.Directory.Delete(LogHelper.tmpPath, true);
                }
            }
            catch
            {

            }
            this.Close();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch { }
        }
    }
}
