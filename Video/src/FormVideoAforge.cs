/*
 * Shows a live preview from a DirectShow camera, with an optional second camera, and captures a
 * still image for the caller. AForge frame handlers run off the UI thread. Each one copies its
 * frame and posts the display copy to a PictureBox through BeginInvoke; the main handler also
 * keeps an unmarked copy in mainImage under syncLock. The Paint handler draws overlays on the main
 * preview: a center cross, a centered cut frame whose size in control pixels is kept in crossSize,
 * or a draggable square scan window with the area outside it dimmed. The capture button copies the
 * images under the same lock, converts the cut size to image pixels with GetCrossSize, then either
 * raises VideoImageGet_Event or closes with DialogResult.OK. Closing stops both devices and
 * disposes the drawing objects.
 */
using System;
using System.Runtime;
using System.Data;
using System.Windows.Forms;

using System.Drawing;

using System.Reflection;

using AForge.Video;
using AForge.Video.DirectShow;
using System.ComponentModel;
using System.Linq;

using System.Drawing.Drawing2D; 

namespace Video
{
/// <summary>
/// Video 的摘要描述。
/// </summary>
public class FormVideoAforge : System.Windows.Forms.Form
{
	#region 成员变量

    /// <summary>
    /// Video input devices, enumerated once in the constructor; both combo boxes are filled in the
    /// same order, so a combo index is also an index into this list.
    /// </summary>
    private FilterInfoCollection allDevice = null;
    /// <summary>
    /// Replaced only after a new device has started; stopped when another device is chosen and when
    /// the form closes.
    /// </summary>
    private VideoCaptureDevice mainDevice = null;
    private VideoCaptureDevice subDevice = null;

    /// <summary>
    /// 主摄像头图形
    /// </summary>
    private Bitmap mainImage = null;
    /// <summary>
    /// 显示中心点
    /// </summary>
    private bool showCenterPoint = false;
    /// <summary>
    /// 主摄像头基准宽度
    /// </summary>
    private int MainDatumWdith = 1600;
    /// <summary>
    /// 副摄像头基准宽度
    /// </summary>
    private int SubmainDatumWdith = 640;
    /// <summary>
    /// 主摄像头选中项
    /// </summary>
    private int MainSelectedIndex = -1;
    /// <summary>
    /// 副摄像头选中项
    /// </summary>
    private int SubMainSelectedIndex = -1;
    /// <summary>
    /// 裁剪标识
    /// </summary>
    private bool cutImage = false;
    /// <summary>
    /// 十字线条
    /// </summary>
    private Pen dotLine=null;
    /// <summary>
    /// 实线
    /// </summary>
    private Pen sline =null;
    /// <summary>
    /// 裁剪十字
    /// </summary>
    private System.Drawing.Size crossSize=System.Drawing.Size.Empty;
    /// <summary>
    /// 裁剪提示块
    /// </summary>
    private System.Drawing.SolidBrush  brush=null;
    /// <summary>
    /// 角标画笔
    /// </summary>
    private Pen anglePen=null;
    /// <summary>
    /// PictureBox实际照片大小与控件大小之比
    /// </summary>
    private float imageRatio = 1.0F;
    /// <summary>
    /// 提示语
    /// </summary>
    private string tips = "请把二维码摆正后放到识别框中。";
    /// <summary>
    /// 提示语字体
    /// </summary>
    private Font tipsFont = null;
    /// <summary>
    ///  提示语格式
    /// </summary>
    private StringFormat tipsFormat = null;
    /// <summary>
    /// 开始移动矩形
    /// </summary>
    private bool isMoving = false;
    /// <summary>
    /// 移动起点
    /// </summary>
    private PointF startPoint = PointF.Empty;
    /// <summary>
    /// 移动矩形显示起点
    /// </summary>
    private PointF srcRectPoint = PointF.Empty;
    /// <summary>
    /// 二维码识别框
    /// </summary>
    private RectangleF barcodeRectangle;
    /// <summary>
    /// 是否为二维码扫描界面
    /// </summary>
    private bool barcoded = false;
    /// <summary>
    /// 线程计数
    /// </summary>
    private volatile int threadCount = 0;
    /// <summary>
    /// 线程计数
    /// </summary>
    private Object threadCountLocker = new Object();

    /// <summary>
    /// 加图像锁
    /// </summary>
    private Object syncLock = new Object();

    #endregion


    /// <summary>
    /// 物品跟踪标识
    /// </summary>
    public bool SignImage { get; set; }

    /// <summary>
    ///是否旋转图片
    /// </summary>
    public bool RotateImage { get; set; }

    /// <summary>
    /// 返回采集的主图像
    /// </summary>
    public Image VideoMainImage { get; set; }
    /// <summary>
    /// 返回采集的子图像
    /// </summary>
    public Image VideoSubImage { get; set; }
    /// <summary>
    /// 返回项目的备注
    /// </summary>
    public string VideoMemo { get; set; }
    /// <summary>
    /// 返回条码的数据类型
    /// </summary>
    public DataTable VideoItemsSource { get; set; }
    /// <summary>
    /// 返回采集的裁剪尺寸
    /// </summary>
    public Size VideoCenterCutSize { get; set; }

    /// <summary>
    /// 中心裁剪区域，百分比
    /// </summary>
    public float VideoCenterCutPercentage { get; set; }
	
    /// <summary>
    /// 图像采集完成后引发的返回事件
    /// </summary>
    public event CameraPictureGetEventHandler VideoImageGet_Event;
    /// <summary>
    /// Does nothing when no handler is subscribed. Handlers run synchronously on the calling
    /// thread, which is the UI thread when called from btnGetImage_Click.
    /// </summary>
    internal void OnCameraPictureGet(Image mainImage, Image subImage, string memo, Size cutSize)
    {
        if (this.VideoImageGet_Event != null)
        {
            this.VideoImageGet_Event(mainImage, subImage, memo, cutSize);
        }
    }
	
