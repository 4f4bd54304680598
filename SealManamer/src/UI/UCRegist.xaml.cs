/*
 * Seal-use registration form. It fills the drop-downs from the dictionary tables and keeps
 * attached documents and images, taken from disk or the camera dialog, in memory until they are
 * saved. On save it builds one SealNoteModel with its file records and file contents and passes it
 * to DBServer_Note.InsertNote. Documents and images sit in two lists shown in two grids, and their
 * bytes sit in fileDatas under the same FileId, so adding, removing and clearing change both
 * together. Only after a successful insert are newly typed drop-down values added to the
 * dictionary, isChangedFileds set, and the form reset and reloaded.
 */
using Microsoft.Win32;
using Origin.Threading;
using SealManamer.DBServer;
using SealManamer.Helper;
using SealManamer.Model;
using SqliteData.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Video;

namespace SealManamer.UI
{
    /// <summary>
    /// UCRegist.xaml 的交互逻辑：印章登记
    /// </summary>
    public partial class UCRegist : UserControl
    {
        /// <summary>
        /// 新增了印章类型、部门或人员时为 true，印章查询页据此刷新
        /// </summary>
        public static bool isChangedFileds = false;

        /// <summary>
        /// Documents (file type "1") waiting to be saved, bound to gridAlarm; images of any other
        /// type go to listImg and gridAlarm2, and the grids see changes only through RefreshGrids.
        /// </summary>
        public List<SealFileDoc> list = new List<SealFileDoc>();
        public List<SealFileDoc> listImg = new List<SealFileDoc>();
        /// <summary>
        /// 待保存文件的内容，按 FileId
        /// </summary>
        private Dictionary<string, byte[]> fileDatas = new Dictionary<string, byte[]>();

        public UCRegist()
        {
            // InitializeComponent has to come first, because InitData writes to the combo boxes
            // and the date picker that it creates.
            InitializeComponent();
            InitData();
        }

        /// <summary>
        /// 初始化下拉列表
        /// </summary>
        private void InitData()
        {
            // Also called after every successful save, so values added then appear in the lists.
            SealContentCbx.ItemsSource = DBServer_Dictionary.GetSealType();
            DepartmentCbx.ItemsSource = DBServer_Dictionary.GetDepartment();
            // Each person list is filtered by the same role text that btnSave_Click passes to
            // AddSealPerson, so a newly saved applicant reappears only in the applicant list.
            ApplyerCbx.ItemsSource = DBServer_Dictionary.GetSealPerson("申请人");
            ApproverCbx.ItemsSource = DBServer_Dictionary.GetSealPerson("批准人");
            OperatorCbx.ItemsSource = DBServer_Dictionary.GetSealPerson("经办人");
            dpSignTime.SelectedDate = DateTime.Today;
        }

        private void RefreshGrids()
        {
            // The lists are plain List<T> without change notification, and assigning the same
            // instance again is not seen as a change, so ItemsSource is set to null first to make
            // each grid re-read its rows.
            gridAlarm.ItemsSource = null;
            gridAlarm.ItemsSource = list;
            gridAlarm2.ItemsSource = null;
            gridAlarm2.ItemsSource = listImg;
        }

        /// <summary>
        /// 添加一个待保存的文件，fileType 为 "1" 电子文档或 "2" 电子图片
        /// </summary>
        private void AddFile(string fileType, string fileName, byte[] data)
        {
            SealFileDoc doc = new SealFileDoc();
            // Each file gets a fresh id, so adding the same file twice gives two rows and two
            // saved files.
            doc.FileId = ObjectId.NewId().ToString();
            doc.FileName = fileName;
            // Suffix keeps the leading dot: "scan.PDF" gives ".PDF", and a name without an
            // extension gives an empty string.
            doc.Suffix = Path.GetExtension(fileName);
            doc.FileType = fileType.Equals("1") ? "电子文档" : "电子图片";
            // The fixed text "删除" for the row's operation column, not a person's name.
            doc.Operator = "删除";
            // The grid rows carry only names; the bytes wait here under the same id until save,
            // removal or reset.
            fileDatas[doc.FileId] = data;
            if (fileType.Equals("1"))
                list.Add(doc);
            else
                listImg.Add(doc);
            RefreshGrids();
        }

        private void AddFiles(string fileType, string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = filter;
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == true)
            {
                foreach (string file in dialog.FileNames)
                {
                    // Each file is read whole into memory; if one cannot be read, the exception
                    // leaves the loop and the files before it stay added.
                    AddFile(fileType, Path.GetFileName(file), File.ReadAllBytes(file));
                }
            }
        }

        //添加文档
        private void btnAddDoc_Click(object sender, RoutedEventArgs e)
        {
            AddFiles("1", "所有文件|*.*");
        }

        //添加图片
        private void btnAddImg_Click(object sender, RoutedEventArgs e)
        {
            AddFiles("2", "图片文件|*.jpg;*.jpeg;*.png;*.bmp|所有文件|*.*");
        }

