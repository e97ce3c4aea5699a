/*
 * Defines the stress recipe that is written to and read from XML, plus a per-point result record
 * and a status enumeration. StressRecipe keeps each setting in a private field with an
 * initializer. Every setter except StressGaugePoint stores the value and raises PropertyChanged
 * only when the new value differs from the stored one, so bound views refresh without echo events.
 * Scalars become XML attributes, while the two option objects and the two point collections become
 * child elements. StressResult is a plain record with auto-properties and no change notification,
 * and StressStatus lists four point states.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes.Stress
{
    #region StressRecipe
    /// <summary>
    /// XmlRoot makes a serialized recipe start with a Recipe element instead of the class name, so
    /// any reader or writer of these files must use that root name; XmlType gives the type its own
    /// XML type name.
    /// </summary>
    [XmlRootAttribute("Recipe")]
    [XmlTypeAttribute("StressRecipe")]
    public class StressRecipe : Configure.BaseBranch, INotifyPropertyChanged
    {
        #region PropertyChanged
        /// <summary>
        /// The new modifier hides any inherited member of the same name; because the class lists
        /// INotifyPropertyChanged again, interface-based listeners such as data bindings are mapped
        /// to this event, which is the one the setters raise.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Function

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so with no subscribers a setter
        /// just stores the value. Each setter passes its property name as a literal, so renaming a
        /// property means changing that string as well, or listeners stop matching it.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region Property
        /// <summary>
        /// Creator, CreateTime and LateUpDate are free-form strings; no date format or validation
        /// is applied here, so whatever text is set is saved verbatim.
        /// </summary>
        private string _Creator = "";
        [XmlAttribute("Creator")]
        public string Creator
        {
            set
            {
                // Comparing first keeps writes of the current value silent: setting Creator to its
                // stored text raises nothing, so a two-way binding that writes the value back does
                // not loop.
                if (value != _Creator)
                {
                    _Creator = value;
                    NotifyPropertyChanged("Creator");
                }
            }
            get { return _Creator; }
        }


        private string _CreateTime = "";
        [XmlAttribute("CreateTime")]
        public string CreateTime
        {
            set
            {
                if (value != _CreateTime)
                {
                    _CreateTime = value;
                    NotifyPropertyChanged("CreateTime");
                }
            }
            get { return _CreateTime; }
        }


        private string _LateUpDate = "";
        [XmlAttribute("LateUpDate")]
        public string LateUpDate
        {
            set
            {
                if (value != _LateUpDate)
                {
                    _LateUpDate = value;
                    NotifyPropertyChanged("LateUpDate");
                }
            }
            get { return _LateUpDate; }
        }

        private string _RecipeName = "";
        [XmlAttribute("RecipeName")]
        public string RecipeName
        {
            set
            {
                if (value != _RecipeName)
                {
                    _RecipeName = value;
                    NotifyPropertyChanged("RecipeName");
                }
            }
            get { return _RecipeName; }
        }

        private string _Comment = "";
        [XmlAttribute("Comment")]
        public string Comment
        {
            set
            {
                if (value != _Comment)
                {
                    _Comment = value;
                    NotifyPropertyChanged("Comment");
                }
            }
            get { return _Comment; }
        }

        /// <summary>
        /// Defaults to one; the setter checks only for a change, so zero or negative counts are
        /// stored and saved as given.
        /// </summary>
        private int _Cycles = 1;
        [XmlAttribute("Cycles")]
        public int Cycles
        {
            set
            {
                if (value != _Cycles)
                {
                    _Cycles = value;
                    NotifyPropertyChanged("Cycles");

                }
            }
            get { return _Cycles; }
        }


        /// <summary>
        /// IsPreAlign and every later Boolean option default to true, so a freshly constructed
        /// recipe has all of them enabled, and an attribute absent from a loaded file leaves that
        /// option enabled.
        /// </summary>
        private bool _IsPreAlign = true;
        [XmlAttribute("IsPreAlign")]
        public bool IsPreAlign
        {
            set
            {
                if (value != _IsPreAlign)
                {
                    _IsPreAlign = value;
                    NotifyPropertyChanged("IsPreAlign");
                }
            }
            get { return _IsPreAlign; }
        }


        private bool _IsLocalStress = true;
        [XmlAttribute("IsLocalStress")]
        public bool IsLocalStress
        {
            set
            {
                if (value != _IsLocalStress)
                {
                    _IsLocalStress = value;
                    NotifyPropertyChanged("IsLocalStress");
                }
            }
            get { return _IsLocalStress; }
        }


        private bool _IsCenterOfWafer = true;
        [XmlAttribute("IsCenterOfWafer")]
        public bool IsCenterOfWafer
        {
            set
            {
                if (value != _IsCenterOfWafer)
                {
                    _IsCenterOfWafer = value;
                    NotifyPropertyChanged("IsCenterOfWafer");
                }
            }
            get { return _IsCenterOfWafer; }
        }


        private bool _IsBow = true;
        [XmlAttribute("IsBow")]
        public bool IsBow
        {
            set
            {
                if (value != _IsBow)
                {
                    _IsBow = value;
                    NotifyPropertyChanged("IsBow");
                }
            }
            get { return _IsBow; }
        }

        private bool _IsRadius = true;
        [XmlAttribute("IsRadius")]
        public bool IsRadius
        {
            set
            {
                if (value != _IsRadius)
                {
                    _IsRadius = value;
                    NotifyPropertyChanged("IsRadius");
                }
            }
            get { return _IsRadius; }
        }


        private bool _IsPreBow = true;
        [XmlAttribute("IsPreBow")]
        public bool IsPreBow
        {
            set
            {
                if (value != _IsPreBow)
                {
                    _IsPreBow = value;
                    NotifyPropertyChanged("IsPreBow");
                }
            }
            get { return _IsPreBow; }
        }

        private bool _IsPreRadius = true;
        [XmlAttribute("IsPreRadius")]
        public bool IsPreRadius
        {
            set
            {
                if (value != _IsPreRadius)
                {
                    _IsPreRadius = value;
                    NotifyPropertyChanged("IsPreRadius");
                }
            }
            get { return _IsPreRadius; }
        }

        private bool _IsPostBow = true;
        [XmlAttribute("IsPostBow")]
        public bool IsPostBow
        {
            set
            {
                if (value != _IsPostBow)
                {
                    _IsPostBow = value;
                    NotifyPropertyChanged("IsPostBow");
                }
            }
            get { return _IsPostBow; }
        }

        private bool _IsPostRadius = true;
        [XmlAttribute("IsPostRadius")]
        public bool IsPostRadius
        {
            set
            {
                if (value != _IsPostRadius)
                {
                    _IsPostRadius = value;
                    NotifyPropertyChanged("IsPostRadius");
                }
            }
            get { return _IsPostRadius; }
        }

        private bool _IsFS = true;
        [XmlAttribute("IsFS")]
        public bool IsFS
        {
            set
            {
                if (value != _IsFS)
                {
                    _IsFS = value;
                    NotifyPropertyChanged("IsFS");
                }
            }
            get { return _IsFS; }
        }


        private bool _IsGOF = true;
        [XmlAttribute("IsGOF")]
        public bool IsGOF
        {
            set
            {
                if (value != _IsGOF)
                {
                    _IsGOF = value;
                    NotifyPropertyChanged("IsGOF");
                }
            }
            get { return _IsGOF; }
        }

        private bool _IsFilmThickness = true;
        [XmlAttribute("IsFilmThickness")]
        public bool IsFilmThickness
        {
            set
            {
                if (value != _IsFilmThickness)
                {
                    _IsFilmThickness = value;
                    NotifyPropertyChanged("IsFilmThickness");
                }
            }
            get { return _IsFilmThickness; }
        }

        private bool _IsGlobalStress = true;
        [XmlAttribute("IsGlobalStress ")]
        public bool IsGlobalStress 
        {
            set
            {
                if (value != _IsGlobalStress)
                {
                    _IsGlobalStress = value;
                    NotifyPropertyChanged("IsGlobalStress");
                }
            }
            get { return _IsGlobalStress; }
        }
        private bool _IsLoadStress = true;
        [XmlAttribute("IsLoadStress")]
        public bool IsLoadStress
        {
            set
            {
                if (value != _IsLoadStress)
                {
                    _IsLoadStress = value;
                    NotifyPropertyChanged("IsLoadStress");
                }
            }
            get { return _IsLoadStress; }
        }
        private bool _IsFitRadius = true;
        [XmlAttribute("IsFitRadius")]
        public bool IsFitRadius
        {
            set
            {
                if (value != _IsFitRadius)
                {
                    _IsFitRadius = value;
                    NotifyPropertyChanged("IsFitRadius");
                }
            }
            get { return _IsFitRadius; }
        }
        private string _PreScanReference = "";
        [XmlAttribute("PreScanReference")]
        public string PreScanReference
        {
            set
            {
                if (value != _PreScanReference)
                {
                    _PreScanReference = value;
                    NotifyPropertyChanged("PreScanReference");
                }
            }
            get { return _PreScanReference; }
        }

        /// <summary>
        /// Initialized so a new recipe returns an instance rather than null until another value is
        /// assigned. Replacing the object raises StressOption, but changing members inside it
        /// raises nothing from this class.
        /// </summary>
        private StressConstant _StressOption = new StressConstant();
        [XmlElement("StressOption")]
        public StressConstant StressOption
        {
            set
            {
                if (value != _StressOption)
                {
                    _StressOption = value;
                    NotifyPropertyChanged("StressOption");
                }
            }
            get { return _StressOption; }
        }
        

        /// <summary>
        /// Same pattern as StressOption: a default ElasticConstant exists from construction, and
        /// edits to its members are not reported through this recipe's event.
        /// </summary>
        private ElasticConstant _Elastic = new ElasticConstant();
        [XmlElement("Elastic")]
        public ElasticConstant Elastic
        {
            set
            {
                if (value != _Elastic)
                {
                    _Elastic = value;
                    NotifyPropertyChanged("Elastic");
                }
            }
            get { return _Elastic; }
        }

        /// <summary>
        /// Stored as text only; this class neither resolves nor checks the path.
        /// </summary>
        private string _FilmRecipePath = "";
        [XmlAttribute("FilmRecipePath")]
        public string FilmRecipePath
        {
            set
            {
                if (value != _FilmRecipePath)
                {
                    _FilmRecipePath = value;
                    NotifyPropertyChanged("FilmRecipePath");
                }
            }
            get { return _FilmRecipePath; }
        }

        /// <summary>
        /// Exact double comparison decides whether to notify, so setting NaN always raises the
        /// event, since NaN compares unequal even to itself. No range check keeps negative
        /// thicknesses out.
        /// </summary>
        private double _FilmThickness = 0.0;
        [XmlAttribute("FilmThickness")]
        public Double FilmThickness
        {
            set
            {
                if (value != _FilmThickness)
                {
                    _FilmThickness = value;
                    NotifyPropertyChanged("FilmThickness");
                }
            }
            get { return _FilmThickness; }
        }

        /// <summary>
        /// Like FilmThickness, this is zero by default and stored without range checks;
        /// IsMeasureSubstrate below is a separate flag and does not clear this value.
        /// </summary>
        private double _SubstrateThickness = 0.0;
        [XmlAttribute("SubstrateThickness")]
        public Double SubstrateThickness
        {
            set
            {
                if (value != _SubstrateThickness)
                {
                    _SubstrateThickness = value;
                    NotifyPropertyChanged("SubstrateThickness");
                }
            }
            get { return _SubstrateThickness; }
        }


        private bool _IsMeasureSubstrate = true;
        [XmlAttribute("IsMeasureSubstrate")]
        public bool IsMeasureSubstrate
        {
            set
            {
                if (value != _IsMeasureSubstrate)
                {
                    _IsMeasureSubstrate = value;
                    NotifyPropertyChanged("IsMeasureSubstrate");
                }
            }
            get { return _IsMeasureSubstrate; }
        }

        /// <summary>
        /// Uses the stress namespace's WaferTypeEnum, where Notch is 0 and Flat is 1. That is the
        /// reverse of WaferType in the shared recipe enumerations, so converting between them by
        /// integer value swaps the shapes.
        /// </summary>
        private WaferTypeEnum _WaferType = WaferTypeEnum.Notch;
        [XmlAttribute("WaferType")]
        public WaferTypeEnum WaferType
        {
            set
            {
                if (value != _WaferType)
                {
                    _WaferType = value;
                    NotifyPropertyChanged("WaferType");
                }
            }
            get { return _WaferType; }
        }

        private MeasureModeEnum _MeasureMode = MeasureModeEnum.Bow;
        [XmlAttribute("MeasureMode")]
        public MeasureModeEnum MeasureMode
        {
            set
            {
                if (value != _MeasureMode)
                {
                    _MeasureMode = value;
                    NotifyPropertyChanged("MeasureMode");
                }
            }
            get { return _MeasureMode; }
        }

        /// <summary>
        /// Defaults to LotID, the last member of PreScanMatchType; PreScanReference is stored
        /// separately, and nothing here checks the two against each other.
        /// </summary>
        private PreScanMatchType _PreScanMatch = PreScanMatchType.LotID;
        [XmlAttribute("PreScanMatch")]
        public PreScanMatchType PreScanMatch
        {
            set
            {
                if (value != _PreScanMatch)
                {
                    _PreScanMatch = value;
                    NotifyPropertyChanged("PreScanMatch");
                }
            }
            get { return _PreScanMatch; }
        }
        /// <summary>
        /// Defaults to UserDefine; the FilmThickness value is kept whichever option is chosen, as
        /// no logic here links them.
        /// </summary>
        private FilmThicknessOptionType _FilmThicknessOption = FilmThicknessOptionType.UserDefine;
        [XmlAttribute("FilmThicknessOption")]
        public Recipes.Stress.FilmThicknessOptionType FilmThicknessOption
        {
            set
            {
                if (value != _FilmThicknessOption)
                {
                    _FilmThicknessOption = value;
                    NotifyPropertyChanged("FilmThicknessOption");
                }
            }
            get { return _FilmThicknessOption; }
        }
        /// <summary>
        /// Unlike the other setters this one has no equality check, so assigning even the same
        /// collection instance raises StressGaugePoint. Adding or removing points raises the
        /// collection's own CollectionChanged, not this recipe's PropertyChanged.
        /// </summary>
        private ObservableCollection<StressPoint> _StressGaugePoint = new ObservableCollection<StressPoint>();
        [XmlElement("StressGaugePoint",typeof(ObservableCollection<StressPoint>))]
        public ObservableCollection<StressPoint> StressGaugePoint
        {
            set
            {
                _StressGaugePoint = value;
                NotifyPropertyChanged("StressGaugePoint");
            }
            get { return _StressGaugePoint; }
        }

        /// <summary>
        /// Guarded by reference inequality, so reassigning the same collection is silent; as with
        /// StressGaugePoint, item edits are reported only by the collection itself.
        /// </summary>
        private ObservableCollection<MeasurePoint> _MeasurePoints = new ObservableCollection<MeasurePoint>();
        [XmlElement("MeasurePoints", typeof(ObservableCollection<MeasurePoint>))]
        public ObservableCollection<MeasurePoint> MeasurePoints
        {
            set
            {
                if (value != _MeasurePoints)
                {
                    _MeasurePoints = value;
                    NotifyPropertyChanged("MeasurePoints");
                }
            }
            get { return _MeasurePoints; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The public parameterless constructor is what XmlSerializer needs to create a recipe when
        /// reading a file; all defaults come from the field initializers above.
        /// </summary>
        public StressRecipe()
        {

        }
        #endregion
    }
    #endregion
    #region StressResult
    /// <summary>
    /// Holds the result for one measured point. Its auto-properties do not announce changes, so
    /// views bound to these values do not refresh on their own after edits.
    /// </summary>
    public class StressResult
    {
        /// <summary>
        /// Seq is serialized as an XML attribute like the other scalars; nothing here keeps
        /// sequence numbers unique or ordered.
        /// </summary>
        [XmlAttribute("Seq")]
        public int Seq { set; get; }
        [XmlAttribute("PointX")]
        public double PointX { set; get; }
        [XmlAttribute("PointY")]
        public double PointY { set; get; }
        [XmlAttribute("StageR")]
        public double StageR { set; get; }
        [XmlAttribute("StageRz")]
        public double StageRz { set; get; }
        [XmlAttribute("StageX")]
        public double StageX { set; get; }
        [XmlAttribute("StageY")]
        public double StageY { set; get; }
        [XmlAttribute("StageCenterX")]
        public double StageCenterX { set; get; }
        [XmlAttribute("StageCenterY")]
        public double StageCenterY { set; get; }
       
        /// <summary>
        /// The doubles from here on start at zero, and value-type attributes are always written, so
        /// a field no measurement filled serializes as 0 rather than being left out.
        /// </summary>
        [XmlAttribute("FS")]
        public Double FS { set; get; } = 0.0;
        [XmlAttribute("Pre_FS")]
        public Double Pre_FS { set; get; } = 0.0;
        [XmlAttribute("ZFS")]
        public Double ZFS { set; get; } = 0.0;
        [XmlAttribute("FS_COR")]
        public Double FS_COR { set; get; } = 0.0;
       
        [XmlAttribute("Pre_GOF")]
        public Double Pre_GOF { set; get; } = 0.0;
        [XmlAttribute("Post_GOF")]
        public Double Post_GOF { set; get; } = 0.0;
        
        [XmlAttribute("Bow")]
        public Double Bow { set; get; } = 0.0;
        [XmlAttribute("GOF")]
        public Double GOF { set; get; } = 0.0;
        [XmlAttribute("Radius")]
        public Double Radius { set; get; } = 0.0;
        [XmlAttribute("PreBow")]
        public Double PreBow { set; get; } = 0.0;
        [XmlAttribute("PreRadius")]
        public Double PreRadius { set; get; } = 0.0;
        [XmlAttribute("PostBow")]
        public Double PostBow { set; get; } = 0.0;
        [XmlAttribute("PostRadius")]
        public Double PostRadius { set; get; } = 0.0;
        [XmlAttribute("GlobalStress")]
        public Double GlobalStress { set; get; } = 0.0;
        [XmlAttribute("LocalStress")]
        public Double LocalStress { set; get; } = 0.0;
        /// <summary>
        /// Defaults to true, so every newly created result starts selected.
        /// </summary>
        [XmlAttribute("IsSelect")]
        public Boolean IsSelect { set; get; } = true;
       
    }

    /// <summary>
    /// Uses the same four names as MeasurePointStatus in a different order: here Test is 1 and
    /// Success is 3, the reverse there, so integer casts between them turn Test into Success and
    /// back, while Show and Fail keep their values.
    /// </summary>
    public enum StressStatus
    {
        Show,
        Test,
        Fail,
        Success
    }
    #endregion
}
