/*
 * Holds a parameter name and value as strings, both empty by default, for the Parameters list of a
 * FileTreeModel node.
 */
namespace TALTALOR.Common.Base
{
    public class FileTressParameter
    {
        private string parameterName = "";
        public string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value; }
        }

        private string parameterValue = "";
        public string ParameterValue
        {
            get { return parameterValue; }
            set { parameterValue = value; }
        }
    }
}
