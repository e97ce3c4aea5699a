/*
 * Holds the pattern settings that FilmRecipe stores as its pattenMessage child element. These are
 * row and column counts, width and height, X and Y shifts, brightness, exposure time, search step
 * settings, failure and image-save options, and two lists: global marks and formulas. Scalar
 * values are XML attributes and the two lists are child elements. Each setter stores the value and
 * raises PropertyChanged only when the value actually changes. The backing fields are declared
 * after their properties, which does not affect behavior or serialization because the private
 * fields are not serialized.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    public class PattenMessage : INotifyPropertyChanged
    {
        #region 事件
        //接口
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Each recipe class has its own copy of this helper, and each raises events only on its
        /// own instance, so a listener on the owning FilmRecipe does not hear changes made here.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Rows and Cols default to 0 and are not range-checked; a zero or negative count is stored
        /// and serialized as given.
        /// </summary>
        [XmlAttribute("Rows")]
        public int Rows
        {
            get
            {
                return _Rows;
            }
            set
            {
                if (value != this._Rows)
                {
                    this._Rows = value;
                    this.NotifyPropertyChanged("Rows");
                }
            }
        }
        private int _Rows = 0;

        [XmlAttribute("Cols")]
        public int Cols
        {
            get
            {
                return _Cols;
            }
            set
            {
                if (value != _Cols)
                {
                    this._Cols = value;
                    this.NotifyPropertyChanged("Cols");
                }
            }
        }
        private int _Cols = 0;

        /// <summary>
        /// Width and Height accept any double, including negatives. The Height setter puts the
        /// stored value first in its comparison, which gives the same result as the other setters.
        /// </summary>
        [XmlAttribute("Width")]
        public Double Width
        {
            get { return _Width; }
            set
            {
                if (value != _Width)
                {
                    _Width = value;
                    this.NotifyPropertyChanged("Width");
                }
            }
        }
        private Double _Width = 0;

        [XmlAttribute("Height")]
        public Double Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    this.NotifyPropertyChanged("Height");
                }
            }
        }
        private Double _Height = 0;

        [XmlAttribute("ShiftX")]
        public Double ShiftX
        {
            get { return _ShiftX; }
            set
            {
                if (value != _ShiftX)
                {
                    _ShiftX = value;
                    this.NotifyPropertyChanged("ShiftX");
                }
            }
        }
        private Double _ShiftX = 0;

        [XmlAttribute("ShiftY")]
        public Double ShiftY
        {
            get { return _ShiftY; }
            set
            {
                if (value != _ShiftY)
                {
                    _ShiftY = value;
                    this.NotifyPropertyChanged("ShiftY");
                }
            }
        }
        private Double _ShiftY = 0;

        [XmlAttribute("Brightness")]
        public Double Brightness
        {
            get { return _Brightness; }
            set
            {
                if (value != _Brightness)
                {
                    _Brightness = value;
                    this.NotifyPropertyChanged("Brightness");
                }
            }
        }
        private Double _Brightness = 0;

        /// <summary>
        /// Brightness and ExposureTime default to 0, and zero is stored and written like any other
        /// value.
        /// </summary>
        [XmlAttribute("ExposureTime")]
        public Double ExposureTime
        {
            get { return _ExposureTime; }
            set
            {
                if (value != _ExposureTime)
                {
                    _ExposureTime = value;
                    this.NotifyPropertyChanged("ExposureTime");
                }
            }
        }
        private Double _ExposureTime = 0;

        /// <summary>
        /// PRSearchStepSize is a double and PRSearchStep an Int32; they are stored independently,
        /// and nothing here combines them or checks one against the other.
        /// </summary>
        [XmlAttribute("PRSearchStepSize")]
        public Double PRSearchStepSize
        {
            get { return _PRSearchStepSize; }
            set
            {
                if (value != _PRSearchStepSize)
                {
                    _PRSearchStepSize = value;
                    this.NotifyPropertyChanged("PRSearchStepSize");
                }
            }
        }
        private Double _PRSearchStepSize = 0;

        [XmlAttribute("PRSearchStep")]
        public Int32 PRSearchStep
        {
            get { return _PRSearchStep; }
            set
            {
                if (value != _PRSearchStep)
                {
                    _PRSearchStep = value;
                    this.NotifyPropertyChanged("PRSearchStep");
                }
            }
        }
        private Int32 _PRSearchStep = 0;

        /// <summary>
        /// PRFailureOption defaults to SkipCurWafer and ImageSaveOption to None when a file omits
        /// them; both are written as enum member names.
        /// </summary>
        [XmlAttribute("PRFailureOption")]
        public PRFailureOption PRFailureOption
        {
            get { return _PRFailureOption; }
            set
            {
                if (value != _PRFailureOption)
                {
                    _PRFailureOption = value;
                    this.NotifyPropertyChanged("PRFailureOption");
                }
            }
        }
        private PRFailureOption _PRFailureOption = PRFailureOption.SkipCurWafer;

        /// <summary>
        /// MapTrainingUse is the only Boolean in this class, and it defaults to true, so files
        /// without the attribute load with it set.
        /// </summary>
        [XmlAttribute("MapTrainingUse")]
        public Boolean MapTrainingUse
        {
            get { return _MapTrainingUse; }
            set
            {
                if (value != _MapTrainingUse)
                {
                    _MapTrainingUse = value;
                    this.NotifyPropertyChanged("MapTrainingUse");
                }
            }
        }
        private Boolean _MapTrainingUse = true;

        [XmlAttribute("ImageSaveOption")]
        public ImageSaveOption ImageSaveOption
        {
            get { return _ImageSaveOption; }
            set
            {
                if (value != _ImageSaveOption)
                {
                    _ImageSaveOption = value;
                    this.NotifyPropertyChanged("ImageSaveOption");
                }
            }
        }
        private ImageSaveOption _ImageSaveOption = ImageSaveOption.None;


        /// <summary>
        /// Both lists start empty rather than null. Replacing a list raises PropertyChanged, but
        /// adding or removing items raises only the collection's own CollectionChanged.
        /// </summary>
        [XmlElement("GlobalMarkList")]
        public ObservableCollection<TemplateMark> GlobalMarkList
        {
            get { return _GlobalMarkList; }
            set
            {
                if (value != _GlobalMarkList)
                {
                    _GlobalMarkList = value;
                    this.NotifyPropertyChanged("GlobalMarkList");
                }
            }
        }
        private ObservableCollection<TemplateMark> _GlobalMarkList = new ObservableCollection<TemplateMark>();



        [XmlElement("Formular")]
        public ObservableCollection<Formular> Formular
        {
            get { return _Formular; }
            set
            {
                if (value != _Formular)
                {
                    _Formular = value;
                    this.NotifyPropertyChanged("Formular");
                }
            }
        }
        private ObservableCollection<Formular> _Formular = new ObservableCollection<Formular>();
    }

}
