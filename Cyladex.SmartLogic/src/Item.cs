/*
 * Item keeps the settings of one displayed element in public fields, and the constructor copies
 * each of its arguments straight into one of those fields. mButton and mLabel are not set by the
 * constructor and stay null until other code assigns them. Equality depends only on mCentrale,
 * mFnc and mLd, so two items that differ only in position, name, image or flags count as equal.
 */
using System.Drawing;

namespace Cyladex.SmartLogic
{
    public class Item
    {
        public int mTextLoc;

        public int mFnc;

        public int mLd;

        public int mLvl;

        public int mOpt;

        public int mIcon;

        public int Xpos;

        public int Ypos;

        public int mWidth;

        public int mHeight;

        public int mImgWidth;

        public int mImgHeight;

        public int mPageTarget;

        public string mTarget;

        public string mName;

        public string mImageName;

        public byte mCentrale;

        public bool mShowPopup;

        public bool mReadOnly;

        public bool mPwdProtect;

        public bool mDefaultOpen;

        public bool mScaleImage;

        public bool mShowImage;

        public bool mAllDefaultOpen;

        public Rectangle mDisplayRect;

        /// <summary>
        /// Typed as object and left null by the constructor, so code that reads it must handle null
        /// until something assigns it.
        /// </summary>
        public object mButton;

        public object mLabel;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Item(byte cen, int fnc, int ld, int lvl, int opt, int icon, string img, bool showpic, bool scalepic, int imgWidth, int imgHeight, int xp, int yp, int width, int height, string name, int text, bool defopen, Rectangle display, bool readOnly, bool pwdprotect, string target, int pagetarget, bool alldefopen)
        {
            mCentrale = cen;
            mFnc = fnc;
            mLd = ld;
            mLvl = lvl;
            mOpt = opt;
            mIcon = icon;
            mImageName = img;
            mShowImage = showpic;
            mScaleImage = scalepic;
            mImgWidth = imgWidth;
            mImgHeight = imgHeight;
            Xpos = xp;
            Ypos = yp;
            mWidth = width;
            mHeight = height;
            mName = name;
            mTextLoc = text;
            mDefaultOpen = defopen;
            mAllDefaultOpen = alldefopen;
            mDisplayRect = display;
            mReadOnly = readOnly;
            mPwdProtect = pwdprotect;
            mTarget = target;
            mPageTarget = pagetarget;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Null or any non-Item object returns false; the is test also accepts subclasses of
            // Item.
            if (obj is Item)
            {
                Item tmp = (Item)obj;

                // For example, two items with centrale 1, fnc 2 and ld 5 are equal even if one
                // sits at 10,10 and the other at 200,40 with a different name.
                if (tmp.mFnc == mFnc && tmp.mLd == mLd && tmp.mCentrale == mCentrale)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
