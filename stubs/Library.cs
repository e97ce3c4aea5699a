// Stand-in for the Cimetrix CIMControlFramework host (Cimetrix.Library and Cimetrix.Value), which
// can't be had: the service locator and the value wrapper that requests carry.
namespace Cimetrix.Library
{
    /// <summary>
    /// One shared service instance per interface and class pair.
    /// </summary>
    public static class ServiceLocator<TInterface, TClass> where TClass : TInterface, new()
    {
        private static readonly TInterface mService = new TClass();

        public static TInterface Service
        {
            get { return mService; }
        }
    }
}

namespace Cimetrix.Value
{
    /// <summary>
    /// Wraps one value; a list's value is an IEnumerable of CxValue.
    /// </summary>
    public class CxValue
    {
        private readonly object mValue;

        public CxValue(object value)
        {
            mValue = value;
        }

        public object GetValue()
        {
            return mValue;
        }
    }
}
