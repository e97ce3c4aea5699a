/*
 * Records one measurement point. It holds a group, repeat count, sequence label, Cartesian and
 * polar coordinates, profile name, pattern orientation, sort id, measure type, position and match
 * types, display status, and a nested TemplateMark under the element TestMark. Like the other
 * recipe classes, it is both an XmlSerializer target and an INotifyPropertyChanged source, and
 * each setter notifies only when the value changes. The nested TemplateMark raises its own events.
 * A listener on a MeasurePoint therefore hears when TestMark is replaced, but not when a field
 * inside that mark changes.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    public class MeasurePoint : INotifyPropertyChanged
    {
        #region 属性改变事件
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 属性改变事件

        int _Group = 0;
        [XmlAttribute("Group")]
        public int Group
        {
            get { return _Group; }
            set
            {
                if (value == _Group) return;
                _Group = value;
                NotifyPropertyChanged("Group");
            }
        }

        /// <summary>
        /// Defaults to 1, so a point loaded without a RepeatTimes attribute keeps 1. The setter
        /// accepts 0 or negative values without any check.
        /// </summary>
        int _RepeatTimes = 1;
        [XmlAttribute("RepeatTimes")]
        public int RepeatTimes
        {
            get { return _RepeatTimes; }
            set
            {
                if (value == _RepeatTimes) return;
                _RepeatTimes = value;
                NotifyPropertyChanged("RepeatTimes");
            }
        }

        /// <summary>
        /// Unlike the integer Group and PointSortId, this is a string, so if it is sorted as text
        /// "10" comes before "9".
        /// </summary>
        string _PointSeq = "";
        [XmlAttribute("PointSeq")]
        public string PointSeq
        {
            get { return _PointSeq; }
            set
            {
                if (value == _PointSeq) return;
                _PointSeq = value;
                NotifyPropertyChanged("PointSeq");
            }
        }

        double _CordX = 0;
        [XmlAttribute("CordX")]
        public double CordX
        {
            get { return _CordX; }
            set
            {
                if (value == _CordX) return;
                _CordX = value;
                NotifyPropertyChanged("CordX");
            }
        }

        double _CordY = 0;
        [XmlAttribute("CordY")]
        public double CordY
        {
            get { return _CordY; }
            set
            {
                if (value == _CordY) return;
                _CordY = value;
                NotifyPropertyChanged("CordY");
            }
        }

        string _ProfileName = "";
        [XmlAttribute("ProfileName")]
        public string ProfileName
        {
            get { return _ProfileName; }
            set
            {
                if (value == _ProfileName) return;
                _ProfileName = value;
                NotifyPropertyChanged("ProfileName");
            }
        }
         
        double _PatternOrientation = 0;
        [XmlAttribute("PatternOrientation")]
        public double PatternOrientation
        {
            get { return _PatternOrientation; }
            set
            {
                if (value == _PatternOrientation) return;
                _PatternOrientation = value;
                NotifyPropertyChanged("PatternOrientation");
            }
        }

        /// <summary>
        /// CordR and CordRz are stored independently of CordX and CordY, and nothing here converts
        /// between the two coordinate pairs.
        /// </summary>
        double _CordR = 0;
        [XmlAttribute("CordR")]
        public double CordR
        {
            get { return _CordR; }
            set
            {
                if (value == _CordR) return;
                _CordR = value;
                NotifyPropertyChanged("CordR");
            }
        }

        double _CordRz = 0;
        [XmlAttribute("CordRz")]
        public double CordRz
        {
            get { return _CordRz; }
            set
            {
                if (value == _CordRz) return;
                _CordRz = value;
                NotifyPropertyChanged("CordRz");
            }
        }

        int _PointSortId = 0;
        [XmlAttribute("PointSortId ")]
        public int PointSortId
        {
            get { return _PointSortId; }
            set
            {
                if (value == _PointSortId) return;
                _PointSortId = value;
                NotifyPropertyChanged("PointSortId");
            }
        }
        /// <summary>
        /// Starts as MeasureType.Film. The XmlAttribute on the next line still applies to the
        /// property despite the blank line between them.
        /// </summary>
        MeasureType _MeasureType = MeasureType.Film;
        [XmlAttribute("MeasureType")]

        public MeasureType MeasureType
        {
            get { return _MeasureType; }
            set
            {
                if (value == _MeasureType) return;
                _MeasureType = value;
                NotifyPropertyChanged("MeasureType");
            }
        }

        /// <summary>
        /// Initialized to a new TemplateMark, so a fresh point never returns null here, and
        /// XmlSerializer writes it as a nested TestMark element. The setter compares references, so
        /// a different mark with identical values still raises the event. A null assignment is
        /// stored as is.
        /// </summary>
        TemplateMark _TestMark = new TemplateMark();
        [XmlElement("TestMark")]
        public TemplateMark TestMark
        {
            get { return _TestMark; }
            set
            {
                if (value == _TestMark) return;
                _TestMark = value;
                NotifyPropertyChanged("TestMark");
            }
        }

        /// <summary>
        /// Starts as LeftBottom. When loading, the attribute text must match a PositionTypeEnum
        /// member name.
        /// </summary>
        PositionTypeEnum _PositionType = PositionTypeEnum.LeftBottom;
        [XmlAttribute("PositionType")]
        public PositionTypeEnum PositionType
        {
            get { return _PositionType; }
            set
            {
                if (value == _PositionType) return;
                _PositionType = value;
                NotifyPropertyChanged("PositionType");
            }
        }

        /// <summary>
        /// Starts as MatchType.Global until the XML or a caller changes it.
        /// </summary>
        private MatchType _MeasurePointMatchType = MatchType.Global;
        [XmlAttribute("MeasurePointMatchType")]
        public MatchType MeasurePointMatchType
        {
            get { return _MeasurePointMatchType; }
            set
            {
                if (value == _MeasurePointMatchType) return;
                _MeasurePointMatchType = value;
                NotifyPropertyChanged("MeasurePointMatchType");
            }
        }
        /// <summary>
        /// Starts as Show, as Cell's status does.
        /// </summary>
        private MeasurePointStatus _MeasurePointStatus = MeasurePointStatus.Show;
        [XmlAttribute("MeasurePointStatus")]
        public MeasurePointStatus MeasurePointStatus
        {
            get { return _MeasurePointStatus; }
            set
            {
                if (value == _MeasurePointStatus) return;
                _MeasurePointStatus = value;
                NotifyPropertyChanged("MeasurePointStatus");
            }
        }
    }
}
