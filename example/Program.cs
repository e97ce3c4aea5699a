/*
 * Builds the components, starts each one and waits for it to finish before starting the next,
 * imports the mapping configurations, then runs standard input line by line until end of input or
 * a "quit" line. Perform turns each line into a sleep, a batch of host configuration values, or a
 * service request posted to a component, with each key=value argument turned by Parse into a
 * CxValue. Requests run as tasks, and every task is kept. Once input ends, Main waits for all of
 * them and then shuts the components down in the order they were started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Equipment.Components;
using Cimetrix.CimControlFramework.FactoryAutomation;
using Cimetrix.CimControlFramework.Notifications;
using Cimetrix.Library;
using Cimetrix.Value;
using TALTALOR.Common.Equipment;
using TALTALOR.Logical.AL;
using TALTALOR.Metrology.AF;
using TALTALOR.Metrology.WS;
using TALTALOR.PeripheralProxy;

namespace TALTALOR.Example
{
    /// <summary>
    /// Does the host's part: starts the components and passes them the requests read from
    /// standard input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Assembly-qualified type name of the simulated driver in the Stubs assembly, given as
        /// both of the proxy's last two arguments.
        /// </summary>
        private const string SimulatedPLC = "TALTALOR.Common.Equipment.SimulatedOmronPLC, Stubs";

        public static void Main()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Log writes through Trace, so this listener puts every log line into Example.log
            // beside the executable; AutoFlush writes each line at once.
            Trace.Listeners.Add(new TextWriterTraceListener(baseDirectory + "Example.log"));
            Trace.AutoFlush = true;
            CimConnectServices.Instance.SetGemVariable("MDLN", "EFILM300FU");
            Directory.CreateDirectory(baseDirectory + "Data/WSMetrologyData/");

            BaseLightTower lightTower = new BaseLightTower("LightTower");
            OmronPLCProxy plc = new OmronPLCProxy("OmronPLC", lightTower, SimulatedPLC, SimulatedPLC);
            BaseWaferStage waferStage = new BaseWaferStage("WaferStage");
            BaseSE se = new BaseSE("SE");
            FocusSensorProxy focusSensor = new FocusSensorProxy("FocusSensor", waferStage);
            AutoFocus autoFocus = new AutoFocus("AutoFocus", waferStage);
            StageMetrology stageMetrology = new StageMetrology("StageMetrology", waferStage, new Alignment(), autoFocus, focusSensor, se);
            // This order is both the initialization order and the shutdown order.
            Component[] components = { lightTower, plc, waferStage, se, focusSensor, autoFocus, stageMetrology };
            foreach (Component component in components)
            {
                component.Initialize().WaitForCompletion();
            }
            stageMetrology.MappingConfigureImport(null, null);
            stageMetrology.StressMappingConfigureImport();
            stageMetrology.StressNewMappingConfigureImport();

            List<Task> running = new List<Task>();
            string line;
            // ReadLine gives null at end of input; "quit" also ends the loop when surrounded by
            // whitespace.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    // A malformed line throws here. Examples are an argument without '=', a
                    // request name without '.', or a foreground request that fails. Its message is
                    // printed and reading goes on.
                    running.Add(Perform(line.Trim(), plc));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // Background requests still running are finished before shutdown; a faulted one makes
            // WaitAll throw.
            Task.WaitAll(running.ToArray());
            foreach (Component component in components)
            {
                component.Shutdown().WaitForCompletion();
            }
        }

        /// <summary>
        /// Runs one line; a request line ending in '&amp;' is posted without waiting for its handler.
        /// </summary>
        private static Task Perform(string line, OmronPLCProxy plc)
        {
            // TrimEnd removes every trailing '&', so "x&&" is the same as "x&".
            bool background = line.EndsWith("&");
            // Only spaces separate words; runs of them give no empty words.
            string[] words = line.TrimEnd('&').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Task.CompletedTask;
            }
            if (words[0] == "sleep")
            {
                System.Threading.Thread.Sleep(int.Parse(words[1], CultureInfo.InvariantCulture));
                return Task.CompletedTask;
            }

            // A later duplicate key replaces an earlier one. "a=b=c" gives key "a" and value
            // "b=c".
            Dictionary<string, string> texts = new Dictionary<string, string>();
            for (int i = 1; i < words.Length; i++)
            {
                int equals = words[i].IndexOf('=');
                texts[words[i].Substring(0, equals)] = words[i].Substring(equals + 1);
            }
            if (words[0] == "set")
            {
                // Values stay strings. For example, "set SE.Intensity=0.5" makes later reads of
                // SE.Intensity give 0.5. Keys and Values of one dictionary enumerate in matching
                // order.
                ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.SetParameterValues(texts.Keys.ToArray(), texts.Values.ToArray());
                return Task.CompletedTask;
            }

            // Splits at the first dot: "StageMetrology.Measure" gives component "StageMetrology"
            // and service "Measure".
            int dot = words[0].IndexOf('.');
            string component = words[0].Substring(0, dot);
            string service = words[0].Substring(dot + 1);
            Dictionary<string, CxValue> parameters = new Dictionary<string, CxValue>();
            foreach (KeyValuePair<string, string> text in texts)
            {
                int position = 0;
                // Each value is parsed from its start; text after a closed list is ignored, and an
                // empty value throws.
                parameters[text.Key] = new CxValue(Parse(text.Value, ref position));
            }
            Task request = Task.Run(() =>
            {
                // Reads the sensor with the raw argument strings first. A failed read is printed,
                // but the request is still posted.
                if (words[0] == "OmronPLC.ReadSensor")
                {
                    ICommandResult result = plc.ReadSensor(texts["dbAdress"], texts["datatype"]).WaitForCompletion();
                    if (result.Failed)
                    {
                        Console.WriteLine("ReadSensor " + result);
                    }
                }
                ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostRequest(component, service, parameters);
            });
            if (!background)
            {
                // A foreground request blocks input, and its exception reaches Main's catch.
                request.Wait();
            }
            return request;
        }

        /// <summary>
        /// true and false are bool, whole numbers int, numbers with a point double, [a,b,...] a list.
        /// </summary>
        private static object Parse(string text, ref int position)
        {
            // Lists recurse, so "[1,2.5,[true]]" gives int 1, double 2.5 and a list holding true.
            // An empty "[]" gives an empty list. An unclosed list reads past the end and throws.
            if (text[position] == '[')
            {
                List<CxValue> list = new List<CxValue>();
                position++;
                while (text[position] != ']')
                {
                    list.Add(new CxValue(Parse(text, ref position)));
                    if (text[position] == ',')
                    {
                        position++;
                    }
                }
                position++;
                return list;
            }
            int start = position;
            // A scalar ends at the next ',', ']' or the end of the text.
            while (position < text.Length && text[position] != ',' && text[position] != ']')
            {
                position++;
            }
            string word = text.Substring(start, position - start);
            int whole;
            double number;
            if (word == "true" || word == "false")
            {
                return word == "true";
            }
            // Only a sign is allowed, so "-5" is int -5. "1e3" and numbers too big for int have no
            // '.', so they stay strings.
            if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
            {
                return whole;
            }
            // Requires a '.', so "1.5" and "1.5e3" become double.
            if (word.Contains(".") && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return word;
        }
    }
}