    /// <summary>
    /// 条码窗口传来的采集项目是否检查项目选择
    /// </summary>
    private bool CheckSelect { get; set; }
    
    /// <summary>
    /// 条码窗口传来的是否为条码窗口
    /// </summary>
    private bool Barcode { get; set; }
    /// <summary>
    /// 是否向调用方发送事件模式。 false表示返回值模式 
    /// </summary>
    private bool EnableEvent { get; set; }
 
    private System.Windows.Forms.PictureBox picMainImage;
    private System.Windows.Forms.PictureBox picSubImage;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ComboBox cboSubDevices;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox cboMainDevices;
    private System.Windows.Forms.ComboBox cboMainClass;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button btnCloseForm;
    private System.Windows.Forms.Button btnGetImage;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.CheckBox chbShowCenter;
    private System.Windows.Forms.CheckBox chkRoteImage;
    private System.Windows.Forms.CheckBox chkGoodsSign;/// <summary>
    /// 必须的设计器变量。
    /// </summary>
    private System.ComponentModel.Container components = null;



    /// <summary>
    /// enableEvent chooses between raising VideoImageGet_Event and closing with DialogResult.OK;
    /// the two widths are target resolutions passed to SetCapabilitiesByDatumWdith; checkItemSelect
    /// makes an item choice required before capture.
    /// </summary>
    public FormVideoAforge(bool enableEvent = true, bool enableSubVideo=false, bool maxForm = false, int mainDatumWdith = 1600, int submainDatumWdith = 640, bool checkItemSelect = true)
    {
        //构造函数
        InitializeComponent();
        RotateImage = false;
        // CheckedChanged is already wired, so this sets RotateImage to true right after it was set
        // to false, and frames start out rotated.
        this.chkRoteImage.Checked = true;
        SignImage = false;
        if (maxForm)
            this.WindowState = FormWindowState.Maximized;
        MainDatumWdith = mainDatumWdith;
        SubmainDatumWdith = submainDatumWdith;
        EnableEvent = enableEvent;
        this.groupBox1.Enabled = enableSubVideo;
        CheckSelect = checkItemSelect;

        // Dash pattern 5 on, 5 off, in units of the pen width.
        dotLine = new Pen(Color.OrangeRed, 2);
        dotLine.DashStyle = DashStyle.Custom;
        dotLine.DashPattern = new float[] { 5, 5 };

        sline = new Pen(Color.Blue, 2);

        // Any failure here is swallowed and the form still opens, possibly with empty device
        // lists.
        try
        {
            allDevice = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            // With no camera there is nothing to capture, so the capture button is disabled.
            if (allDevice == null || allDevice.Count == 0)
            {
                btnGetImage.Enabled = false;
            }
            else
            {
                this.cboMainDevices.Items.Clear();
                this.cboSubDevices.Items.Clear();
                foreach (FilterInfo devInfo in allDevice)
                {
                    this.cboMainDevices.Items.Add(devInfo.Name);
                    this.cboSubDevices.Items.Add(devInfo.Name);
                }

                // No second device is selected, so no second camera starts until the user picks
                // one.
                this.cboSubDevices.SelectedIndex = -1;
                // Raises cboMainDevices_SelectedIndexChanged, so the first device is opened and
                // started while the constructor is still running.
                this.cboMainDevices.SelectedIndex = 0;

                //默认选择第一个设备
                this.MainSelectedIndex = 0;
            }
        }
        catch { }
    }
    /// <summary>
    /// 二维码识别添加的构造函数
    /// </summary>
    /// <param name="mainDatumWdith">选择的设备的使用的分辨率的长度</param>
    /// <param name="percentageOfDisplay">显示二维码的扫描区域的百分比</param>
    public FormVideoAforge(int mainDatumWdith, float percentageOfDisplay,bool barcode=true): this(true,false,false,mainDatumWdith,640,true)
    {
        // Chains to the main constructor with events on, no sub camera, no maximize, a sub width
        // of 640 and item selection required. barcode true selects the scan-window overlay; false
        // selects the center cut frame.
        VideoCenterCutPercentage = percentageOfDisplay;
        cutImage =! barcode;
        Barcode = barcode;
        threadCount = 0;

        // Creating anglePen and brush here is what enables the cut and barcode overlays, because
        // Paint returns before drawing them while either is null; forms built only with the other
        // constructor get just the center cross.
        anglePen = new Pen(Color.Yellow, 2);

        dotLine = new Pen(Color.LightGray, 1);
        dotLine.DashStyle = DashStyle.Custom;
        dotLine.DashPattern = new float[] { 4,4};

        sline = new Pen(Color.LightGray, 2);

        // Black with alpha 125 of 255, used to dim everything outside the scan window.
        brush = new SolidBrush(Color.FromArgb(125, 0, 0, 0));

        tipsFont = new Font("微软雅黑", 18);
        tipsFormat = new StringFormat();
        tipsFormat.Alignment = StringAlignment.Center;
        tipsFormat.LineAlignment = StringAlignment.Center;
    }

    

