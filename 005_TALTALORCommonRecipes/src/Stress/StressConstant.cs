/*
 * Holds the scan settings of a stress measurement: edge exclusion, start radius and radius step,
 * angle, circle and point counts, wafer diameter, speed, scan mode and a name. Each value is an
 * XML attribute, and each setter raises PropertyChanged only when the value changes. Instances are
 * built either with a wafer diameter or with the parameterless constructor that XmlSerializer
 * uses.
 */
using TALTALOR.Common.Base;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes.Stress
{
    public class StressConstant : INotifyPropertyChanged
    {
        #region 事件
        //接口
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private double _EdgeExclusion = 0;
        [XmlAttribute("EdgeExclusion")]
        public double EdgeExclusion
        {
            get { return _EdgeExclusion; }
            set
            {
                if (value != this._EdgeExclusion)
                {
                    _EdgeExclusion = value;
                    this.NotifyPropertyChanged("EdgeExclusion");
                }
            }
        }

        private double _StartR = 0;
        [XmlAttribute("StartR")]
        public double StartR
        {
            get { return _StartR; }
            set
            {
                if (value != this._StartR)
                {
                    _StartR = value;
                    this.NotifyPropertyChanged("StartR");
                }
            }
        }

        private double _RStep = 0;
        [XmlAttribute("RStep")]
        public double RStep
        {
            get { return _RStep; }
            set
            {
                if (value != this._RStep)
                {
                    _RStep = value;
                    this.NotifyPropertyChanged("RStep");
                }
            }
        }

        private double _Angle = 0;
        [XmlAttribute("Angle")]
        public double Angle
        {
            get { return _Angle; }
            set
            {
                if (value != this._Angle)
                {
                    _Angle = value;
                    this.NotifyPropertyChanged("Angle");
                }
            }
        }

        /// <summary>
        /// Circles and PointCountPerCircle default to 40 and 60. PointCount is a separate stored
        /// value that nothing here derives from them, so with the defaults it stays 0, not 2400,
        /// until something sets it.
        /// </summary>
        private int _Circles = 40;
        [XmlAttribute("Circles")]
        public int Circles
        {
            get { return _Circles; }
            set
            {
                if (value != this._Circles)
                {
                    _Circles = value;
                    this.NotifyPropertyChanged("Circles");

                }
            }
        }

        private int _PointCountPerCircle = 60;
        [XmlAttribute("PointCountPerCircle")]
        public int PointCountPerCircle
        {
            get { return _PointCountPerCircle; }
            set
            {
                if (value != this._PointCountPerCircle)
                {
                    _PointCountPerCircle = value;
                    this.NotifyPropertyChanged("PointCountPerCircle");

                }
            }
        }

        /// <summary>
        /// WaferDiameter defaults to 200, unlike the 300 in FilmRecipe, and this class performs no
        /// unit conversion on it.
        /// </summary>
        private int _WaferDiameter = 200;
        [XmlAttribute("WaferDiameter")]
        public int WaferDiameter
        {
            get { return _WaferDiameter; }
            set
            {
                if (value != this._WaferDiameter)
                {
                    _WaferDiameter = value;
                    this.NotifyPropertyChanged("WaferDiameter");
                }
            }
        }


        /// <summary>
        /// RSpeed defaults to 1, and StartR, RStep and Angle default to 0. None of them is
        /// range-checked, so a zero RStep or a negative speed is stored as given.
        /// </summary>
        private double _RSpeed = 1;
        [XmlAttribute("RSpeed")]
        public double RSpeed
        {
            get { return _RSpeed; }
            set
            {
                if (value != this._RSpeed)
                {
                    _RSpeed = value;
                    this.NotifyPropertyChanged("RSpeed");
                }
            }
        }

        private int _PointCount = 0;
        [XmlAttribute("PointCount")]
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                if (value != this._PointCount)
                {
                    _PointCount = value;
                    this.NotifyPropertyChanged("PointCount");
                }
            }
        }

        /// <summary>
        /// ScanMode defaults to Circle and is written as the enum member name.
        /// </summary>
        private ScanTypeEnum _ScanMode = ScanTypeEnum.Circle;
        [XmlAttribute("ScanMode")]
        public ScanTypeEnum ScanMode
        {
            get { return _ScanMode; }
            set
            {
                if (value != this._ScanMode)
                {
                    _ScanMode = value;
                    this.NotifyPropertyChanged("ScanMode");

                }
            }
        }

        /// <summary>
        /// Name starts as xx when it is neither set nor read from a file.
        /// </summary>
        private string _Name = "xx";
        [XmlAttribute("Name")]
        public String Name
        {
            get { return _Name; }

            set
            {
                if (value != this._Name)
                {
                    _Name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Sets the diameter through the property, so the change check and PropertyChanged run,
        /// although no listener can be attached yet. The argument is stored in WaferDiameter
        /// without conversion.
        /// </summary>
        public StressConstant(int inch)
        {
            this.WaferDiameter = inch;

        }
        /// <summary>
        /// XmlSerializer needs a parameterless constructor. Declaring the other constructor removes
        /// the implicit one, so this empty one keeps the class readable from XML, with all field
        /// defaults.
        /// </summary>
        public StressConstant() { }
    }
}
