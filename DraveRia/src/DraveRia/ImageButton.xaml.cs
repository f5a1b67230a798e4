using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Input;

namespace DraveRia
{
    public partial class ImageButton : UserControl
    {
        /// <summary>
        /// Type holds one of these values as an int: LOGO_BUTTON is 0, NORMAL_BUTTON is 1 and
        /// TOGGLE_BUTTON is 2.
        /// </summary>
        public enum eImgBtnType
        {
            LOGO_BUTTON,                                    //远程桌面窗口，标题栏最左侧的窗口图标按钮，暂时无用
            NORMAL_BUTTON,                          //普通的按钮，没有状态，需要获取焦点
            TOGGLE_BUTTON,                          //按下和弹起是按键的两种状态，焦点始终保留在按钮上
        }

        public event RoutedEventHandler Click;          //使用自定义控件，后台代码不能直接点击，需要定义一个公共事件

        public ImageButton()
        {
            // This must run first, because ImageBtn is null until the XAML is loaded. Its initial
            // Style is kept for StopSpin.
            InitializeComponent();

            //保存按钮动画的Style
            m_StillImageStyle = this.ImageBtn.Style;
            //保存已经在xaml中定义好的JPEG按钮图片旋转动画Style
            m_SpinImageStyle = (System.Windows.Style)FindResource("BusyImage");
        }


        #region 不同按钮组的属性,游戏室和开始页面是第一组,输入设置页面是第2组
        /// <summary>
        /// 按钮分组
        /// </summary>
        private int m_Group = 1;
        public int Group
        {
            set { this.m_Group = value; }
            get { return this.m_Group; }
        }

        /// <summary>
        ///  是否是 toggle 形式的按钮
        /// </summary>
        private int m_Type = (int)eImgBtnType.NORMAL_BUTTON;
        /// <summary>
        /// Defaults to 1, which is NORMAL_BUTTON. The mouse handlers compare it against eImgBtnType
        /// cast to int.
        /// </summary>
        public int Type
        {
            set { this.m_Type = value; }
            get { return this.m_Type; }
        }

        /// <summary>
        /// 按钮是否激活，失效的按钮状态下，事件是不触发的
        /// </summary>
        private bool isEnable = true;
        /// <summary>
        /// While this is false, every mouse handler returns early, so Click is never raised and the
        /// disabled image stays.
        /// </summary>
        public bool IsEnable
        {
            set
            {
                this.isEnable = value;
                ChangeBtnState();
            }
            get { return this.isEnable; }
        }

        /// <summary>
        /// 按钮被按住的状态，配合互斥按钮，需要保留按钮的按下状态时要通过设置这个属性来维持
        /// </summary>
        private bool isPressed = false;
        /// <summary>
        /// Setting this redraws the button but never raises Click.
        /// </summary>
        public bool IsPressed
        {
            set
            {
                this.isPressed = value;
                ChangeBtnState();
            }
            get { return this.isPressed; }
        }


        /// <summary>
        /// 表示按钮处于一直按下然后切换状态的效果，比如结束讲课，环形菜单中，点击一个按钮，环形菜单会切换到另一组按钮
        /// </summary>
        private bool isWorking = false;
        public bool IsWorking
        {
            set { this.isWorking = value; ChangeBtnState(); }
            get { return this.isWorking; }
        }

        /// <summary>
        /// 将按钮状态全部重置，这样就会是弹起的状态并且session上没有焦点
        /// </summary>
        public void Reset()
        {
            // The fields are set directly so the button redraws once, not three times. isEnable is
            // left as it is.
            this.isPressed = false;
            this.isEntered = false;
            this.isWorking = false;
            ChangeBtnState();
        }



        #endregion

        #region 按钮不同交互状态下的图片

        //不同交互状态下的图片
        private ImageSource imageLoad;
        /// <summary>
        /// Only this image setter redraws. The other image and colour setters take effect at the
        /// next state change, so set ImageLoad last or call ChangeBtnState.
        /// </summary>
        public ImageSource ImageLoad
        {
            set { this.imageLoad = value; ChangeBtnState(); }
            get { return this.imageLoad; }
        }
        private ImageSource imageUp;
        public ImageSource ImageUp
        {
            set { this.imageUp = value; }
            get { return this.imageUp; }
        }
        private ImageSource imageHover;
        public ImageSource ImageHover
        {
            set { this.imageHover = value; }
            get { return this.imageHover; }
        }
        private ImageSource imageDownHover;
        public ImageSource ImageDownHover
        {
            set { this.imageDownHover = value; }
            get { return this.imageDownHover; }
        }
        private ImageSource imageDown;
        public ImageSource ImageDown
        {
            set { this.imageDown = value; }
            get { return this.imageDown; }
        }
        private ImageSource imageDisable;
        public ImageSource ImageDisable
        {
            set { this.imageDisable = value; }
            get { return this.imageDisable; }
        }
        #endregion

        #region 按钮的标题属性
        //按钮的标题

        //按钮的文字
        private string text = "";
        public string Text
        {
            set { this.text = value; this.LabelBtn.Content = this.text; }
            get { return this.text; }
        }
        //按钮的文字字体
        private FontFamily textFamily;
        public FontFamily TextFamily
        {
            set { this.textFamily = value; this.LabelBtn.FontFamily = this.textFamily; }
            get { return this.textFamily; }
        }
        //按钮的文字大小
        private double textSize;
        public double TextSize
        {
            set { this.textSize = value; this.LabelBtn.FontSize = this.textSize; }
            get { return this.textSize; }
        }
        //按钮的文字颜色
        private Brush textColor;
        public Brush TextColor
        {
            // This is applied to the label at once, but ChangeBtnState overwrites the foreground
            // on every state change.
            set { this.textColor = value; this.LabelBtn.Foreground = this.textColor; }
            get { return this.textColor; }
        }
        //按钮的文字颜色（鼠标停留状态下）
        private Brush textColorHover;
        public Brush TextColorHover
        {
            set { this.textColorHover = value; }
            get { return this.textColorHover; }
        }

