/*
 * Bundles an image, a display name, a Utility.eDataType category, an arbitrary data object and an
 * ImageButton into one mutable record. The constructor fills all five properties, and each
 * property only reads or writes its own backing field with no checks, so any of them may be null.
 */
using System;
using System.Windows.Controls;

namespace DraveRia
{
    public class ImgItem
    {
        private Image m_ImgIcon;

        public ImgItem(Image icon, string name, Utility.eDataType type, object value, ImageButton img)
        {
            this.ImgIcon = icon;
            this.ItemName = name;
            this.ItemType = type;
            this.ItemData = value;
            this.ImgButton = img;
        }
        public Image ImgIcon
        {
            get
            {
                return m_ImgIcon;
            }

            set
            {
                m_ImgIcon = value;
            }
        }

        private string m_sItemName;
        public string ItemName
        {
            get
            {
                return m_sItemName;
            }

            set
            {
                m_sItemName = value;
            }
        }

        private Utility.eDataType m_nItemType;
        public Utility.eDataType ItemType
        {
            get
            {
                return m_nItemType;
            }

            set
            {
                m_nItemType = value;
            }
        }

        private Object m_nItemData;
        /// <summary>
        /// ItemData is typed as object, so readers cast it themselves, and a wrong cast fails only
        /// at that point, not when the value is stored.
        /// </summary>
        public object ItemData
        {
            get
            {
                return m_nItemData;
            }

            set
            {
                m_nItemData = value;
            }
        }

        private ImageButton m_ImgButton;
        public ImageButton ImgButton
        {
            get
            {
                return m_ImgButton;
            }

            set
            {
                m_ImgButton = value;
            }
        }
    }
}
