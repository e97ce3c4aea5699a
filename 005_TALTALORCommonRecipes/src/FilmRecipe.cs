/*
 * Holds one film measurement recipe as a bindable object that XmlSerializer can read and write.
 * The class maps to a root element named Recipe: scalar settings become attributes on it, and the
 * collections and the nested pattern settings become child elements. Every setter compares the new
 * value with the stored one and raises PropertyChanged with the property's name only when they
 * differ, so bound views refresh only on real changes. RecipeCheck loads this class from disk and
 * reads RecipeType and MeasurePoints to decide whether the recipe can be run.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using TALTALOR.Common.Configure;

namespace TALTALOR.Common.Recipes
{
    [XmlRoot("Recipe")]
    [XmlType("FilmRecipe")]
    public class FilmRecipe : BaseBranch, INotifyPropertyChanged
    {
        #region 事件
        //接口
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Raises PropertyChanged for one property name; when nothing has subscribed the event is
        /// null and the call does nothing. Under the INotifyPropertyChanged convention, the default
        /// empty name tells bindings that all properties changed.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Recipe_HeadInformation

        /// <summary>
        /// Creator, CreateTime and LateUpDate are plain strings, so no date format is checked or
        /// parsed here; whatever text the caller sets is written to the XML attribute unchanged.
        /// </summary>
        private String _Creator = "";
        [XmlAttribute("Creator")]
        public String Creator
        {
            get { return _Creator; }
            set
            {
                if (value != this._Creator)
                {
                    this._Creator = value;
                    this.NotifyPropertyChanged("Creator");
                }
            }
        }

        private String _CreateTime = "";
        [XmlAttribute("CreateTime")]
        public String CreateTime
        {
            get { return _CreateTime; }
            set
            {
                if (value != this._CreateTime)
                {
                    this._CreateTime = value;
                    this.NotifyPropertyChanged("CreateTime");
                }
            }
        }

        private String _LateUpDate = "";
        [XmlAttribute("LateUpDate")]
        public string LateUpDate
        {
            get { return _LateUpDate; }
            set
            {
                if (value != this._LateUpDate)
                {
                    this._LateUpDate = value;
                    this.NotifyPropertyChanged("LateUpDate");
                }
            }
        }

        private String _FilmRecipeName = "";
        [XmlAttribute("FilmRecipeName")]
        public String FilmRecipeName
        {
            get { return _FilmRecipeName; }
            set
            {
                if (value != this._FilmRecipeName)
                {
                    this._FilmRecipeName = value;
                    this.NotifyPropertyChanged("FilmRecipeName");
                }
            }
        }
        #endregion

        /// <summary>
        /// Field initializers are the values a recipe keeps when a file lacks the matching
        /// attribute, because XmlSerializer builds the object first and then sets only the members
        /// it finds. For example, a file without PreAlign loads with PreAlign true.
        /// </summary>
        private Boolean _PreAlign = true;
        [XmlAttribute("PreAlign")]
        public Boolean PreAlign
        {
            get { return _PreAlign; }
            set
            {
                if (value != _PreAlign)
                {
                    _PreAlign = value;
                    this.NotifyPropertyChanged("PreAlign");
                }
            }
        }

        private Boolean _IsSort = false;
        [XmlAttribute("IsSort")]
        public Boolean IsSort
        {
            get { return _IsSort; }
            set
            {
                if (value != _IsSort)
                {
                    _IsSort = value;
                    this.NotifyPropertyChanged("IsSort");
                }
            }
        }

        /// <summary>
        /// Doubles are compared by exact equality, so a value that differs only in its last bit
        /// still raises a change, and NaN, which never equals itself, raises on every assignment.
        /// </summary>
        private Double _LoadAngle = 0;
        [XmlAttribute("LoadAngle")]
        public Double LoadAngle
        {
            get { return _LoadAngle; }
            set
            {
                if (value != _LoadAngle)
                {
                    _LoadAngle = value;
                    this.NotifyPropertyChanged("LoadAngle");
                }
            }
        }

        /// <summary>
        /// The XML attribute, the property and the raised name are EdgeExclusion; the field is
        /// _EdgeExclustion.
        /// </summary>
        private Double _EdgeExclustion = 0;
        [XmlAttribute("EdgeExclusion")]
        public Double EdgeExclusion
        {
            get { return _EdgeExclustion; }
            set
            {
                if (value != _EdgeExclustion)
                {
                    _EdgeExclustion = value;
                    this.NotifyPropertyChanged("EdgeExclusion");
                }
            }
        }

        /// <summary>
        /// XmlSerializer writes enum attributes as the member name in text, so a file holding a
        /// name the enum no longer has cannot be read back.
        /// </summary>
        private FocusType _FocusType = FocusType.Coarse;
        [XmlAttribute("FocusType")]
        public FocusType FocusType
        {
            get { return _FocusType; }
            set
            {

                if (value != this._FocusType)
                {
                    this._FocusType = value;
                    this.NotifyPropertyChanged("FocusType");
                }
            }
        }
        private Boolean _CenterOfWafer = true;

        [XmlAttribute("CenterOfWafer")]
        public Boolean CenterOfWafer
        {
            get { return _CenterOfWafer; }
            set
            {
                if (value != _CenterOfWafer)
                {
                    _CenterOfWafer = value;
                    this.NotifyPropertyChanged("CenterOfWafer");
                }
            }
        }

        /// <summary>
        /// WaferDiameter defaults to 300 here, while StressConstant defaults to 200; each class
        /// keeps its own default.
        /// </summary>
        private int _WaferDiameter = 300;
        [XmlAttribute("WaferDiameter")]
        public Int32 WaferDiameter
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

        private int _Cycles = 1;
        [XmlAttribute("Cycles")]
        public int Cycles
        {
            get { return _Cycles; }
            set
            {
                if (value != this._Cycles)
                {
                    _Cycles = value;
                    this.NotifyPropertyChanged("Cycles");
                }
            }
        }

        /// <summary>
        /// RecipeType selects the rules RecipeCheck applies. With Blanket, there must be at least
        /// one point, and every point must name an existing profile file. With any other value,
        /// only Film and OCD points are looked up, each in its own folder.
        /// </summary>
        private RecipeType _RecipeType = RecipeType.Blanket;
        [XmlAttribute("RecipeType")]
        public RecipeType RecipeType
        {
            get { return _RecipeType; }
            set
            {
                if (value != _RecipeType)
                {
                    _RecipeType = value;
                    this.NotifyPropertyChanged("RecipeType");
                }
            }
        }

        private WaferType _WaferType = WaferType.Notch;
        [XmlAttribute("WaferType")]
        public WaferType WaferType
        {
            get { return _WaferType; }
            set
            {
                if (value != _WaferType)
                {
                    _WaferType = value;
                    this.NotifyPropertyChanged("WaferType");
                }
            }
        }


        /// <summary>
        /// 膜厚测量点集合
        /// </summary>
        private ObservableCollection<MeasurePoint> _MeasurePoints = new ObservableCollection<MeasurePoint>();
        /// <summary>
        /// Collection setters compare references, not contents. Assigning a different collection
        /// with the same items still raises a change, while adding or removing items raises only
        /// the collection's own CollectionChanged, not PropertyChanged here.
        /// </summary>
        [XmlElement("MeasurePoints", typeof(ObservableCollection<MeasurePoint>))]
        public ObservableCollection<MeasurePoint> MeasurePoints
        {
            get
            {
                return _MeasurePoints;
            }
            set
            {
                if (value != this._MeasurePoints)
                {
                    _MeasurePoints = value;
                    this.NotifyPropertyChanged("MeasurePoints");
                }
            }
        }

        /// <summary>
        /// CellCollection and SelectCellCollection are separate collections; nothing in this class
        /// ties the selected cells to the cells held in CellCollection.
        /// </summary>
        private ObservableCollection<Cell> _CellCollection = new ObservableCollection<Cell>();
        [XmlElement("CellCollection", typeof(ObservableCollection<Cell>))]
        public ObservableCollection<Cell> CellCollection
        {
            get
            {
                return _CellCollection;
            }
            set
            {
                if (value != this._CellCollection)
                {
                    _CellCollection = value;
                    this.NotifyPropertyChanged("CellCollection");
                }
            }
        }

        private ObservableCollection<Cell> _SelectCellCollection = new ObservableCollection<Cell>();
        [XmlElement("SelectCellCollection", typeof(ObservableCollection<Cell>))]
        public ObservableCollection<Cell> SelectCellCollection
        {
            get
            {
                return _SelectCellCollection;
            }
            set
            {
                if (value != this._SelectCellCollection)
                {
                    _SelectCellCollection = value;
                    this.NotifyPropertyChanged("SelectCellCollection");
                }
            }
        }

        /// <summary>
        /// This is a private auto-property used as a backing store like the plain fields. It starts
        /// as a new PattenMessage, so a fresh recipe has pattern settings before any are loaded.
        /// PropertyChanged raised by the nested object is not forwarded; only replacing the whole
        /// object raises pattenMessage.
        /// </summary>
        private PattenMessage _pattenMessage { get; set; }= new PattenMessage();
        [XmlElement("pattenMessage")]
        public PattenMessage pattenMessage
        {
            get { return _pattenMessage; }
            set
            {
                if (value != _pattenMessage)
                {
                    _pattenMessage = value;
                    this.NotifyPropertyChanged("pattenMessage");
                }
            }
        }

        private ObservableCollection<Int32> _ThicknessSelection = new ObservableCollection<Int32>();
        [XmlElement("ThicknessSelection", typeof(ObservableCollection<Int32>))]
        public ObservableCollection<Int32> ThicknessSelection
        {
            get
            {
                return _ThicknessSelection;
            }
            set
            {
                if (value != this._ThicknessSelection)
                {
                    _ThicknessSelection = value;
                    this.NotifyPropertyChanged("ThicknessSelection");
                }
            }
        }

        private ObservableCollection<Int32> _Refractive = new ObservableCollection<Int32>();
        [XmlElement("Refractive", typeof(ObservableCollection<Int32>))]
        public ObservableCollection<Int32> Refractive
        {
            get
            {
                return _Refractive;
            }
            set
            {
                if (value != this._Refractive)
                {
                    _Refractive = value;
                    this.NotifyPropertyChanged("Refractive");
                }
            }
        }

        /// <summary>
        /// ThicknessUnit carries no Xml attribute, so XmlSerializer writes it as a child element
        /// named after the member rather than as an attribute of Recipe.
        /// </summary>
        private ParamUnit _ThicknessUnit = ParamUnit.Å;
        public ParamUnit ThicknessUnit
        {
            get { return _ThicknessUnit; }
            set
            {
                if (value != _ThicknessUnit)
                {
                    _ThicknessUnit = value;
                    this.NotifyPropertyChanged("ThicknessUnit");
                }
            }
        }
    }
}