        /// <summary>
        /// Opaque grey, RGB 100,100,100, used while IsEnable is false.
        /// </summary>
        private Brush textColorDisable = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)255,(byte)100,(byte)100,(byte)100));
        public Brush TextColorDisable
        {
            set { this.textColorDisable = value; }
            get { return this.textColorDisable; }
        }


        #endregion
        

        private Style m_StillImageStyle ;
        private Style m_SpinImageStyle ;

        /// <summary>
        /// 开始旋转动画
        /// </summary>
        public void StartSpin()
        {
            // The BusyImage style rotates the image from 0 to 360 degrees once a second,
            // repeating, starting when IsVisible becomes true.
            ImageBtn.Style = m_SpinImageStyle;
        }

        /// <summary>
        /// 结束旋转动画
        /// </summary>
        public void StopSpin()
        {
            // Restores the style captured in the constructor, which drops the BusyImage rotation.
            ImageBtn.Style = m_StillImageStyle;
        }


        bool isEntered = false;

        //鼠标停留在控件上
        private void ImageBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The logo button ignores all mouse input.
            if (this.Type == (int)eImgBtnType.LOGO_BUTTON)
            {
                return;
            }

            if (this.isEnable)
            {
                // A pressed toggle keeps its down image while hovered, and isEntered is not set.
                if (this.Type == (int)eImgBtnType.TOGGLE_BUTTON && this.isPressed)
                {
                    return;
                }

               
                    this.isEntered = true;
                    this.ChangeBtnState();
               
            }
        }
        //鼠标移出按钮
        private void ImageBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Type == (int)eImgBtnType.LOGO_BUTTON)
            {
                return;
            }

            if (this.isEnable)
            {
                if (this.Type == (int)eImgBtnType.TOGGLE_BUTTON && this.isPressed)
                {
                    return;
                }

                
                    // Leaving cancels a press on a normal button, so releasing outside it raises
                    // no Click.
                    this.isPressed = false;
                    this.isEntered = false;
                    this.ChangeBtnState();
                

            }
        }
        
        private void ImageBtn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.Type == (int)eImgBtnType.LOGO_BUTTON)
            {
                return;
            }

            if (this.isEnable)
            {
                if (this.Type == (int)eImgBtnType.TOGGLE_BUTTON)
                {
                    // A toggle flips and raises Click on press. Click gets this button as sender
                    // and null args.
                    this.isPressed = !this.isPressed;
                    //toggle 形式的按钮因为不需要点 MouseLeftButtonUp
                    //所以直接在按下时触发事件
                    if (Click != null)
                        Click(this, null);
                }
                else
                    this.isPressed = true;

                this.ChangeBtnState();
            }
        }
        private void ImageBtn_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.Type == (int)eImgBtnType.LOGO_BUTTON)
            {
                return;
            }

            if (this.isEnable)
            {
                if (this.Type == (int)eImgBtnType.NORMAL_BUTTON)
                {
                    if (this.isPressed)
                    {
                        // Cleared before Click so handlers see the button as released.
                        this.isPressed = false;
                       
                        ImageBtn.Source = this.imageUp;
                        if (Click != null)
                            Click(this, null);
                    }
                }
                this.ChangeBtnState();
            }
        }

        /// <summary>
        /// The priority is disabled, then working (down image, or down-hover while the mouse is
        /// over it), then pressed, then hover, then ImageLoad. A null image source leaves the image
        /// empty.
        /// </summary>
        public void ChangeBtnState()
        {
            //！！按钮规则，点击后恢复up，如果鼠标在上面停留，变成hover
            if (!this.isEnable)
            {
                ImageBtn.Source = this.imageDisable;
                LabelBtn.Foreground = this.textColorDisable;
            }
            else if (this.isWorking && !this.isEntered)
            {
                ImageBtn.Source = this.imageDown;
                LabelBtn.Foreground = this.textColor;
            }
            else if (this.isWorking && this.isEntered)
            {
                ImageBtn.Source = this.imageDownHover;
                LabelBtn.Foreground = this.textColor;
            }
            else if (this.isPressed)
            {
                ImageBtn.Source = this.imageDown;
                LabelBtn.Foreground = this.textColorHover;
            }
            else if (this.isEntered)
            {
                ImageBtn.Source = this.imageHover;
                LabelBtn.Foreground = this.textColorHover;
            }
            else
            {
                ImageBtn.Source = this.imageLoad;
                LabelBtn.Foreground = this.textColor;
            }
        }
    
    }

    //转换器，如果文本空白，则返回gone，不占控件位
    public class TextToVisibilityConverter : IValueConverter
    {
        public object Convert(object value ,Type targetType,
            object parameter,System.Globalization.CultureInfo culture)
        {
            // Null or whitespace-only text collapses the element so it takes no space. A
            // non-string value throws InvalidCastException.
            if (value == null || ((string)value).Trim().Length == 0) 
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way conversion only.
            throw new NotImplementedException("error!");
        }
    }
}