    /// <summary>
    /// 根据分辨率的宽度设置摄像设备的分辨率
    /// </summary>
    /// <param name="para"></param>
    /// <param name="device"></param>
    private void SetCapabilitiesByDatumWdith(int para, VideoCaptureDevice device)
    {
        // With no reported capabilities the device keeps its own default resolution.
        if (device.VideoCapabilities.Length == 0)
        { }
        else
        {
            // Several capabilities can share a width; among exact matches the tallest frame is
            // chosen.
            var result = device.VideoCapabilities.Where(w => w.FrameSize.Width.Equals(para));
            if (result != null && result.Count()>0)
            {
                var resolution= result.OrderByDescending(o => o.FrameSize.Height).FirstOrDefault();
                device.VideoResolution = resolution;
            }
            else //选择最接近的
            {
                // 设置摄像设备的分辨率
                AForge.Video.DirectShow.VideoCapabilities[] videoCapabilities = device.VideoCapabilities.OrderByDescending(o => o.FrameSize.Width).ToArray();
                // The list is sorted widest first, so if even the widest is narrower than the
                // target, the widest is used.
                if (videoCapabilities[0].FrameSize.Width < para)
                {
                    device.VideoResolution = videoCapabilities[0];
                }
                else
                {
                    // Finds the first width below the target. Index 0 cannot occur here because
                    // entry 0 is at least the target; -1 means every width is at least the target,
                    // so the smallest one is taken.
                    int index = -1;
                    for (int i = 0; i < videoCapabilities.Length; i++)
                    {
                        if (videoCapabilities[i].FrameSize.Width < para)
                        {
                            index = i;
                            break;
                        }

                    }
                    if (index == -1 || index == 0)
                    {
                        device.VideoResolution = videoCapabilities[videoCapabilities.Length - 1];
                    }
                    else
                    {
                        // Compares the nearest wider and nearest narrower widths, and a tie goes
                        // to the wider one. Example: widths 1920, 1280, 640 with target 1600 give
                        // d1 = 320 and d2 = 320, so 1920 is chosen.
                        int d1 = videoCapabilities[index - 1].FrameSize.Width - para;
                        int d2 = para - videoCapabilities[index].FrameSize.Width;
                        if (d1 > d2)
                        {
                            device.VideoResolution = videoCapabilities[index];
                        }
                        else
                        {
                            device.VideoResolution = videoCapabilities[index - 1];
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 加载当前选择的项目
    /// </summary>
    private void loadCode()
    {
        // Leaves the item list empty when no table is given; the table must have Name and Value
        // columns to match the display and value members.
        if (VideoItemsSource == null)
            return;

        this.cboMainClass.DisplayMember = "Name";
        this.cboMainClass.ValueMember = "Value";
        this.cboMainClass.DataSource = VideoItemsSource;
    }

    /// <summary>
    /// 主摄像头
    /// </summary>
    private void cboMainDevices_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Errors from opening or starting the device are caught and reported in a message box.
        try
        {
            if (this.cboMainDevices.SelectedIndex == -1)
            {
                return;
            }

            int index = this.cboMainDevices.SelectedIndex;


            // Re-selecting the current device ends here; so does the handler call raised when a
            // selection is reverted below.
            if (this.MainSelectedIndex == index)
            {
                return;
            }

            // The same camera cannot feed both previews. Reverting the selection raises this
            // handler again, which then returns at the check above.
            if (this.SubMainSelectedIndex == index)
            {
                this.cboMainDevices.SelectedIndex = this.MainSelectedIndex;
                MessageBox.Show("所选设备已被使用，请选择其他设备！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
                

            // Waits for the old capture thread to finish before another device is opened.
            if (mainDevice != null)
            {
                mainDevice.SignalToStop();
                mainDevice.WaitForStop();
                mainDevice.Stop();
                this.picMainImage.Image = null;
            }

            // The combo index is used directly as the index into allDevice.
            var device = new VideoCaptureDevice(allDevice[index].MonikerString);
            device.NewFrame += new NewFrameEventHandler(device_NewFrame);
            // The resolution has to be chosen before Start for it to apply to this session.
            SetCapabilitiesByDatumWdith(this.MainDatumWdith, device);
            device.Start();

            // The index and device are recorded only after Start succeeds. If it throws, the old
            // device has already been stopped, no device replaces it and the user is told.
            this.MainSelectedIndex = this.cboMainDevices.SelectedIndex;
            mainDevice = device;
        }
        catch
        {
            MessageBox.Show("摄像头初始化失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
    /// <summary>
    /// 主摄像头新帧事件
    /// </summary>
    private void device_NewFrame(object sender, NewFrameEventArgs eventArgs)
    {
        // Runs on the device's capture thread; any exception is swallowed and that frame is
        // dropped.
        try
        {
            lock (syncLock)
            {
                // Two copies are made: srcImage goes to the preview and may be marked, mainImage
                // stays unmarked for capture.
                Bitmap srcImage = eventArgs.Frame.Clone() as Bitmap;
                // The previous copy is disposed inside syncLock, which btnGetImage_Click also
                // holds while copying mainImage, so it never copies a disposed bitmap.
                if (mainImage != null)
                {
                    mainImage.Dispose();
                    mainImage = null;
                } 
                mainImage = new Bitmap(eventArgs.Frame);
                // Both copies are rotated so the preview and the captured image agree; a 90° turn
                // swaps width and height.
                if (RotateImage)
                {
                    srcImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    mainImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                // Only the preview copy is passed to ImageBlackEageHelper.SignImage; mainImage is
                // not changed here.
                if (SignImage)
                {
                    ImageBlackEageHelper.SignImage(srcImage, 250);
                }

                // The image is swapped on the UI thread, which also paints it, and the old image is
                // disposed only after the PictureBox holds the new one, so the control never paints
                // a disposed bitmap.
                this.picMainImage.BeginInvoke(new Action(() =>
                {
                    Image old = this.picMainImage.Image;
                    this.picMainImage.Image = srcImage;
                    if (old != null)
                    {
                        old.Dispose();
                        old = null;
                    }
                }));
            }
        }
        catch { }
    }
    /// <summary>
    /// 副摄像头
    /// </summary>
    private void cboSubDevices_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same flow as the main camera handler, with the conflict check done against
        // MainSelectedIndex.
        try
        {
            if (this.cboSubDevices.SelectedIndex == -1)
            {
                return;
            }

            int index = this.cboSubDevices.SelectedIndex;

            if (this.SubMainSelectedIndex == index)
            {
                return;
            }

            if (this.MainSelectedIndex == index)
            {
                this.cboSubDevices.SelectedIndex = this.SubMainSelectedIndex;
                MessageBox.Show("所选设备已被使用，请选择其他设备！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
                
            if (subDevice != null)
            {
                subDevice.SignalToStop();
                subDevice.WaitForStop();
                this.picSubImage.Image = null;
            }
            // The new sub device reports frames to deviceSubVideo_NewFrame and uses
            // SubmainDatumWdith as its target width.
            var device = new VideoCaptureDevice(allDevice[index].MonikerString);
            device.NewFrame += new NewFrameEventHandler(deviceSubVideo_NewFrame);
            SetCapabilitiesByDatumWdith(this.SubmainDatumWdith, device);
            device.Start();

            subDevice = device;
            this.SubMainSelectedIndex = index;
        }
        catch
        {
            MessageBox.Show("摄像头初始化失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
    /// <summary>
    /// 副摄像头新帧事件
    /// </summary>
    private void deviceSubVideo_NewFrame(object sender, NewFrameEventArgs eventArgs)
    {
        // Keeps no separate copy; btnGetImage_Click copies whatever picSubImage shows.
        try
        {
            lock (syncLock)
            {
                Bitmap oImage = eventArgs.Frame.Clone() as Bitmap;

                this.picSubImage.BeginInvoke(new Action(() =>
                {
                    Image old = this.picSubImage.Image;
                    this.picSubImage.Image = oImage;
                    if (old != null)
                        old.Dispose();
                }));
            }
        }
        catch { }
    }

    /// <summary>
    /// Converts crossSize, which is in control pixels, to source-image pixels. crossSize is
    /// non-empty only after a Paint that found an image and drew the cut frame, so the image is
    /// read without a null check.
    /// </summary>
    public System.Drawing.Size GetCrossSize()
    {
        if (crossSize.IsEmpty)
        {
            return System.Drawing.Size.Empty;
        }
        else
        {
            System.Drawing.Size result = crossSize;
            // Image Rectangle: the size the image is drawn at, scaled to fit in Zoom mode and its own size in
            // CenterImage mode (Mono's PictureBox has no ImageRectangle to read).
            float zoom = Math.Min((float)picMainImage.ClientSize.Width / picMainImage.Image.Width, (float)picMainImage.ClientSize.Height / picMainImage.Image.Height);
            System.Drawing.Size ImageRectangleSize = picMainImage.SizeMode == PictureBoxSizeMode.Zoom
                ? new System.Drawing.Size((int)(picMainImage.Image.Width * zoom), (int)(picMainImage.Image.Height * zoom))
                : picMainImage.Image.Size;
            // Clamps the frame to the drawn image so it cannot extend past the picture.
            if (result.Height > ImageRectangleSize.Height)
            {
                result.Height = ImageRectangleSize.Height;
            }
            if (result.Width > ImageRectangleSize.Width)
            {
                result.Width = ImageRectangleSize.Width;
            }
                   
            // In Zoom mode, scales back to image pixels with integer division. Example: a
            // 1600×1200 image in a 630×513 box gives zoom 0.39375 and a 630×472 display; a 315×256
            // frame becomes 800×650.
            if (picMainImage.SizeMode == PictureBoxSizeMode.Zoom)
            {
                return new System.Drawing.Size(result.Width * picMainImage.Image.Width / ImageRectangleSize.Width, result.Height * picMainImage.Image.Height / ImageRectangleSize.Height);
            }
            else
            {
                // In CenterImage mode the image is drawn unscaled, so control pixels equal image
                // pixels.
                return result;
            }
        }
        

    }
    /// <summary>
    /// 采集照片事件
    /// </summary>
    private void btnGetImage_Click(object sender, EventArgs e)
    {
        
        try
        {
            // Disabled to block a second click while capturing; the finally block re-enables it on
            // every exit path, including early returns.
            this.btnGetImage.Enabled = false;

            if (this.picMainImage.Image == null && picSubImage.Image == null)
            {
                MessageBox.Show("摄像头初始化失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (this.CheckSelect)
            {
                if (String.IsNullOrWhiteSpace(this.cboMainClass.Text))
                {
                    MessageBox.Show("请选择采集项目!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // Copies are taken inside syncLock so the frame handler cannot dispose mainImage
            // during the copy.
            lock (syncLock)
            {
                VideoMainImage = null;

                // mainImage is still null if no frame has arrived yet, which leads to the failure
                // message below.
                if (mainImage != null)
                {
                    VideoMainImage = new Bitmap(mainImage);
                }


                // Read on the UI thread, where the preview image is swapped, so it is not replaced
                // during the copy.
                if (this.picSubImage.Image != null)
                {
                    VideoSubImage = new Bitmap(this.picSubImage.Image);
                }
            }

            if (VideoMainImage == null)
            {
                MessageBox.Show("采集图片失败，请重新采集！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Combines the shown item name and its value, for example "Front|3"; it stays empty
            // when no item is chosen.
            VideoMemo = "";
            if (!String.IsNullOrWhiteSpace(this.cboMainClass.Text))
            {
                VideoMemo = String.Format("{0}|{1}", this.cboMainClass.Text, this.cboMainClass.SelectedValue);
            }

            //图片裁剪尺寸
            VideoCenterCutSize = System.Drawing.Size.Empty;

            // Non-empty only when the cut frame was drawn in the last paint.
            if (!this.crossSize.IsEmpty)
            {
                VideoCenterCutSize = this.GetCrossSize();
            }

            // Replaces the unmarked capture with the image returned by
            // ImageBlackEageHelper.GetSignAreaImage.
            if (SignImage)
            {
                VideoMainImage = ImageBlackEageHelper.GetSignAreaImage(VideoMainImage as Bitmap);
            }

            MessageBox.Show("采集图像成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // In event mode the form stays open for more captures; otherwise setting DialogResult
            // closes a modal form and the caller reads the Video properties.
            if (EnableEvent)
                this.OnCameraPictureGet(VideoMainImage, VideoSubImage, VideoMemo, VideoCenterCutSize);
            else
                DialogResult = DialogResult.OK;

        }
        catch (Exception ex)
        {
            MessageBox.Show("采集图像异常," + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
            this.btnGetImage.Enabled = true;
        }
    }

    /// <summary>
    /// 关闭发布事件的采集窗口
    /// </summary>
    private void btnCloseForm_Click(object sender, EventArgs e)
    {
        // Closing this way still runs FormVideoAforge_FormClosing, which releases the cameras.
        DialogResult = DialogResult.Cancel;
    }

    private void FormVideoAforge_Load(object sender, System.EventArgs e)
    {
            loadCode();

            // In barcode mode there is no manual capture, so the button starts disabled.
            if (Barcode)
            {
                this.btnGetImage.Enabled = false;
            }

            // The box is unchecked at design time, so setting it to false alone would not raise
            // CheckedChanged. Toggling raises the event twice and leaves showCenterPoint false.
            this.chbShowCenter.Checked = true;
            this.chbShowCenter.Checked = false;

            // Checking the box makes the checkbox match a SignImage value set by the caller before
            // Load.
            if (this.SignImage)
            {
                this.chkGoodsSign.Checked = SignImage;
            }
    }

    /// <summary>
    /// Any failure during cleanup is swallowed so that closing is not blocked.
    /// </summary>
    private void FormVideoAforge_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // The center cross is switched off here, and Paint returns before the other overlays
            // once brush is null, so a paint arriving during close does not use the pens being
            // disposed.
            this.showCenterPoint = false;
            this.barcoded = true;

            if (dotLine != null)
            {
                dotLine.Dispose();
                dotLine = null;
            }

            if (sline != null)
            {
                sline.Dispose();
                sline = null;
            }

            if (brush!=null)
            {
                brush.Dispose();
                brush = null;
            }

            if (tipsFont != null)
            {
                tipsFont.Dispose();
                tipsFont = null;
            }

            if (tipsFormat != null)
            {
                tipsFormat.Dispose();
                tipsFormat = null;
            }


            // Both devices are stopped before mainImage is disposed, so no running frame handler
            // creates a new one afterwards.
            if (mainDevice != null)
            {
                mainDevice.SignalToStop();
                mainDevice.WaitForStop();
                mainDevice.Stop();
            }
            if (subDevice != null)
            {
                subDevice.SignalToStop();
                subDevice.WaitForStop();
                subDevice.Stop();
            }
            if (mainImage!=null)
            {
                mainImage.Dispose();
                mainImage = null;
            }
            if (this.picMainImage.Image!=null)
            {
                this.picMainImage.Image.Dispose();
                this.picMainImage.Image = null;
            }
        }
        catch { }
    }

    /// <summary>
    /// Draws an L-shaped bracket at each corner, 2 px outside rect, with arms lineLen long. Nothing
    /// is drawn for arms under 5 px or when the rect is smaller than the arm length.
    /// </summary>
    private void DrawCorner(Graphics g, RectangleF rect, Pen pen, int lineLen)
    {
        if (lineLen < 5 || rect.Width < lineLen || rect.Height < lineLen)
        { }
        else
        {
            int expdLen = 2;
            PointF p1 = new PointF(rect.X - expdLen, rect.Y - expdLen);
            PointF p2 = new PointF(rect.Right + expdLen, rect.Y - expdLen);
            PointF p3 = new PointF(rect.X - expdLen, rect.Bottom + expdLen);
            PointF p4 = new PointF(rect.Right + expdLen, rect.Bottom + expdLen);

            g.DrawLines(pen, new PointF[] { new PointF(p1.X + lineLen, p1.Y), p1, new PointF(p1.X, p1.Y + lineLen) });
            g.DrawLines(pen, new PointF[] { new PointF(p2.X - lineLen, p2.Y), p2, new PointF(p2.X, p2.Y + lineLen) });
            g.DrawLines(pen, new PointF[] { new PointF(p3.X, p3.Y - lineLen), p3, new PointF(p3.X + lineLen, p3.Y) });
            g.DrawLines(pen, new PointF[] { new PointF(p4.X - lineLen, p4.Y), p4, new PointF(p4.X, p4.Y - lineLen) });
        }

    }

    /// <summary>
    /// crossSize is cleared on every paint and set again only if the cut frame is drawn, so
    /// GetCrossSize reflects the most recent paint.
    /// </summary>
    private void picMainImage_Paint(object sender, PaintEventArgs e)
    {
        crossSize = System.Drawing.Size.Empty;
        if (picMainImage.Image == null)
        {
            return;
        }

        Graphics g = e.Graphics;
        System.Drawing.Rectangle rect = picMainImage.ClientRectangle;

        
        int centralSquare;

        if (showCenterPoint)
        {
            if (rect.Width > 150 && rect.Height > 150)
            {
                // Integer division: a 630 px wide box gives (630/100)*8 = 48, so the square is 96
                // px across. Boxes 150 px or smaller in either dimension get no cross.
                centralSquare = (rect.Width / 100) * 8;

                g.DrawRectangle(sline, rect.Width / 2f - centralSquare, rect.Height / 2f - centralSquare, 2 * centralSquare, 2 * centralSquare);

                g.DrawLine(dotLine, rect.Width / 2f, rect.Height / 2f - centralSquare, rect.Width / 2f, rect.Height / 2f + centralSquare);
                g.DrawLine(dotLine, rect.Width / 2f - centralSquare, rect.Height / 2f, rect.Width / 2f + centralSquare, rect.Height / 2f);
            }
        }
        if (brush==null||anglePen==null)
            return;
        if (cutImage)//中心裁剪
        {
            // The frame is a percentage of each control dimension. Example: 630×513 at 50 gives
            // 315×256.5. lh and lw set the lengths of the bracket arms.
            float lWidth = rect.Width * VideoCenterCutPercentage / 100;
            float lHeight = rect.Height * VideoCenterCutPercentage / 100;

            float lh = lWidth / 5, lw = lHeight / 4;

            if (lWidth > 20 && lHeight > 20)
            {
                float halfWidth = rect.Width / 2f;
                float halfHeight = rect.Height / 2f;

                // Moves the origin to the control center so each corner bracket is the first one
                // mirrored by sign changes.
                g.TranslateTransform(halfWidth, halfHeight);

                var p1 = new PointF(lWidth / 2f, lw);
                var p2 = new PointF(lWidth / 2f, lHeight / 2f);
                var p3 = new PointF(lWidth / 2f - lh, lHeight / 2f);

                PointF[] p = new PointF[]{ p1,p2,p3};

                //右上角
                g.DrawLines(sline, p);

                //左上角
                p = new PointF[] { new PointF(-p1.X,p1.Y ), new PointF(-p2.X, p2.Y), new PointF(-p3.X, p3.Y) };
                g.DrawLines(sline, p);

                //左下角
                p = new PointF[] { new PointF(-p1.X, -p1.Y), new PointF(-p2.X, -p2.Y), new PointF(-p3.X, -p3.Y) };
                g.DrawLines(sline, p);

                //右下角

                p = new PointF[] { new PointF(p1.X, -p1.Y), new PointF(p2.X, -p2.Y), new PointF(p3.X, -p3.Y) };
                g.DrawLines(sline, p);



                // At the middle of each frame edge, draws a short solid tick and a dashed line out
                // to the control edge.
                var w = lWidth / 2f;
                var h = lHeight / 2f;
                var len = 8f;

                g.DrawLine(sline, w, len, w, -len);
                g.DrawLine(dotLine, w, 0, rect.Width - halfWidth, 0);

                g.DrawLine(sline, -w, len, -w, -len);
                g.DrawLine(dotLine, -w, 0, -halfWidth, 0);

                g.DrawLine(sline, len, h, -len, h);
                g.DrawLine(dotLine, 0, h, 0, rect.Height - halfHeight);


                g.DrawLine(sline, len, -h, -len, -h);
                g.DrawLine(dotLine, 0, -h, 0, -halfHeight);

                // Truncated to whole pixels; this value is what GetCrossSize later clamps and
                // scales.
                crossSize = new System.Drawing.Size((int)lWidth, (int)lHeight);

            }
        }
        else //条码识别
        {
            if (Barcode)
            {
                //图像与PictureBox的宽高比计算
                if (picMainImage.SizeMode != PictureBoxSizeMode.Zoom)
                    imageRatio = 1.0F;
                else
                {
                    // Zoom fits the whole image, so the smaller of the two axis ratios is the
                    // scale it is drawn at.
                    float widthRatio = (float)rect.Width / picMainImage.Image.Width;
                    float heightRatio = (float)rect.Height / picMainImage.Image.Height;
                    imageRatio = heightRatio >= widthRatio ? widthRatio : heightRatio;
                }

                // The scan window is a square whose side is a percentage of the control width
                // only, for example 630 at 40 gives 252.
                float wh = rect.Width * VideoCenterCutPercentage / 100;
                if (wh > 20)
                {
                    Region barcodeRc = new Region(new RectangleF(0, 0, rect.Width, rect.Height));
                    // The square is re-centered only when it is new or its size changes, so a
                    // position set by dragging survives later repaints.
                    if (barcodeRectangle.IsEmpty || barcodeRectangle.Width != wh)//barcodeRectangle为空或者尺寸发生变化，则重新设定显示位置。
                        barcodeRectangle = new RectangleF((rect.Width - wh) / 2, (rect.Height - wh) / 2, wh, wh);

                    // XOR with the full client area leaves everything outside the square, which is
                    // then dimmed.
                    barcodeRc.Xor(barcodeRectangle);
                    g.FillRegion(brush, barcodeRc);
                    barcodeRc.Dispose();

                    DrawCorner(g, barcodeRectangle, anglePen, 10);

                    //当识别框顶部低于1/4高度时，提示文字显示在顶部，否则显示在底部
                    bool dialogFlag = barcodeRectangle.Y > rect.Height / 4f;
                    // For a 513 px high box the threshold is 128.25: a window whose top is below
                    // that puts the text in the top quarter, otherwise it goes in the bottom
                    // quarter.
                    RectangleF recttips = new RectangleF(0, dialogFlag ? 0 : rect.Height * 3 / 4f, rect.Width, rect.Height / 4f);
                    g.DrawString(tips, tipsFont, Brushes.WhiteSmoke, recttips, tipsFormat);
                }

                // Requests another paint, so the scan overlay is redrawn again and again while
                // barcode mode is on.
                picMainImage.Invalidate();
            }
        }
    }

    /// <summary>
    /// Uses CenterImage only when the control is larger than the image in both dimensions, so the
    /// image is never enlarged; otherwise Zoom shrinks it to fit. This runs on resize only, not
    /// when a new frame arrives.
    /// </summary>
    private void picMainImage_SizeChanged(object sender, EventArgs e)
    {
        if (picMainImage.Image == null)
            picMainImage.SizeMode = PictureBoxSizeMode.Zoom;
        else
        {
            if (picMainImage.Width > picMainImage.Image.Width && picMainImage.Height > picMainImage.Image.Height)
            {
                picMainImage.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                picMainImage.SizeMode = PictureBoxSizeMode.Zoom;
            }
        }
    }

    private void picMainImage_MouseDown(object sender, MouseEventArgs e)
    {   //鼠标按下判断是否在矩形中
        if (!Barcode)
            return;

        if (e.Button == MouseButtons.Left)
        {
            // MouseMove sets a non-default cursor only while the pointer is inside the scan
            // window, so a drag can start only there.
            if (this.Cursor != Cursors.Default)
            {
                isMoving = true;
                startPoint = e.Location;
                //矩形显示位置是由控件显示大小决定的。当控件大小发生变化，控件中的图像也发生变化，矩形中的位置与图像成比例关系
                srcRectPoint = barcodeRectangle.Location;
            }
        }
    }

    private void picMainImage_MouseMove(object sender, MouseEventArgs e)
    {
        //识别区fill光标
        if (!Barcode)
        {
            return;
        }
        // Drives the cursor check in MouseDown.
        this.Cursor = barcodeRectangle.Contains(e.Location) ? Cursors.SizeAll : Cursors.Default;

        //是否在移动识别矩形块
        if (isMoving)
        {
            //位置刷新
            barcodeRectangle.X = srcRectPoint.X + (e.X - startPoint.X);
            barcodeRectangle.Y = srcRectPoint.Y + (e.Y - startPoint.Y);

            //修正流程，避免超出图像范围
            if (barcodeRectangle.X < 10F)
                barcodeRectangle.X = 10;
            // Keeps a 10 px margin. The right and bottom checks run last, so if the window is
            // wider than the control minus 20 px, the right edge wins.
            if (barcodeRectangle.Y < 10F)
                barcodeRectangle.Y = 10;

            if (barcodeRectangle.Right > picMainImage.Width - 10)
                barcodeRectangle.X = picMainImage.Width - barcodeRectangle.Width - 10;
            if (barcodeRectangle.Bottom > picMainImage.Height - 10)
                barcodeRectangle.Y = picMainImage.Height - barcodeRectangle.Height - 10;

            picMainImage.Invalidate();
        }
    }

    private void picMainImage_MouseUp(object sender, MouseEventArgs e)
    {
        if (!Barcode)
        {
            return;
        }
        // Ends the drag; the window keeps its position until its size changes.
        isMoving = false;
        this.Cursor = Cursors.Default;
    }

    private void chbShowCenter_CheckedChanged(object sender, EventArgs e)
    {
        showCenterPoint = chbShowCenter.Checked;
    }


    private void chkRoteImage_CheckedChanged(object sender, EventArgs e)
    {
        // Takes effect from the next frame; frames already shown stay as they are.
        this.RotateImage = chkRoteImage.Checked;
    }

    private void chkGoodsSign_CheckedChanged(object sender, EventArgs e)
    {
        SignImage = this.chkGoodsSign.Checked;
    }

    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormVideoAforge));
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.label2 = new System.Windows.Forms.Label();
        this.cboSubDevices = new System.Windows.Forms.ComboBox();
        this.picSubImage = new System.Windows.Forms.PictureBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.btnCloseForm = new System.Windows.Forms.Button();
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.btnGetImage = new System.Windows.Forms.Button();
        this.cboMainClass = new System.Windows.Forms.ComboBox();
        this.label3 = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.cboMainDevices = new System.Windows.Forms.ComboBox();
        this.picMainImage = new System.Windows.Forms.PictureBox();
        this.chbShowCenter = new System.Windows.Forms.CheckBox();
        this.chkRoteImage = new System.Windows.Forms.CheckBox();
        this.chkGoodsSign = new System.Windows.Forms.CheckBox();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picSubImage)).BeginInit();
        this.groupBox2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picMainImage)).BeginInit();
        this.SuspendLayout();
        // 
        // groupBox1
        // 
        this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); 
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.cboSubDevices);
        this.groupBox1.Controls.Add(this.picSubImage);
        this.groupBox1.Location = new System.Drawing.Point(644, 186);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(267, 252);
        this.groupBox1.TabIndex = 1;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "副摄像头";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.label2.Location = new System.Drawing.Point(5, 24);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(79, 20);
        this.label2.TabIndex = 4;
        this.label2.Text = "选择设备：";
        // 
        // cboSubDevices
        // 
        this.cboSubDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboSubDevices.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.cboSubDevices.FormattingEnabled = true;
        this.cboSubDevices.Location = new System.Drawing.Point(88, 20);
        this.cboSubDevices.Name = "cboSubDevices";
        this.cboSubDevices.Size = new System.Drawing.Size(169, 27);
        this.cboSubDevices.TabIndex = 0;
        this.cboSubDevices.SelectedIndexChanged += new System.EventHandler(this.cboSubDevices_SelectedIndexChanged);
        // 
        // picSubImage
        // 
        this.picSubImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.picSubImage.Location = new System.Drawing.Point(9, 56);
        this.picSubImage.Name = "picSubImage";
        this.picSubImage.Size = new System.Drawing.Size(248, 185);
        this.picSubImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.picSubImage.TabIndex = 1;
        this.picSubImage.TabStop = false;
        // 
        // groupBox2
        // 
        this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); 
        this.groupBox2.Controls.Add(this.btnCloseForm);
        this.groupBox2.Controls.Add(this.btnGetImage);
        this.groupBox2.Controls.Add(this.cboMainClass);
        this.groupBox2.Controls.Add(this.label3);
        this.groupBox2.Controls.Add(this.label1);
        this.groupBox2.Controls.Add(this.cboMainDevices);
        this.groupBox2.Location = new System.Drawing.Point(644, 9);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(267, 168);
        this.groupBox2.TabIndex = 0;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "主摄像头";
        // 
        // btnCloseForm
        // 
        this.btnCloseForm.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.btnCloseForm.ImageKey = "22.png";
        this.btnCloseForm.ImageList = this.imageList1;
        this.btnCloseForm.Location = new System.Drawing.Point(142, 113);
        this.btnCloseForm.Name = "btnCloseForm";
        this.btnCloseForm.Size = new System.Drawing.Size(115, 37);
        this.btnCloseForm.TabIndex = 3;
        this.btnCloseForm.Text = "关闭窗口";
        this.btnCloseForm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.btnCloseForm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnCloseForm.UseVisualStyleBackColor = true;
        this.btnCloseForm.Click += new System.EventHandler(this.btnCloseForm_Click);
        // 
        // imageList1
        // 
        this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList1.Images.SetKeyName(0, "ok.png");
        this.imageList1.Images.SetKeyName(1, "22.png");
        // 
        // btnGetImage
        // 
        this.btnGetImage.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.btnGetImage.ImageKey = "ok.png";
        this.btnGetImage.ImageList = this.imageList1;
        this.btnGetImage.Location = new System.Drawing.Point(16, 113);
        this.btnGetImage.Name = "btnGetImage";
        this.btnGetImage.Size = new System.Drawing.Size(115, 37);
        this.btnGetImage.TabIndex = 2;
        this.btnGetImage.Text = "采集照片";
        this.btnGetImage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.btnGetImage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.btnGetImage.UseVisualStyleBackColor = true;
        this.btnGetImage.Click += new System.EventHandler(this.btnGetImage_Click);
        // 
        // cboMainClass
        // 
        this.cboMainClass.DisplayMember = "Name";
        this.cboMainClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboMainClass.DropDownWidth = 235;
        this.cboMainClass.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.cboMainClass.FormattingEnabled = true;
        this.cboMainClass.Location = new System.Drawing.Point(88, 66);
        this.cboMainClass.MaxDropDownItems = 25;
        this.cboMainClass.Name = "cboMainClass";
        this.cboMainClass.Size = new System.Drawing.Size(169, 27);
        this.cboMainClass.TabIndex = 1;
        this.cboMainClass.ValueMember = "Value";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.label3.Location = new System.Drawing.Point(5, 68);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(79, 20);
        this.label3.TabIndex = 5;
        this.label3.Text = "采集项目：";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.label1.Location = new System.Drawing.Point(5, 27);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(79, 20);
        this.label1.TabIndex = 4;
        this.label1.Text = "选择设备：";
        // 
        // cboMainDevices
        // 
        this.cboMainDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboMainDevices.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.cboMainDevices.FormattingEnabled = true;
        this.cboMainDevices.Location = new System.Drawing.Point(88, 24);
        this.cboMainDevices.Name = "cboMainDevices";
        this.cboMainDevices.Size = new System.Drawing.Size(169, 27);
        this.cboMainDevices.TabIndex = 0;
        this.cboMainDevices.SelectedIndexChanged += new System.EventHandler(this.cboMainDevices_SelectedIndexChanged);
        // 
        // picMainImage
        // 
        this.picMainImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.picMainImage.BackColor = System.Drawing.SystemColors.AppWorkspace;
        this.picMainImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.picMainImage.Location = new System.Drawing.Point(8, 9);
        this.picMainImage.Name = "picMainImage";
        this.picMainImage.Size = new System.Drawing.Size(630, 513);
        this.picMainImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.picMainImage.TabIndex = 0;
        this.picMainImage.TabStop = false;
        this.picMainImage.SizeChanged+=new EventHandler(picMainImage_SizeChanged);
        this.picMainImage.Paint += new System.Windows.Forms.PaintEventHandler(this.picMainImage_Paint);
        this.picMainImage.MouseDown += new MouseEventHandler(this.picMainImage_MouseDown);
        this.picMainImage.MouseMove += new MouseEventHandler(this.picMainImage_MouseMove);
        this.picMainImage.MouseUp += new MouseEventHandler(this.picMainImage_MouseUp);
        // 
        // chbShowCenter
        // 
        this.chbShowCenter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.chbShowCenter.AutoSize = true;
        this.chbShowCenter.Font = new System.Drawing.Font("微软雅黑", 10F);
        this.chbShowCenter.Location = new System.Drawing.Point(653, 444);
        this.chbShowCenter.Name = "chbShowCenter";
        this.chbShowCenter.Size = new System.Drawing.Size(98, 24);
        this.chbShowCenter.TabIndex = 2;
        this.chbShowCenter.Text = "显示中心点";
        this.chbShowCenter.UseVisualStyleBackColor = true;
        this.chbShowCenter.CheckedChanged += new System.EventHandler(this.chbShowCenter_CheckedChanged);
        // 
        // chkRoteImage
        // 
        this.chkRoteImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.chkRoteImage.AutoSize = true;
        this.chkRoteImage.Font = new System.Drawing.Font("微软雅黑", 10F);
        this.chkRoteImage.Location = new System.Drawing.Point(791, 444);
        this.chkRoteImage.Name = "chkRoteImage";
        this.chkRoteImage.Size = new System.Drawing.Size(84, 24);
        this.chkRoteImage.TabIndex = 2;
        this.chkRoteImage.Text = "旋转图像";
        this.chkRoteImage.UseVisualStyleBackColor = true;
        this.chkRoteImage.CheckedChanged += new System.EventHandler(this.chkRoteImage_CheckedChanged);
        // 
        // chkGoodsSign
        // 
        this.chkGoodsSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.chkGoodsSign.AutoSize = true;
        this.chkGoodsSign.Font = new System.Drawing.Font("微软雅黑", 10F);
        this.chkGoodsSign.Location = new System.Drawing.Point(653, 474);
        this.chkGoodsSign.Name = "chkGoodsSign";
        this.chkGoodsSign.Size = new System.Drawing.Size(238, 24);
        this.chkGoodsSign.TabIndex = 2;
        this.chkGoodsSign.Text = "物品跟踪（拍照需在黑色台布上）";
        this.chkGoodsSign.UseVisualStyleBackColor = true;
        this.chkGoodsSign.CheckedChanged += new System.EventHandler(this.chkGoodsSign_CheckedChanged);
        // 
        // FormVideoAforge
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(919, 532);
        this.Controls.Add(this.chkGoodsSign);
        this.Controls.Add(this.chkRoteImage);
        this.Controls.Add(this.chbShowCenter);
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.picMainImage);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "FormVideoAforge";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "摄像图像采集";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormVideoAforge_FormClosing);
        this.Load += new System.EventHandler(this.FormVideoAforge_Load);
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picSubImage)).EndInit();
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picMainImage)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
}
