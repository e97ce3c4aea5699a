/*
 * Models a configuration tree in which a MetroUnit holds Components, each Component holds
 * Products, and each Product holds HardWare entries with string parameters. Lookups return a bool
 * for success and hand the found item back through a ref argument. GetComponentsByName and
 * GetFirstHardWare set that argument to a fresh empty object when nothing is found.
 */
using System.Collections.Generic;
using System.Linq;

namespace TALTALOR.Common.Base
{
    public class MetroUnit
    {
        public string Name = "";
        public string Type = "";
        public List<Component> Components = new List<Component>();

        public bool LaserSwepper;
        public bool PinHole;

        /// <summary>
        /// True only when at least one component is listed.
        /// </summary>
        public bool Exist
        {
            get
            {
                if (Components.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Matching ignores case by lowering both names, and the first match wins, so a later
        /// component with the same name is never returned. A null name throws on ToLower.
        /// </summary>
        public bool GetComponentsByName(string name, ref Component component)
        {
            component = new Component();
            if (Exist)
            {
                foreach (var c in Components)
                {
                    if (c.Name.ToLower().Equals(name.ToLower()))
                    {
                        component = c;
                        return true;
                    }
                }

                return false;
            }
            else
                return false;
        }

    }

    public class Component
    {
        public string Name = "";

        public List<Product> Products = new List<Product>();

        /// <summary>
        /// Requires at least one product, and every product must have at least one hardware entry.
        /// For example, two products where the second has none gives false.
        /// </summary>
        public bool Exist
        {
            get
            {
                if (Products.Count > 0)
                {
                    foreach(var p in Products)
                    {
                        if (p.HardWares.Count==0)
                            return false;
                    }

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Relies on Exist so that neither First() call can throw on an empty list. Only the first
        /// hardware of the first product is returned.
        /// </summary>
        public bool GetFirstHardWare(ref HardWare hw)
        {
            if (Exist)
            {
                hw=Products.First().HardWares.First();
                return true;
            }
            else
            {
                hw = new HardWare();
                return false;
            }
        }
    }

    public class Product
    {
        public string Name = "";
        public string ClassReal = "";
        public string ClassSim = "";
        public List<HardWare> HardWares = new List<HardWare>();
    }

    public class HardWare
    {
        public string Name = "";
        public string Model = "";
        public string PNCode = "";
        public string Using = "";
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        
        /// <summary>
        /// On a missing key, TryGetValue sets paramValue to null and returns false. The default
        /// dictionary comparer makes the key lookup case-sensitive.
        /// </summary>
        public bool GetParameter(string paramName,ref string paramValue)
        {
            return Params.TryGetValue(paramName,out paramValue);
        }
    }

    public class Machine
    {
        public string Name = "";
        public string PNCode = "";
        public string ID = "";
        public string Series = "";
        public string Model = "";
    }
}