        //拍照
        private void btnPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (FormVideoAforge form = new FormVideoAforge(enableEvent: false, checkItemSelect: false))
                {
                    if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            form.VideoMainImage.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                            // The name is 拍照 plus the time to the second as 14 digits; two photos
                            // in the same second share a name but get different ids.
                            AddFile("2", "拍照" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg", stream.ToArray());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from opening the camera to encoding the JPEG, is logged and
                // reported with the same message.
                LogHelper.Log(ex);
                MessageBox.Show("拍照失败，请检查摄像头！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 操作列超链接：移除文件
        /// </summary>
        private void DataGridHyperlinkColumn_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's DataContext is the row object. It is removed from both lists because
            // it may be in either, and Remove on the other list just returns false.
            SealFileDoc doc = ((Hyperlink)e.OriginalSource).DataContext as SealFileDoc;
            list.Remove(doc);
            listImg.Remove(doc);
            fileDatas.Remove(doc.FileId);
            RefreshGrids();
        }

        /// <summary>
        /// 下拉框中输入的新值加入字典
        /// </summary>
        private void AddNewValue(ComboBox box, Action<string> add)
        {
            string value = box.Text.Trim();
            // Items holds what InitData loaded, so a value picked from the list, or typed exactly
            // like one, is not added again.
            if (!box.Items.Contains(value))
            {
                add(value);
                isChangedFileds = true;
            }
        }

        //保存
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int signNumber;
            if (SealContentCbx.Text.Trim().Equals("") || DepartmentCbx.Text.Trim().Equals("") || ApplyerCbx.Text.Trim().Equals("") ||
                ApproverCbx.Text.Trim().Equals("") || OperatorCbx.Text.Trim().Equals("") || dpSignTime.SelectedDate == null)
            {
                MessageBox.Show("印章类型、用章部门、申请人、批准人、经办人和用章时间不能为空！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // "3" gives 3; "0", "-1", "2.5" or any other text is refused.
            if (!int.TryParse(txtUseSealNo.Text.Trim(), out signNumber) || signNumber <= 0)
            {
                MessageBox.Show("用章次数应为正整数！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            SealNoteModel note = new SealNoteModel();
            note.NoteId = ObjectId.NewId().ToString();
            note.SealType = SealContentCbx.Text.Trim();
            note.SealDepartment = DepartmentCbx.Text.Trim();
            note.SignApplyer = ApplyerCbx.Text.Trim();
            note.SignApprover = ApproverCbx.Text.Trim();
            note.SealOperator = OperatorCbx.Text.Trim();
            note.SignNumber = signNumber;
            // Keeps the picked date but takes the current time of day: a date picked while the
            // clock shows 14:30:05 is saved as that date at 14:30:05.
            note.SignTime = dpSignTime.SelectedDate.Value.Date.Add(DateTime.Now.TimeOfDay);
            note.SignReason = txtSignReason.Text.Trim();
            // Documents come before images, and the display type is mapped back to "1" or "2" as
            // AddFile assigned it.
            note.Files = list.Concat(listImg).Select(doc => new SealFileModel
            {
                FileId = doc.FileId,
                NoteId = note.NoteId,
                FileName = doc.FileName,
                FileSuffix = doc.Suffix,
                FileType = doc.FileType.Equals("电子文档") ? "1" : "2"
            }).ToArray();
            // Every listed file has an entry in fileDatas, because adding, removing and clearing
            // change rows and bytes together.
            note.FileDatas = note.Files.Select(file => new SealFileDataModel { FileId = file.FileId, FileData = fileDatas[file.FileId] }).ToArray();
            if (DBServer_Note.InsertNote(note))
            {
                // These run only after a successful insert and before btnClear_Click, which
                // empties the box text they read.
                AddNewValue(SealContentCbx, DBServer_Dictionary.AddSealType);
                AddNewValue(DepartmentCbx, DBServer_Dictionary.AddDepartment);
                AddNewValue(ApplyerCbx, name => DBServer_Dictionary.AddSealPerson("申请人", name));
                AddNewValue(ApproverCbx, name => DBServer_Dictionary.AddSealPerson("批准人", name));
                AddNewValue(OperatorCbx, name => DBServer_Dictionary.AddSealPerson("经办人", name));
                MessageBox.Show("用章登记成功！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // The null arguments are never read. InitData then reloads the lists with any new
                // values.
                btnClear_Click(null, null);
                InitData();
            }
            else
            {
                MessageBox.Show("用章登记失败，请重试！", "系统提示", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        //重置
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            SealContentCbx.Text = "";
            DepartmentCbx.Text = "";
            ApplyerCbx.Text = "";
            ApproverCbx.Text = "";
            OperatorCbx.Text = "";
            // The usage count goes back to 1, which passes the positive-integer check on save.
            txtUseSealNo.Text = "1";
            dpSignTime.SelectedDate = DateTime.Today;
            txtSignReason.Text = "";
            list.Clear();
            listImg.Clear();
            fileDatas.Clear();
            RefreshGrids();
        }
    }
}
