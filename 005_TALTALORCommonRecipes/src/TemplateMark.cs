/*
 * Stores a template mark: its name, width and height, reference position, centre offset, column
 * and row, angle, template bytes, two thresholds, a greediness value, an X and Y offset, and a
 * score limit. Everything serializes to XML attributes except TemplateData, which XmlSerializer
 * writes as a TempleteData child element encoded in base64. Setters raise PropertyChanged only on
 * a real change, except ScoreLimit, which notifies on every assignment.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    public class TemplateMark : INotifyPropertyChanged
    {
        #region 属性改变事件
        /// <summary>
        /// Events raised here belong to the mark itself, and a MeasurePoint holding this mark does
        /// not forward them.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 属性改变事件
        private string _MarkName = "";
        [XmlAttribute("MarkName")]
        public string MarkName
        {
            get { return _MarkName; }
            set
            {
                if (value == _MarkName) return;
                _MarkName = value;
                NotifyPropertyChanged("MarkName");
            }
        }

        private int _MarkWidth = 0;
        [XmlAttribute("MarkWidth")]
        public int MarkWidth
        {
            get { return _MarkWidth; }
            set
            {
                if (value == _MarkWidth) return;
                _MarkWidth = value;
                NotifyPropertyChanged("MarkWidth");
            }
        }

        private int _MarkHeight = 0;
        [XmlAttribute("MarkHeight")]
        public int MarkHeight
        {
            get { return _MarkHeight; }
            set
            {
                if (value == _MarkHeight) return;
                _MarkHeight = value;
                NotifyPropertyChanged("MarkHeight");
            }
        }

        private double _RefPosX = 0;
        [XmlAttribute("RefPosX")]
        public double RefPosX
        {
            get { return _RefPosX; }
            set
            {
                if (value == _RefPosX) return;
                _RefPosX = value;
                NotifyPropertyChanged("RefPosX");
            }
        }

        private double _RefPosY = 0;
        [XmlAttribute("RefPosY")]
        public double RefPosY
        {
            get { return _RefPosY; }
            set
            {
                if (value == _RefPosY) return;
                _RefPosY = value;
                NotifyPropertyChanged("RefPosY");
            }
        }

        private double _CenterOffsetX = 0;
        [XmlAttribute("CenterOffsetX")]
        public double CenterOffsetX
        {
            get { return _CenterOffsetX; }
            set
            {
                if (value == _CenterOffsetX) return;
                _CenterOffsetX = value;
                NotifyPropertyChanged("CenterOffsetX");
            }
        }

        private double _CenterOffsetY = 0;
        [XmlAttribute("CenterOffsetY")]
        public double CenterOffsetY
        {
            get { return _CenterOffsetY; }
            set
            {
                if (value == _CenterOffsetY) return;
                _CenterOffsetY = value;
                NotifyPropertyChanged("CenterOffsetY");
            }
        }

        /// <summary>
        /// MarkCol starts at 1 while MarkRow starts at 0, so a new or partially loaded mark has
        /// column 1, row 0.
        /// </summary>
        private int _MarkCol = 1;
        [XmlAttribute("MarkCol")]
        public int MarkCol
        {
            get { return _MarkCol; }
            set
            {
                if (value == _MarkCol) return;
                _MarkCol = value;
                NotifyPropertyChanged("MarkCol");
            }
        }

        private int _MarkRow = 0;
        [XmlAttribute("MarkRow")]
        public int MarkRow
        {
            get { return _MarkRow; }
            set
            {
                if (value == _MarkRow) return;
                _MarkRow = value;
                NotifyPropertyChanged("MarkRow");
            }
        }

        private double _Angle = 0;
        [XmlAttribute("Angle")]
        public double Angle
        {
            get { return _Angle; }
            set
            {
                if (value == _Angle) return;
                _Angle = value;
                NotifyPropertyChanged("Angle");
            }
        }

        /// <summary>
        /// Starts as an empty array, not null. The setter compares references, so a new array with
        /// the same bytes still notifies, while bytes changed in place inside the current array
        /// raise nothing. The element name is TempleteData, and files must use that name for the
        /// bytes to load.
        /// </summary>
        private byte[] _TemplateData = new byte[0];
        [XmlElement("TempleteData")]
        public byte[] TemplateData
        {
            get { return _TemplateData; }
            set
            {
                if (value == _TemplateData) return;
                _TemplateData = value;
                NotifyPropertyChanged("TemplateData");
            }
        }

        /// <summary>
        /// Both thresholds default to 0, and nothing in this class keeps LowThreshhold at or below
        /// HighThreshhold.
        /// </summary>
        private double _LowThreshhold = 0;
        [XmlAttribute("LowThreshhold")]
        public double LowThreshhold
        {
            get { return _LowThreshhold; }
            set
            {
                if (value == _LowThreshhold) return;
                _LowThreshhold = value;
                NotifyPropertyChanged("LowThreshhold");
            }
        }

        private double _HighThreshhold = 0;
        [XmlAttribute("HighThreshhold")]
        public double HighThreshhold
        {
            get { return _HighThreshhold; }
            set
            {
                if (value == _HighThreshhold) return;
                _HighThreshhold = value;
                NotifyPropertyChanged("HighThreshhold");
            }
        }

        /// <summary>
        /// Greediness and both offsets default to 0 and are stored without any range check.
        /// </summary>
        private double _Greediness = 0;
        [XmlAttribute("Greediness")]
        public double Greediness
        {
            get { return _Greediness; }
            set
            {
                if (value == _Greediness) return;
                _Greediness = value;
                NotifyPropertyChanged("Greediness");
            }
        }

        private double _OffsetX = 0;
        [XmlAttribute("OffsetX")]
        public double OffsetX
        {
            get { return _OffsetX; }
            set
            {
                if (value == _OffsetX) return;
                _OffsetX = value;
                NotifyPropertyChanged("OffsetX");
            }
        }

        private double _OffsetY = 0;
        [XmlAttribute("OffsetY")]
        public double OffsetY
        {
            get { return _OffsetY; }
            set
            {
                if (value == _OffsetY) return;
                _OffsetY = value;
                NotifyPropertyChanged("OffsetY");
            }
        }

        /// <summary>
        /// Defaults to 0.9. Unlike the other backing fields, this one is public, so code that
        /// writes it directly bypasses the setter and raises no PropertyChanged.
        /// </summary>
        public double _ScoreLimit = 0.9;
        [XmlAttribute("ScoreLimit")]
        public double ScoreLimit
        {
            get { return _ScoreLimit; }
            // There is no equality check, so every assignment raises PropertyChanged, even
            // assigning 0.9 when the value is already 0.9.
            set
            {

                _ScoreLimit = value;
                NotifyPropertyChanged("ScoreLimit");
            }
        }
    }
}
