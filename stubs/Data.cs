// Stand-in for the Cimetrix CIMControlFramework host (Data), which can't be had: variables,
// events and the data service that holds the values the host sees and prints each event.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;

namespace Cimetrix.CimControlFramework.Data
{
    public enum DataType
    {
        Int,
        String,
        Boolean,
        Bool,
        Double,
        Float
    }

    public class Variable
    {
        public Variable(string owner, string name, DataType type, string description)
        {
            Owner = owner;
            Name = name;
        }

        public string Owner { get; private set; }

        public string Name { get; private set; }

        public object Value { get; set; }
    }

    public class StatusVariable : Variable
    {
        public StatusVariable(string owner, string name, DataType type, string description)
            : base(owner, name, type, description)
        {
        }
    }

    public class DataVariable : Variable
    {
        public DataVariable(string owner, string name, DataType type, string description)
            : base(owner, name, type, description)
        {
        }
    }

    public class Event
    {
        public Event(string owner, string name, string description)
        {
            Owner = owner;
            Name = name;
        }

        public string Owner { get; private set; }

        public string Name { get; private set; }
    }

    public interface IDataClientService
    {
        void RegisterVariables(params Variable[] variables);

        void SetVariable(Variable variable, object value);

        void SetVariables(params Variable[] variables);

        void TriggerEvent(Event reportEvent, params Variable[] variables);

        /// <summary>
        /// The value the host holds for owner.name, null when never published.
        /// </summary>
        object GetValue(string owner, string name);
    }

    public class DataClientService : IDataClientService
    {
        private readonly ConcurrentDictionary<string, object> mValues = new ConcurrentDictionary<string, object>();

        public void RegisterVariables(params Variable[] variables)
        {
            SetVariables(variables);
        }

        public void SetVariable(Variable variable, object value)
        {
            variable.Value = value;
            SetVariables(variable);
        }

        public void SetVariables(params Variable[] variables)
        {
            foreach (Variable variable in variables)
            {
                mValues[variable.Owner + "." + variable.Name] = variable.Value;
            }
        }

        /// <summary>
        /// Publishes the variables and writes one line: owner, event, each name=value.
        /// </summary>
        public void TriggerEvent(Event reportEvent, params Variable[] variables)
        {
            SetVariables(variables);
            Console.WriteLine(string.Join(" ", new[] { reportEvent.Owner, reportEvent.Name }.Concat(
                variables.Select(v => v.Name + "=" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)))));
        }

        public object GetValue(string owner, string name)
        {
            object value;
            mValues.TryGetValue(owner + "." + name, out value);
            return value;
        }
    }
}
