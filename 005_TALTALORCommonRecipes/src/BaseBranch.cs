using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace TALTALOR.Common.Configure
{
    /// <summary>
    /// Base of the recipe files, which are stored with XmlSerializer.
    /// </summary>
    public class BaseBranch : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static T ReadConfigFile<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
