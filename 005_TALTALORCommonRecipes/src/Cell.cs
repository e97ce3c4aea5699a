/*
 * Holds one cell record as properties that serialize to XML attributes and notify bound listeners
 * of changes. The record has id, sequence and sort numbers, column and row, position, size,
 * proportion, rotation, offsets and a display status. Every setter follows one pattern: compare
 * with the stored field, return early if equal, otherwise store and raise PropertyChanged with the
 * property's name. Assigning an unchanged value therefore produces no event. The backing-field
 * initializers give the values of a new cell and of any attribute missing when XmlSerializer reads
 * one.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    public class Cell : INotifyPropertyChanged
    {
        #region 属性改变事件
        /// <summary>
        /// Raised synchronously by the setters, on whatever thread assigns the value. That includes
        /// XML deserialization, since XmlSerializer assigns through these properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            // Returns without raising when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                // Each setter passes the property name as a literal string. Renaming a property
                // means updating that string too, or bindings listening for the old name stop
                // refreshing.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 属性改变事件

        /// <summary>
        /// Starts as an empty string rather than null, so a cell read without a CellId attribute
        /// returns "" here.
        /// </summary>
        private string _CellId = "";
        [XmlAttribute("CellId")]
        public string CellId
        {
            get { return _CellId; }
            set
            {
                if (value == _CellId) return;
                _CellId = value;
                NotifyPropertyChanged("CellId");
            }
        }

        /// <summary>
        /// SeqId and SortId are separate integers, both starting at 0, and no setter keeps them
        /// consistent with each other.
        /// </summary>
        private int _SeqId = 0;
        [XmlAttribute("SeqId")]
        public int SeqId
        {
            get { return _SeqId; }
            set
            {
                if (value == _SeqId) return;
                _SeqId = value;
                NotifyPropertyChanged("SeqId");
            }
        }

        private int _SortId = 0;
        [XmlAttribute("SortId")]
        public int SortId
        {
            get { return _SortId; }
            set
            {
                if (value == _SortId) return;
                _SortId = value;
                NotifyPropertyChanged("SortId");
            }
        }

        private int _CellCol = 0;
        [XmlAttribute("CellCol")]
        public int CellCol
        {
            get { return _CellCol; }
            set
            {
                if (value == _CellCol) return;
                _CellCol = value;
                NotifyPropertyChanged("CellCol");
            }
        }

        private int _CellRow = 0;
        [XmlAttribute("CellRow")]
        public int CellRow
        {
            get { return _CellRow; }
            set
            {
                if (value == _CellRow) return;
                _CellRow = value;
                NotifyPropertyChanged("CellRow");
            }
        }

        private double _CellX = 0;
        [XmlAttribute("CellX")]
        public double CellX
        {
            get { return _CellX; }
            set
            {
                // The comparison is exact double equality. A value that differs only by rounding,
                // such as 0.1 + 0.2 against 0.3, counts as a change and raises the event. NaN
                // never equals itself, so assigning NaN raises every time.
                if (value == _CellX) return;
                _CellX = value;
                NotifyPropertyChanged("CellX");
            }
        }

        private double _CellY = 0;
        [XmlAttribute("CellY")]
        public double CellY
        {
            get { return _CellY; }
            set
            {
                if (value == _CellY) return;
                _CellY = value;
                NotifyPropertyChanged("CellY");
            }
        }

        private double _CellR = 0;
        [XmlAttribute("CellR")]
        public double CellR
        {
            get { return _CellR; }
            set
            {
                if (value == _CellR) return;
                _CellR = value;
                NotifyPropertyChanged("CellR");
            }
        }

        private double _CellWidth = 0;
        [XmlAttribute("CellWidth")]
        public double CellWidth
        {
            get { return _CellWidth; }
            set
            {
                if (value == _CellWidth) return;
                _CellWidth = value;
                NotifyPropertyChanged("CellWidth");
            }
        }

        private double _CellHeight = 0;
        [XmlAttribute("CellHeight")]
        public double CellHeight
        {
            get { return _CellHeight; }
            set
            {
                if (value == _CellHeight) return;
                _CellHeight = value;
                NotifyPropertyChanged("CellHeight");
            }
        }

        /// <summary>
        /// Defaults to 1 rather than 0, so a cell loaded without a Proportion attribute keeps
        /// Proportion 1.
        /// </summary>
        private double _Proportion = 1;
        [XmlAttribute("Proportion")]
        public double Proportion
        {
            get { return _Proportion; }
            set
            {
                if (value == _Proportion) return;
                _Proportion = value;
                NotifyPropertyChanged("Proportion");
            }
        }

        private double _CellRz = 0;
        [XmlAttribute("CellRz")]
        public double CellRz
        {
            get { return _CellRz; }
            set
            {
                if (value == _CellRz) return;
                _CellRz = value;
                NotifyPropertyChanged("CellRz");
            }
        }

        private double _Celldy = 0;
        [XmlAttribute("Celldy")]
        public double Celldy
        {
            get { return _Celldy; }
            set
            {
                if (value == _Celldy) return;
                _Celldy = value;
                NotifyPropertyChanged("Celldy");
            }
        }

        private double _Celldx = 0;
        [XmlAttribute("Celldx")]
        public double Celldx
        {
            get { return _Celldx; }
            set
            {
                if (value == _Celldx) return;
                _Celldx = value;
                NotifyPropertyChanged("Celldx");
            }
        }

        /// <summary>
        /// Starts at CellStatus.Show and is serialized under the attribute name CellStataus, which
        /// differs from the property name. XML read or written elsewhere must use that attribute
        /// spelling, and changing it stops files written with it from supplying this value.
        /// </summary>
        private CellStatus _CellStatus = CellStatus.Show;
        [XmlAttribute("CellStataus")]
        public CellStatus CellStatus
        {
            get { return _CellStatus; }
            set
            {
                if (value == _CellStatus) return;
                _CellStatus = value;
                NotifyPropertyChanged("CellStatus");
            }
        }
    }
}
