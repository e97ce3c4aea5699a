/*
 * Holds one stress gauge point: an Id, a status, gauge X and Y, stage positions, Z, the FS and ZFS
 * values and an intensity, each serialized as an XML attribute. The setters store the value and
 * raise PropertyChanged on every assignment, without comparing it to the old value. RecipeCheck
 * accepts a stress recipe only when its StressGaugePoint list holds at least one StressPoint.
 */
using System;
using System.ComponentModel;

using System.Xml.Serialization;
namespace TALTALOR.Common.Recipes.Stress
{
    public class StressPoint : INotifyPropertyChanged
    {
        #region 事件
        //接口
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// A listener on a point hears every property write, so updating many points raises one
        /// event per value written.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Id defaults to 0 and nothing here keeps it unique, so points created without an Id all
        /// share 0.
        /// </summary>
        private int _Id = 0;

        [XmlAttribute("Id")]
        public int Id
        {
            get { return _Id; }
            set
            {
                _Id = value;
                this.NotifyPropertyChanged("Id");
            }
        }


        /// <summary>
        /// Status starts as Show, both for new points and for points read from files that lack the
        /// attribute.
        /// </summary>
        private StressStatus _Status = StressStatus.Show;
        [XmlAttribute("Status")]
        public StressStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Coordinate values are stored as given, with no range check or unit conversion.
        /// </summary>
        private Double _GaugePointX = 0;
        [XmlAttribute("GaugePointX")]
        public Double GaugePointX
        {
            get
            {
                return _GaugePointX;
            }
            set
            {
                _GaugePointX = value;
                NotifyPropertyChanged("GaugePointX");
            }
        }

        private Double _GaugePointY = 0;
        [XmlAttribute("GaugePointY")]
        public Double GaugePointY
        {
            get
            {
                return _GaugePointY;
            }
            set
            {
                _GaugePointY = value;
                NotifyPropertyChanged("GaugePointY");
            }
        }

        public Double _GaugePointStageR = 0;
        [XmlAttribute("GaugePointStageR")]
        public Double GaugePointStageR
        {
            get
            {
                return _GaugePointStageR;
            }
            set
            {
                _GaugePointStageR = value;
                NotifyPropertyChanged("GaugePointStageR");
            }
        }

        private Double _GaugePointStageRz = 0;
        [XmlAttribute("GaugePointStageRz")]
        public Double GaugePointStageRz
        {
            get
            {
                return _GaugePointStageRz;
            }
            set
            {
                _GaugePointStageRz = value;
                NotifyPropertyChanged("GaugePointStageRz");
            }
        }

        private Double _GaugePointZ = 0;
        [XmlAttribute("GaugePointZ")]
        public Double GaugePointZ
        {
            get
            {
                return _GaugePointZ;
            }
            set
            {
                _GaugePointZ = value;
                NotifyPropertyChanged("GaugePointZ");
            }
        }

        /// <summary>
        /// GaugePointFS and GaugePointZFS are independent values; nothing here derives either one
        /// from the other or from GaugePointZ.
        /// </summary>
        private Double _GaugePointFS = 0;
        [XmlAttribute("GaugePointFS")]
        public Double GaugePointFS
        {
            get
            {
                return _GaugePointFS;
            }
            set
            {
                _GaugePointFS = value;
                NotifyPropertyChanged("GaugePointFS");

            }
        }
        private Double _GaugePointZFS = 0;
        [XmlAttribute("GaugePointZFS")]
        public Double GaugePointZFS
        {
            get
            {
                return _GaugePointZFS;
            }
            set
            {
                _GaugePointZFS = value;
                NotifyPropertyChanged("GaugePointZFS");
            }
        }

        /// <summary>
        /// _Intensity is a private auto-property used as the backing store, and it starts at 0 like
        /// the backing fields.
        /// </summary>
        private Double _Intensity { get; set; }

        [XmlAttribute("Intensity")]
        public Double Intensity
        {
            get
            {
                return _Intensity;
            }
            set
            {
                _Intensity = value;
                NotifyPropertyChanged("Intensity");
            }
        }
    }
}
