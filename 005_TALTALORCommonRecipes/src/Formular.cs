/*
 * Describes one formula variable as XML attributes that also notify bindings when changed: its
 * variable name, sequence number, display name, pattern string, output flag and unit. Each setter
 * stores the value and raises PropertyChanged only when the new value differs from the stored
 * field. The initializers give the values a new or partially loaded instance starts with.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    public class Formular : INotifyPropertyChanged
    {
      /// <summary>
      /// Raised synchronously from the setters below, including while XmlSerializer populates an
      /// instance through them.
      /// </summary>
      public  event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        string _Variable = "";   
        [XmlAttribute("Variable")]
        public string Variable
        {
            get { return _Variable; }
            set { if (value != _Variable) { _Variable = value;NotifyPropertyChanged("Variable");} }
        }

        int _Seq = 0;
        [XmlAttribute("Seq")]
        public int Seq
        {
            get { return _Seq; }
            set { if (value != _Seq) { _Seq = value; NotifyPropertyChanged("Seq"); } }
        }

        string _DisplayName = "";
        [XmlAttribute("DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { if (value != _DisplayName) { _DisplayName = value; NotifyPropertyChanged("DisplayName"); } }
        }

        string _Pattern = "";
        [XmlAttribute("Pattern")]
        public string Pattern
        {
            get { return _Pattern; }
            set { if (value != _Pattern) { _Pattern = value; NotifyPropertyChanged("Pattern"); } }
        }

        /// <summary>
        /// Stays false unless the XML sets Output="true".
        /// </summary>
        bool _Output=false;
        [XmlAttribute("Output")]
        public bool Output
        {
            get { return _Output; }
            set { if (value != _Output) { _Output = value; NotifyPropertyChanged("Output"); } }
        }

        /// <summary>
        /// Starts as ParamUnit.none. When read from XML, the Unit attribute has to name a ParamUnit
        /// member exactly, or XmlSerializer fails the whole load.
        /// </summary>
        ParamUnit _Unit = ParamUnit.none;
        [XmlAttribute("Unit")]
        public ParamUnit Unit
        {
            get { return _Unit; }
            set { if (value != _Unit) { _Unit = value; NotifyPropertyChanged("Unit"); } }
        }
    }
}
