/*
 * Holds a named numeric constant with an ID, written as three XML attributes and bindable through
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes.Stress
{
    public class ElasticConstant : INotifyPropertyChanged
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

        /// <summary>
        /// ID starts at 1, Name as empty, and Value at 0. Unlike the recipe classes, these setters
        /// raise PropertyChanged on every assignment, even when the value is unchanged, so writing
        /// the same value again still refreshes bound views.
        /// </summary>
        private int _ID = 1;

        [XmlAttribute("ID")]
        public int ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                this.NotifyPropertyChanged("ID");
            }
        }

        private string _Name = "";

        [XmlAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        private double _Value = 0;

        [XmlAttribute("Value")]
        public double Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }
}
