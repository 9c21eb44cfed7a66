namespace PelvoLin
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int app_icon = 0x7f020000;
            public const int app_icon_syandan = 0x7f020001;
            public const int app_icon_tripura = 0x7f020002;
            public const int app_icon_westbengal = 0x7f020003;
            public const int banner = 0x7f020004;
            public const int banner_syandan = 0x7f020005;
            public const int banner_tripura = 0x7f020006;
            public const int banner_westbengal = 0x7f020007;
            public const int icon = 0x7f020008;
            public const int icon_syandan = 0x7f020009;
            public const int icon_tripura = 0x7f02000a;
            public const int mainbtncolor = 0x7f02000b;
        }

        public partial class Id
        {
            public const int adMoBfCardView1 = 0x7f050000;
            public const int buttonClose = 0x7f050001;
            public const int buttonDownload = 0x7f050002;
            public const int buttonLater = 0x7f050003;
            public const int buttonNext = 0x7f050004;
            public const int buttonOK = 0x7f050005;
            public const int buttonPrev = 0x7f050006;
            public const int buttonShare = 0x7f050007;
            public const int linELayout1_Home = 0x7f050008;
            public const int linearLayout1 = 0x7f050009;
            public const int linearLayout1_Ad = 0x7f05000a;
            public const int listllall = 0x7f05000b;
            public const int progressBar1 = 0x7f05000c;
            public const int sDate = 0x7f05000d;
            public const int sPage = 0x7f05000e;
            public const int switch1 = 0x7f05000f;
            public const int textViewText1 = 0x7f050010;
            public const int toolbar = 0x7f050011;
            public const int toolbar_hone = 0x7f050012;
            public const int webView1 = 0x7f050013;
        }

        public partial class Layout
        {
            public const int activity_app_mainall = 0x7f030000;
            public const int activity_app_mainm = 0x7f030001;
            public const int activity_paper = 0x7f030002;
            public const int activity_shortcut = 0x7f030003;
            public const int activity_shortcut_old = 0x7f030004;
            public const int myspinnerlayout_small = 0x7f030005;
            public const int myspinnerlayout_small_drop = 0x7f030006;
            public const int progress_layout = 0x7f030007;
            public const int rate_us = 0x7f030008;
            public const int settings = 0x7f030009;
            public const int webpage = 0x7f03000a;
        }

        public partial class Menu
        {
            public const int toolbar_menu = 0x7f060000;
        }

        public partial class Style
        {
            public const int AppTheme = 0x7f070000;
            public const int Base_TextAppearance_AppCompat_Widget_Button_Borderless_Colored = 0x7f070001;
            public const int btnLink = 0x7f070002;
        }
    }
}
