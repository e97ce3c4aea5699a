// Stand-in for the Cimetrix CIMControlFramework host (Configuration, Alarms, FactoryAutomation and
// WPFGuiCommon.Framework), which can't be had: configuration values, GEM variables, the alarm
// type and the property-change base of the GUI models.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;

namespace Cimetrix.CimControlFramework.Configuration
{
    public class Parameter
    {
    }

    public class ConfigurationChangedEventArgs : EventArgs
    {
    }

    public interface IConfigurationClientService
    {
        /// <summary>
        /// The value set for name as T, else defaultValue.
        /// </summary>
        T GetParameterValue<T>(string name, T defaultValue);

        void SetParameterValues(string[] names, string[] values);
    }

    public class ConfigurationClientService : IConfigurationClientService
    {
        private readonly ConcurrentDictionary<string, string> mValues = new ConcurrentDictionary<string, string>();

        public T GetParameterValue<T>(string name, T defaultValue)
        {
            string value;
            if (!mValues.TryGetValue(name, out value))
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void SetParameterValues(string[] names, string[] values)
        {
            for (int i = 0; i < names.Length; i++)
            {
                mValues[names[i]] = values[i];
            }
        }
    }
}

namespace Cimetrix.CimControlFramework.Alarms
{
    public interface INotificationAlarm
    {
    }
}

namespace Cimetrix.CimControlFramework.FactoryAutomation
{
    /// <summary>
    /// GEM variables that the host sets, such as MDLN, the model name.
    /// </summary>
    public class CimConnectServices
    {
        private readonly ConcurrentDictionary<string, object> mGemVariables = new ConcurrentDictionary<string, object>();

        public static CimConnectServices Instance { get; } = new CimConnectServices();

        public object GetGemVariable(string name)
        {
            object value;
            mGemVariables.TryGetValue(name, out value);
            return value;
        }

        public void SetGemVariable(string name, object value)
        {
            mGemVariables[name] = value;
        }
    }
}

namespace Cimetrix.CimControlFramework.WPFGuiCommon.Framework
{
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
